/*
 * Page_Load only calls CheckRight with right "106" and FailedOperation.Deny; the code-behind does
 * nothing else.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Dao;
using Model;
using System.Data.OleDb;
using Common;

public partial class _GwDiverter : PageBase<SysUser>
{
    protected void Page_Load(object sender, EventArgs e)
    {
        CheckRight("106", FailedOperation.Deny);

    }

}
