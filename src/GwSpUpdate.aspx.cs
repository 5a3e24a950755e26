/*
 * Drives the page that creates or edits an SP account. Page_Load checks right "3023" with
 * FailedOperation.WarnAndStop, then loads the AP, channel and diverter lists. It then either
 * fetches the account named by spid or builds a new one with default values and the next access
 * code. The other public methods turn those lists, or fresh DAO queries, into dropdown option
 * markup, marking as selected the entry that equals a passed id. GetAPOptions, GetOpOptions and
 * GetDiverterOptions read lists filled in Page_Load, so they may only be called after it runs.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Dao;
using Common;
using Newtonsoft.Json;
using Model;
using System.Text;


public partial class _GwSpUpdate : PageBase<SysUser>
{

    /// <summary>
    /// 端口
    /// </summary>
    public GwSp GwSp { get; protected set; }

    /// <summary>
    /// An empty or missing spid means create mode; any other value means edit mode.
    /// </summary>
    public string SpID
    {
        get
        {
            return AppContext.GetString("spid");
        }
    }

    /// <summary>
    /// 页面名称
    /// </summary>
    public string ActionTitle
    {
        get
        {
            if (string.IsNullOrEmpty(SpID))
            {
                return "创建新账户";
            }
            return "编辑账户";
        }
    }

    /// <summary>
    /// Filled in Page_Load and null before it runs.
    /// </summary>
    protected List<GwAp> ApList;
    protected List<GwOp> OpList;

    public IEnumerable<Dao.GwDiverter> DiverterList
    {
        get;
        set;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // The right is checked before any list or account is loaded.
        CheckRight("3023", FailedOperation.WarnAndStop);
        // 加载AP列表
        using (GwApDao apDao = new GwApDao())
        {
            ApList = apDao.LoadInfoList();
        }

        // 加载Op列表
        using (GwOpDao dao = new GwOpDao())
        {
            OpList = dao.LoadInfoList();
        }

        using (GwDiverterDao dao = new GwDiverterDao())
        {
            DiverterList = dao.LoadList();
        }

        // 加载端口
        using (GwSpDao spDao = new GwSpDao())
        {
            if (!string.IsNullOrEmpty(SpID))
            {
                // 编辑端口
                GwSp = spDao.Get(SpID);
            }
            else
            {
                // 创建端口
                GwSp = new GwSp();
                // These defaults apply only to a new account; an edited account keeps its stored
                // values.
                GwSp.Price = 40;
                GwSp.FeeLongLength = 67;
                GwSp.FeeShortLength = 70;
                GwSp.MaxConnCount = 1;
                GwSp.Threshold = 30;
                GwSp.MCPM = 10;
                GwSp.McExpression = "0;0;0;10;20;40;80;240;480";
                GwSp.Status = 1;
                GwSp.BlackMode = 1;
                GwSp.DiverterID = 0;
                GwSp.Password = "123456";
                // The access code is whatever GwSpDao.GetNextAccessCode returns at load time.
                GwSp.AccessCode = spDao.GetNextAccessCode();
                GwSp.ClientIp = "0.0.0.0";
                GwSp.ForceSignFlag = 0;
                GwSp.ForceSign = "";
                GwSp.AccessCodeMode = 0;
                GwSp.ExtnoExtensionMode = 0;
                GwSp.CombinationMode = 0;
            }
        }
    }

    public string McCount(int i, string mcExpression)
    {
        string count = "";
        if (!string.IsNullOrEmpty(mcExpression))
        {
            // Splits on ';' while dropping empty entries, then indexes the result. With the
            // default "0;0;0;10;20;40;80;240;480", i = 3 gives "10". An i past the last entry (8
            // here) throws IndexOutOfRangeException. A null or empty expression returns "".
            count = mcExpression.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)[i];
        }
        return count;
    }

    /// <summary>
    /// 导流策略
    /// </summary>
    /// <returns></returns>
    public string GetDiverterOptions(int diverterID)
    {
        StringBuilder sbText = new StringBuilder();
        // Value 0 means no diverter and comes first, so it shows whenever diverterID matches no
        // entry.
        sbText.AppendFormat("<option value='0'>不设置导流策略</option>");

        foreach (Dao.GwDiverter item in DiverterList)
        {
            // Names are HTML-encoded, and the third format argument adds selected to the option
            // whose DiverterID equals diverterID.
            sbText.AppendFormat("<option value='{0}' {2}>{1}</option>", item.DiverterID, HttpUtility.HtmlEncode(item.DiverterName), (item.DiverterID == diverterID ? "selected" : ""));
        }
        return sbText.ToString();
    }

    public string GetOpGroupOptions(int groupID)
    {
        StringBuilder sbText = new StringBuilder();

        using (GwOpGroupDao dao = new GwOpGroupDao())
        {
            // Groups come from a fresh DAO query on each call, not from a list loaded in
            // Page_Load.
            List<GwOpGroup> Groups = dao.GetGroupList();
            sbText.AppendFormat("<option value=\"0\">不设置</option>");
            foreach (GwOpGroup group in Groups)
            {
                sbText.AppendFormat("<option value='{0}' {2}>{1}</option>", group.GroupID, group.GroupName, (group.GroupID == groupID ? "selected" : ""));
            }
        }
        return sbText.ToString();
    }

    /// <summary>
    /// 生成ap选项
    /// </summary>
    /// <returns></returns>
    public string GetAPOptions(int apId)
    {
        string html = "";

        // An empty list yields one placeholder with value 0 instead of an empty dropdown.
        if (ApList.Count == 0)
        {
            return "<option value='0'>暂无AP节点信息</option>";
        }

        foreach (var item in ApList)
        {

            if (apId == item.ApID)
            {
                html +=
               String.Format("<option value=\"{0}\" selected>{1}</option>", item.ApID, item.ApName);
            }
            else
            {
                html +=
                    String.Format("<option value=\"{0}\" >{1}</option>", item.ApID, item.ApName);
            }
        }

        return html;
    }

    /// <summary>
    /// 生成op选项
    /// </summary>
    /// <returns></returns>
    public string GetOpOptions(int opId)
    {
        StringBuilder sbText = new StringBuilder();
        if (OpList.Count == 0)
        {
            return "<option value=''>无通道信息</option>";
        }

        // The NA option with value 0 is always written with selected; a matching enabled channel
        // is then marked selected as well.
        sbText.AppendFormat("<option value=\"{0}\" selected>{1}</option>", 0, "NA");
        foreach (GwOp opItem in OpList)
        {
            // Disabled channels are left out, so an opId that points to a disabled channel matches
            // no option.
            if (opItem.OpStatus != (int)opSetEnum.disable)
            {
                if (opId == opItem.OpID)
                {
                    sbText.AppendFormat("<option value=\"{0}\" selected>{0}-{1}</option>",
                    opItem.OpID, HttpUtility.HtmlEncode(opItem.OpName));
                }
                else
                {
                    sbText.AppendFormat("<option value=\"{0}\">{0}-{1}</option>",
                    opItem.OpID, HttpUtility.HtmlEncode(opItem.OpName));
                }
            }

        }
        return sbText.ToString();
    }

    /// <summary>
    /// 生成内容审核模版选项
    /// </summary>
    /// <returns></returns>
    public string GetStrategyOptions(int strategyID)
    {
        GwStrategyDao dao = new GwStrategyDao();
        string html = "";
        int totalRec = 0;

        List<GwStrategy> Infos = dao.LoadInfoList("", "", out totalRec, 9999, 1);

        // The placeholder is chosen from totalRec as reported by the DAO, not from the length of
        // Infos.
        if (totalRec == 0)
        {
            return "<option value=''>暂无内容策略配置</option>";
        }

        foreach (var item in Infos)
        {
            if (strategyID == item.StrategyId)
            {
                html +=
                    "<option value=\"" + item.StrategyId + "\" selected>" + item.StrategyName + "</option>";
            }
            else
            {
                html +=
                   "<option value=\"" + item.StrategyId + "\">" + item.StrategyName + "</option>";
            }
        }

        return html;
    }

    /// <summary>
    /// 生成Options
    /// </summary>
    /// <param name="clientId"></param>
    /// <returns></returns>
    public string GetClientOptions(string clientId)
    {
        string html = "";
        using (GwClientDao dao = new GwClientDao())
        {
            List<GwClient> infoList = dao.LoadInfoList("", "", "", "");
            // No clients gives a single placeholder with an empty value. Otherwise both ID and
            // name are encoded, and the option whose ClientID equals clientId by ordinal string
            // comparison is selected.
            if (infoList.Count == 0)
            {
                html += "<option value=\"\">尚未创建客户信息</option>";
            }
            else
            {
                foreach (GwClient item in infoList)
                {
                    if (clientId == item.ClientID)
                    {
                        html +=
                     string.Format("<option value=\"{0}\" selected>{0}-{1}</option>", HttpUtility.HtmlEncode(item.ClientID), HttpUtility.HtmlEncode(item.ClientName));
                    }
                    else
                    {
                        html +=
                     string.Format("<option value=\"{0}\">{0}-{1}</option>", HttpUtility.HtmlEncode(item.ClientID), HttpUtility.HtmlEncode(item.ClientName));
                    }
                }
            }
        }
        return html;
    }

    /// <summary>
    /// 获取端口通道下行特征码
    /// </summary>
    /// <returns></returns>
    public string GetGwspCtpattern(string spid)
    {
        using (GwSpDao dao = new GwSpDao())
        {
            SpCTPatternInfo patternInfo = dao.GetPattern(spid);
            string pattern = "";
            // When no pattern row exists for spid the method returns an empty string.
            if (patternInfo != null)
            {
                pattern = patternInfo.Pattern;
            }
            return pattern;
        }
    }

    /// <summary>
    /// 获取端口通道开启状态
    /// </summary>
    /// <param name="spid"></param>
    /// <returns></returns>
    public int GetGwspEnabled(string spid)
    {
        using (GwSpDao dao = new GwSpDao())
        {
            // Queries the pattern row separately from GetGwspCtpattern; a missing row yields 0.
            SpCTPatternInfo patternInfo = dao.GetPattern(spid);
            int enabled = 0;
            if (patternInfo != null)
            {
                enabled = patternInfo.Enabled;
            }
            return enabled;
        }
    }
}
