/*
 * Code-behind whose load handler checks right "109" with FailedOperation.Stop on every load.
 * IRequiresSessionState gives the page access to session state.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Model;
using Dao;
using System.Web.SessionState;
using Common;

public partial class GwMobileArea : PageBase<SysUser>,IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
        CheckRight("109", FailedOperation.Stop);
    }

}
