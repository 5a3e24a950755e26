/*
 * Base for JSON endpoints: a derived handler returns a JsonPageResult, and ProcessRequest
 * serializes it.
 */
using System;
using System.Web;
using System.Web.SessionState;
using Newtonsoft.Json;

/// <summary>
/// JSON 处理程序基类：执行 ProcessRequestInternal 并写出结果，异常写为失败结果
/// </summary>
public abstract class PageHandler<T> : IHttpHandler, IRequiresSessionState where T : Model.SysUser
{
    /// <summary>
    /// false makes ASP.NET use a new handler instance for each request.
    /// </summary>
    public bool IsReusable { get { return false; } }

    public abstract JsonPageResult ProcessRequestInternal(PageContext<T> context);

    public void ProcessRequest(HttpContext context)
    {
        JsonPageResult result;
        try
        {
            result = ProcessRequestInternal(new PageContext<T>(context));
        }
        catch (Exception ex)
        {
            // Any exception, including the login and permission exceptions from PageContext,
            // becomes Success false with the message as Data.
            result = new JsonPageResult(false, ex.Message);
        }
        context.Response.ContentType = "application/json";
        context.Response.Write(JsonConvert.SerializeObject(result));
    }
}
