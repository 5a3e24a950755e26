/*
 * Base for Web Forms pages bound to a user type T. AppContext is built on first use from the
 * page's Context and reused for the request, and CheckRight uses it to send anonymous users to the
 * session page before testing the permission code.
 */
using System;
using System.Web.UI;
using Common;

/// <summary>
/// 页面基类：请求上下文与权限检查
/// </summary>
public class PageBase<T> : Page where T : Model.SysUser
{
    private PageContext<T> _context;

    public PageContext<T> AppContext
    {
        get { return _context ?? (_context = new PageContext<T>(Context)); }
    }

    /// <summary>
    /// 检查权限：未登录转到会话失效页，无权限时按 operation 处理
    /// </summary>
    public bool CheckRight(string code, FailedOperation operation)
    {
        // Login is checked before the right, so an anonymous user never sees a permission message.
        if (!AppContext.IsLogin)
        {
            Response.Redirect("~/Session.aspx", true);
            return false;
        }
        if (AppContext.HasRight(code)) return true;
        // Only Warn lets the page continue and return false; the other listed cases end the
        // response, redirect or throw, and any unlisted value throws the generic message.
        switch (operation)
        {
            case FailedOperation.Deny:
                Response.StatusCode = 403;
                Response.Write("拒绝访问：您没有该页面的权限！");
                Response.End();
                break;
            case FailedOperation.End:
                Response.End();
                break;
            case FailedOperation.Stop:
                Response.Write("您没有该操作权限！");
                Response.End();
                break;
            case FailedOperation.Warn:
                Response.Write("<script type='text/javascript'>alert('您没有该操作权限！');</script>");
                break;
            case FailedOperation.WarnAndStop:
                Response.Write("<script type='text/javascript'>alert('您没有该操作权限！');</script>");
                Response.End();
                break;
            case FailedOperation.RedirectLogin:
                Response.Redirect("~/Default.aspx", true);
                break;
            case FailedOperation.NoRightOfUpdate:
                throw new UnauthorizedAccessException("您没有修改权限！");
            default:
                throw new UnauthorizedAccessException("您没有该操作权限！");
        }
        return false;
    }
}
