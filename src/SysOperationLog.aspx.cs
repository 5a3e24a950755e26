/*
 * Code-behind for the operation log page. Page_Load checks right 404 and records the client
 * address two ways. MenuOptions builds the menu filter drop-down for the markup.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using Dao;
using System.Collections.Generic;
using Model;

public partial class SysOperationLog : PageBase<SysUser>
{
    public string IP;
    public string IP1;

    protected void Page_Load(object sender, EventArgs e)
    {

        CheckRight("404", Common.FailedOperation.Warn);

        // IP comes from the application context and IP1 directly from the request, so the page can
        // show both values.
        IP = AppContext.ClientIP;
        IP1 = Request.UserHostAddress;
    }
    protected string MenuOptions()
    {
        StringBuilder sb = new StringBuilder();
        using (UserDao dao = new UserDao())
        {
            List<SysMenu> menuList = dao.LoadSysMenuList(0,1);
            if (menuList.Count == 0)
            {
                sb.Append("<option value=\"\">暂无编号</option>");
            }
            else
            {
                sb.Append("<option value=\"\">类型</option>");
                foreach (SysMenu menu in menuList)
                {
                    // The option value is MenuID and the text is MenuID-MenuName. An empty menu
                    // list leaves only the placeholder option.
                    sb.AppendFormat("<option value=\"{0}\">{1}-{2}</option>", menu.MenuID, menu.MenuID, menu.MenuName);
                }
            }
        }
        return sb.ToString();
    }
}
