/*
 * Page code-behind with an empty Page_Load; it only exposes the context's profile, cast to
 * DefaultProfile, and the application instance.
 */
using Model;
using System;

public class gwerror : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }

    protected System.Web.HttpApplication ApplicationInstance
    {
        get { return this.Context.ApplicationInstance; }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
