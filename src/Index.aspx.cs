/*
 * Page deriving from PageBase<Model.SysUser> with an empty load handler.
 */
using System;
using System.Web;

public partial class Index : PageBase<Model.SysUser>
{
    protected void Page_Load(object sender, EventArgs e)
    {

    }
}
