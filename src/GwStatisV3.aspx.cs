/*
 * Serves the V3 traffic statistics page. Page_Load checks right 107, caches the OP, client and AP
 * lists in fields, and sets a default date range. The Generate methods then turn those lists into
 * HTML option tags, encoding names and string IDs. GenerateSpIDOptions is the exception: it reads
 * accounts through its own DAO on each call.
 */
using Common;
using Dao;
using Model;
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.SessionState;

/// <summary>
/// GwStatisV3 V3 流量统计
/// </summary>
public partial class _GwStatisV3 : PageBase<SysUser>, IRequiresSessionState
{
    /// <summary>
    /// These lists are filled by Page_Load and read by the Generate methods, so those methods must
    /// run after Page_Load or they will hit a null list.
    /// </summary>
    private List<GwOp> OpList;
    private List<GwClient> ClientList;
    private List<GwAp> ApList;

    #region 页面控件属性
    public StatisOption SelectedOptions { get; set; }
    public DateTime StartTime { get; set; }
    public DateTime EndTime { get; set; }
    public string StatisType { get; set; }
    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
        CheckRight("107", FailedOperation.RedirectLogin);

        using (var op = new GwOpDao())
            OpList = op.LoadInfoList();
        using (var client = new GwClientDao())
            ClientList = client.LoadInfoList("", "", "", "");
        using (var ap = new GwApDao())
            ApList = ap.LoadInfoList();

        // The default range starts at midnight seven days back and ends at midnight tomorrow. At
        // 10:00 on day D it spans D-7 00:00 to D+1 00:00, so today is included.
        StartTime = DateTime.Now.AddDays(-7).Date;
        EndTime = DateTime.Now.AddDays(1).Date;
    }

    #region Controller

    protected string GenerateAPIDOptions()
    {
        StringBuilder sb = new StringBuilder();
        foreach (GwAp ap in ApList)
            sb.AppendFormat("<option value=\"{0}\">{0}-{1}</option>", ap.ApID, HttpUtility.HtmlEncode(ap.ApName));
        return sb.ToString();
    }

    protected string GenerateOPIDOptions()
    {
        StringBuilder sb = new StringBuilder();
        foreach (GwOp op in OpList)
            sb.AppendFormat("<option value=\"{0}\">{0}-{1}</option>", op.OpID, HttpUtility.HtmlEncode(op.OpName));
        return sb.ToString();
    }

    protected string GenerateSpIDOptions()
    {
        StringBuilder sb = new StringBuilder();
        // The option label reverses the order used in the other lists, showing the ClientID first
        // and then the SpID value.
        using (GwSpDao dao = new GwSpDao())
            foreach (GwSp sp in dao.LoadInfoList("", "", ""))
                sb.AppendFormat("<option value=\"{0}\">{1}-{0}</option>", HttpUtility.HtmlEncode(sp.SpID), HttpUtility.HtmlEncode(sp.ClientID));
        return sb.ToString();
    }

    protected string GenerateClientIDOptions()
    {
        StringBuilder sb = new StringBuilder();
        foreach (GwClient client in ClientList)
            sb.AppendFormat("<option value=\"{0}\">{0}-{1}</option>", HttpUtility.HtmlEncode(client.ClientID), HttpUtility.HtmlEncode(client.ClientName));
        return sb.ToString();
    }
    #endregion
}
