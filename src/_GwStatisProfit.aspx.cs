/*
 * Backs the profit statistics page. After a right check, it loads the channel, client and
 * access-point lists on every request and sets the default filter values only on the first load.
 * Helper methods then render dropdown options from those lists for the page markup.
 */
using Common;
using Dao;
using Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;

/// <summary>
/// GwStatis 消息统计
/// </summary>
public partial class _GwStatisProfit : PageBase<SysUser>, IRequiresSessionState
{
    private List<GwOp> OpList;
    private List<GwClient> ClientList;
    private List<GwAp> ApList;

    #region 页面控件属性
    public StatisOption SelectedOptions { get; set; }
    public DateTime StartTime { get; set; }
    public DateTime EndTime { get; set; }
    public string StatisType { get; set; }
    public string SelectedSpID { get; set; }
    public string SelectedOPID { get; set; }


    #endregion

    #region 重载父类方法

    protected void Page_Load(object sender, EventArgs e)
    {
         // Without right 502 the user is redirected to login before any list is loaded.
         CheckRight("502", FailedOperation.RedirectLogin);

        // The lists are loaded before the postback check, so the option helpers have data on
        // postbacks too.
        using (var op = new GwOpDao())
            OpList = op.LoadInfoList();
        using (var client = new GwClientDao())
            ClientList = client.LoadInfoList("", "", "", "");
        using (var ap = new GwApDao())
            ApList = ap.LoadInfoList();

        if (IsPostBack)
            return;
        SelectedOptions = StatisOption.SUB;
        // The default range runs from midnight seven days ago to midnight tomorrow, so today is
        // included: at 15:00 on day D it spans D-7 00:00 to D+1 00:00.
        StartTime = DateTime.Now.AddDays(-7).Date;
        EndTime = DateTime.Now.AddDays(1).Date;
        SelectedSpID = String.Empty;
    }
    #endregion

    #region Controller

    /// <summary>
    /// Lists only the channels whose OpID the user can target under right 502, and marks the one
    /// equal to SelectedOPID as selected.
    /// </summary>
    protected string GenerateOPIDOptions()
    {
        StringBuilder sb = new StringBuilder();
        if (OpList.Count == 0)
        {
            sb.Append("<option value=\"\">暂无通道信息</option>");
        }
        else
        {
            sb.Append("<option value=\"\">所有通道信息</option>");
            foreach (GwOp op in OpList)
                if (AppContext.ContainsTargetID("502", op.OpID.ToString()))
                    sb.AppendFormat("<option value=\"{0}\" {2}>{0}-{1}</option>", op.OpID, HttpUtility.HtmlEncode(op.OpName), op.OpID.ToString() == SelectedOPID ? "selected" : "");
        }
        return sb.ToString();
    }

    /// <summary>
    /// Loads client accounts on its own. The right check does not depend on the account, so either
    /// every account is listed or only the 所有帐号 option appears; each label reads ClientID-SpID.
    /// </summary>
    protected string GenerateSpIDOptions()
    {
        StringBuilder sb = new StringBuilder();
        using (GwSpDao spDao = new GwSpDao())
        {
            List<GwSp> spList = spDao.LoadInfoList("","","");
            if (spList.Count == 0)
            {
                sb.Append("<option value=\"\">暂无帐号信息</option>");
            }
            else
            {
                sb.Append("<option value=\"\">所有帐号</option>");
                foreach (GwSp sp in spList)            
                    if (AppContext.HasRight("502"))
                        sb.AppendFormat("<option value=\"{0}\" {3}>{1}-{2}</option>", sp.SpID, sp.ClientID, sp.SpID, sp.SpID == SelectedSpID ? "selected" : "");                
            }
            return sb.ToString();
        }
    }
    #endregion
}
