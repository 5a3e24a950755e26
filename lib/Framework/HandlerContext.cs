/*
 * Wraps an HttpContext so handlers and pages read request values without null checks. Every typed
 * getter goes through GetString and falls back to its default when the trimmed text does not
 * parse.
 */
using System;
using System.Globalization;
using System.Web;
using System.Web.SessionState;

/// <summary>
/// 请求上下文：读取表单与查询参数、会话、上传文件、客户端地址
/// </summary>
public class HandlerContext
{
    public HandlerContext(HttpContext context)
    {
        HttpContext = context;
    }

    public HttpContext HttpContext { get; private set; }

    public HttpSessionState Session { get { return HttpContext.Session; } }

    public HttpFileCollection Files { get { return HttpContext.Request.Files; } }

    public string ClientIP { get { return HttpContext.Request.UserHostAddress; } }

    /// <summary>
    /// 取表单或查询参数，缺少时为空串
    /// </summary>
    public string GetString(string name)
    {
        // A form field hides a query-string field of the same name, and a missing name gives ""
        // rather than null.
        return HttpContext.Request.Form[name] ?? HttpContext.Request.QueryString[name] ?? "";
    }

    public int GetInt(string name, int defaultValue = 0)
    {
        int value;
        return int.TryParse(GetString(name).Trim(), out value) ? value : defaultValue;
    }

    public decimal GetDecimal(string name, decimal defaultValue = 0)
    {
        decimal value;
        // Invariant culture makes "1.5" parse the same under any server culture, while GetInt and
        // GetDateTime use the current culture.
        return decimal.TryParse(GetString(name).Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    public DateTime GetDateTime(string name, DateTime defaultValue = default(DateTime))
    {
        DateTime value;
        return DateTime.TryParse(GetString(name).Trim(), out value) ? value : defaultValue;
    }

    public bool GetBoolean(string name, bool defaultValue = false)
    {
        // Matching ignores case, so "On" gives true, while "no" or "" gives defaultValue.
        string value = GetString(name).Trim().ToLower();
        if (value == "true" || value == "1" || value == "on") return true;
        if (value == "false" || value == "0" || value == "off") return false;
        return defaultValue;
    }
}
