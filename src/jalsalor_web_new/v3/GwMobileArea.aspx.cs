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

    /// <summary>
    /// 在ascx中使用Profile属性
    /// </summary>
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)Context.Profile;
        }
    }

    /// <summary>
    /// 使用HttpContext.ApplicationInstance属性获取当前上下文所在的HttpApplication.获取全局实例信息
    /// </summary>
    protected HttpApplication ApplicationInstance
    {
        get
        {
            return Context.ApplicationInstance;
        }
    }

}
