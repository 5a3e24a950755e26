/*
 * Generates a six-character code, stores it in Session["Code"], then passes it to
 * Identify.DrawIdentifyCode.
 */
using System;
using System.Web;
using Common;

public partial class Code : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        string _code = Identify.IdentifyCode(6);
        Session["Code"] = _code;
        Identify.DrawIdentifyCode(_code, 10, 10);
    }
}
