using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Dao;
using Common;
using Model;

public partial class GwRmResend : PageBase<SysUser>
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Charset = "utf-8";
    }
}
