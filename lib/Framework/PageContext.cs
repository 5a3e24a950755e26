/*
 * Adds the logged-in user, kept in the session under SessionKey, to HandlerContext. IsLogin and
 * SessionObject read that entry, and each permission check calls UserDao.LoadUserMenuList for the
 * current user.
 */
using System;
using System.Web;
using Common;
using Dao;

/// <summary>
/// 带登录用户的请求上下文，用户保存在 Session["userinfo"]
/// </summary>
public class PageContext<T> : HandlerContext where T : Model.SysUser
{
    public const string SessionKey = "userinfo";

    public PageContext(HttpContext context) : base(context) { }

    /// <summary>
    /// 当前登录用户，未登录时抛出异常
    /// </summary>
    public T SessionObject
    {
        get
        {
            // An entry of another type counts as not logged in, the same test IsLogin makes.
            T user = Session[SessionKey] as T;
            if (user == null) throw new UnauthorizedAccessException("登录已失效，请重新登录！");
            return user;
        }
        set { Session[SessionKey] = value; }
    }

    public bool IsLogin { get { return Session[SessionKey] is T; } }

    /// <summary>
    /// 操作员（当前登录账号）
    /// </summary>
    public string OperatorID { get { return SessionObject.Account; } }

    public bool HasRight(string code)
    {
        using (UserDao dao = new UserDao())
            return dao.LoadUserMenuList(SessionObject.UserID).ContainsKey(code);
    }

    /// <summary>
    /// 对指定目标的权限：权限按菜单编号授予，持有该权限即可操作其所有目标
    /// </summary>
    public bool ContainsTargetID(string code, string targetID)
    {
        // Only the menu code is checked; targetID does not affect the result.
        return HasRight(code);
    }

    /// <summary>
    /// 检查权限，无权限时抛出异常（处理程序将其写为失败结果）
    /// </summary>
    public void CheckRight(string code, FailedOperation operation = FailedOperation.ThrowException)
    {
        // NoRightOfUpdate changes only the message; any other operation value throws with the
        // generic text.
        if (!HasRight(code))
            throw new UnauthorizedAccessException(operation == FailedOperation.NoRightOfUpdate ? "您没有修改权限！" : "您没有该操作权限！");
    }

    /// <summary>
    /// 清除会话
    /// </summary>
    public void Reset()
    {
        // Clear removes the entries at once, and Abandon ends the session so a later request
        // starts a new one.
        Session.Clear();
        Session.Abandon();
    }
}
