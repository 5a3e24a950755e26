/*
 * Serves the operation-log page through one action, "loadLogPageList". The action first checks
 * right "404", then queries SysOperationLogDao with the filter and paging parameters and renders
 * HTML table rows. Each row's REF_ID and MENU_ID are resolved to names through GetMenuName. That
 * method opens a UserDao for every lookup and falls back to GetSysName when a menu has no name.
 * The result pairs the markup with the total row count.
 */
using System;
using Tuple=System.Tuple;
using Common;
using Dao;
using Model;
using Newtonsoft.Json;
using System.Text;
using System.Data;
using System.Web.SessionState;
/// <summary>
///SysOperationLogHandler 的摘要说明
/// </summary>
public class SysOperationLogHandler : PageHandler<SysUser>
{
    public override JsonPageResult ProcessRequestInternal(PageContext<SysUser> context)
    {
        string action = context.GetString("action");
        switch (action)
        {
            case "loadLogPageList": return LoadLogPageList(context);
            default:
                throw new Exception("Invalid Action=" + action);
        }
    }

    #region 日志管理
    public JsonPageResult LoadLogPageList(PageContext<SysUser> context)
    {
        // The right is checked before any parameter is read or any query runs.
        context.CheckRight("404", FailedOperation.Stop);
        int refid = context.GetInt("refid");
        string ramark = context.GetString("ramark");
        string userName = context.GetString("userName");
        StringBuilder builder = new StringBuilder();
        int rows = 0;
        int pageSize = context.GetInt("pageSize", 20);
        int pageIndex = context.GetInt("pageIndex", 1);
        using (SysOperationLogDao dao = new SysOperationLogDao())
        {
            // rows receives the total number of matching log entries through the out parameter.
            DataTable dt = dao.SysLogPageList(refid, ramark, userName, 1000, out rows, pageIndex, pageSize);
            // The branch tests the total from the dao, not dt.Rows.Count.
            if (rows != 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    DataRowReader reader = new DataRowReader(dr);
                    builder.Append("<tr>");
                    builder.AppendFormat("<td>{0}</td>", reader.GetDateTime("CREATE_TIME").ToString("yy-MM-dd HH:mm:ss"));
                    builder.AppendFormat("<td>{0}</td>", System.Web.HttpUtility.HtmlEncode(reader.GetString("USER_NAME")));
                    // Each row triggers two menu lookups, and each lookup opens its own UserDao. A
                    // 20-row page therefore creates 40 of them.
                    builder.AppendFormat("<td>{0}<div style=\"color:#9f9f9f;\">{1}</div></td>", GetMenuName(reader.GetInt("REF_ID")), GetMenuName(reader.GetInt("MENU_ID")));
                    builder.AppendFormat("<td style=\"word-wrap: break-word; word-break: break-all; overflow: hidden;\">{0}</td>", System.Web.HttpUtility.HtmlEncode(reader.GetString("RAMARK")));
                    builder.AppendFormat("<td>{0}</td>", reader.GetString("IP"));
                    builder.Append("</tr>");
                }
            }
            else
            {
                // The placeholder cell spans 8 columns.
                builder.AppendFormat("<td colspan='8' style='text-align: center;'>暂无数据</td>");
            }
            return new JsonPageResult(true, new Tuple<string, int>(builder.ToString(), rows));
        }
    }
    #endregion

    /// <summary>
    /// 查询菜单编号ID
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public string GetMenuName(int id)
    {
        string menuName = "";
        using (UserDao udao = new UserDao())
        {
            // A menu that is not found yields an empty string. A menu found with an empty name
            // falls back to GetSysName.
            SysMenu menu = udao.GetMenu(id);
            if (menu != null)
                menuName = string.IsNullOrEmpty(menu.MenuName) ? GetSysName(id) : menu.MenuName;
            return menuName;
        }
    }

    /// <summary>
    /// 匹配系统名称
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public string GetSysName(int id)
    {
        string sysName = "";
        // Only id 10001 is mapped: a menu 10001 with an empty name shows "登录信息", and any other id
        // gives an empty string.
        if (id == 10001)
            return "登录信息";
        return sysName;
    }


}
