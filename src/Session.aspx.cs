/*
 * Ends the current session by removing the stored user info and abandoning it. It then alerts that
 * the login has expired and sends the parent frame to Default.aspx.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class _Session : PageBase<Model.SysUser>
{
    protected void Page_Load(object sender, EventArgs e)
    {
        this.Session.Remove("userinfo");
        this.Session.Abandon();
        Response.Write("<script type='text/javascript'>alert('您很久未操作系统，登陆失效，请重新登陆!');parent.location.href='Default.aspx';</script>");
    }

    protected void WriteJs(string jsContent)
    {

    }
}
