/*
 * Page_Load calls CheckRight with "107" and FailedOperation.Deny; SelectedOptions keeps the
 * StatisOption flags in a hidden field.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Dao;
using Common;
using Model;

public partial class _GwStatisProfit : PageBase<SysUser>
{
    /// <summary>
    /// Stored as the enum's integer text; Enum.Parse reads that back, but throws on an empty field.
    /// </summary>
    public StatisOption SelectedOptions
    {
        get
        {
            return (StatisOption)Enum.Parse(typeof(StatisOption), this.hfStatisOption.Value);
        }
        set
        {
            int v = (int)value;
            this.hfStatisOption.Value = v.ToString();
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        CheckRight("107", FailedOperation.Deny);

    }
}
