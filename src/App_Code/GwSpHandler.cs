/*
 * Handles this page's AJAX actions for accounts (GwSp records). ProcessRequestInternal reads the
 * "action" parameter and dispatches to a private method, which reads its fields from the
 * PageContext, calls the matching DAO and wraps the outcome in a JsonPageResult. List actions
 * build HTML table rows on the server and return them with the total row count as a Tuple, so the
 * page inserts the markup as it is. Money is kept as integers in thousandths of a yuan: inputs are
 * multiplied by 1000 and displays divided by 1000. Lookup lists used while rendering rows are
 * loaded lazily into fields and reused for the life of the handler instance.
 */
using Common;
using Dao;
using Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

public class GwSpHandler : PageHandler<SysUser>
{
    /// <summary>
    /// Two separate GwSpDao instances are held. Only UpdateSpStatus uses _GwSpDao; every other
    /// method that goes through a field uses _Dao, while some list and detail methods create their
    /// own short-lived GwSpDao.
    /// </summary>
    private Dao.GwSpDao _Dao = new Dao.GwSpDao();
    Dao.GwSpDao _GwSpDao = new Dao.GwSpDao();
    List<GwOp> _OpList;

    /// <summary>
    /// Loads the channel list once through a disposable GwOpDao and caches it in _OpList. If the
    /// DAO returns null, the next access queries again, which is why GetOpName still checks for
    /// null.
    /// </summary>
    List<GwOp> OpList
    {
        get
        {
            if (_OpList == null)
            {
                using (GwOpDao dao = new GwOpDao())
                {
                    _OpList = dao.LoadInfoList();
                }
            }
            return _OpList;
        }
    }

    List<GwOpGroup> _GroupList;

    /// <summary>
    /// Lazily loaded channel-group list, used by GetGroupName when rendering group-routed accounts;
    /// cached after the first non-null load.
    /// </summary>
    List<GwOpGroup> GroupList
    {
        get
        {
            if (_GroupList == null)
            {
                using (GwOpGroupDao dao = new GwOpGroupDao())
                {
                    _GroupList = dao.GetGroupList();
                }
            }
            return _GroupList;
        }
    }
    List<GwClient> _ClientList;
    /// <summary>
    /// Lazily loaded client list, fetched with all four filter arguments empty so the whole list is
    /// available for name lookups in GetClientName.
    /// </summary>
    List<GwClient> ClientList
    {
        get
        {
            if (_ClientList == null)
            {
                using (GwClientDao dao = new GwClientDao())
                {
                    _ClientList = dao.LoadInfoList("", "", "", "");
                }
            }
            return _ClientList;
        }
    }

    List<GwDiverter> _DiverterList;

    /// <summary>
    /// Lazily loaded diverter list for GetDiverterName. That method has no null check, so it
    /// depends on LoadList returning a list.
    /// </summary>
    List<GwDiverter> DiverterList
    {
        get
        {
            if (_DiverterList == null)
            {
                using (GwDiverterDao dao = new GwDiverterDao())
                {
                    _DiverterList = dao.LoadList();
                }
            }
            return _DiverterList;
        }
    }

    List<GwAp> _APList;

    /// <summary>
    /// Lazily loaded access-point list, used by GetAPName to show "ID-Name" under each account.
    /// </summary>
    List<GwAp> APList
    {
        get
        {
            if (_APList == null)
            {
                using (GwApDao dao = new GwApDao())
                {
                    _APList = dao.LoadInfoList();
                }
            }
            return _APList;
        }
    }

    List<GwStrategy> _StrategyList;

    /// <summary>
    /// Lazily loaded strategy list, fetched with both filters empty. GetStrategyName calls Find on
    /// it directly with no null check.
    /// </summary>
    List<GwStrategy> StrategyList
    {
        get
        {
            if (_StrategyList == null)
            {
                using (GwStrategyDao dao = new GwStrategyDao())
                {
                    _StrategyList = dao.LoadInfoList(string.Empty, string.Empty);
                }
            }
            return _StrategyList;
        }
    }
    /// <summary>
    /// The action must match one of these case-sensitive names exactly. Any other value, including
    /// a missing one, reaches default and throws, so a new page action needs its own case here.
    /// </summary>
    public override JsonPageResult ProcessRequestInternal(PageContext<SysUser> context)
    {
        string pageAction = context.GetString("action");
        switch (pageAction)
        {
            case "updateSpStatus":
                return UpdateSpStatus(context);
            case "getGwspDetailed":
                return GetGwspDetailed(context);
            case "loadChargeLogPageList":
                return LoadChargeLogPageList(context);
            case "batchUpdateOp":
                return BatchUpdateOp(context);
            case "charge":
                return Charge(context);
            case "loadChargeLog":
                return LoadChargeLog(context);
            case "payMentDetails": //获取某一订单详细状态
                return PayMentDetails(context);
            case "delete":
                return Delete(context);
            case "add":
                return Add(context);
            case "loadGwSpPageList":
                return LoadGwSpPageList(context);
            case "loadGwSpAccountPageList":
                return LoadGwSpAccountPageList(context);
            case "update":
                return Update(context);
            case "getSignatureInfo":
                return GetSignatureInfo(context);
            case "updateSignature":
                return UpdateSignature(context);
            case "updatePattern":
                return UpdatePattern(context);
            case "getPatternInfo":
                return GetPatternInfo(context);
            case "loadPrePatternList":
                return LoadPrePatternList(context);
            case "updatePrePatternStatus":
                return UpdatePrePatternStatus(context);
            case "getPrePattern":
                return GetPrePattern(context);
            default:
                throw new Exception("Invalid Action=" + pageAction);
        }
    }

    /// <summary>
    /// Sets an account's status to the posted value. The page gets that value from the data-status
    /// attribute written by GetStatusText, which always holds the opposite of the current status. A
    /// false result from the DAO becomes an exception instead of a failed JsonPageResult.
    /// </summary>
    private JsonPageResult UpdateSpStatus(PageContext<SysUser> context)
    {
        var spid = context.GetString("spid");
        var status = context.GetInt("status");
        if (string.IsNullOrEmpty(spid))
        {
            throw new ArgumentException("获取客户账号参数SPID失败");
        }
        if (!_GwSpDao.UpdateSpStatus(spid, status))
        {
            throw new ArgumentNullException("修改失败！");
        }
        return new JsonPageResult(true, "更改账号状态成功！");
    }

    private JsonPageResult GetGwspDetailed(PageContext<SysUser> context)
    {
        var spid = context.GetString("spID");
        if (string.IsNullOrEmpty(spid))
        {
            throw new ArgumentException("获取SPID错误");
        }
        using (var spDao = new GwSpDao())
        {
            var spmodel = spDao.Get(spid);
            // McExpression is expected to hold at least nine semicolon-separated integers, in the
            // order Add and Update write them from MCPM1 to MCPM9. Empty entries are dropped
            // before indexing.
            var expr = spmodel.McExpression.Split(new char[] { ';' },
                StringSplitOptions.RemoveEmptyEntries);
            // Each nonzero limit becomes "count per window;" and zero limits are left out. For
            // example, "5;0;0;0;20;0;0;0;100" yields 5 per 1 minute, 20 per 1 hour and 100 per 24
            // hours.
            string mc = (Convert.ToInt32(expr[0]) == 0 ? "" : expr[0] + "条/1分钟;") +
                (Convert.ToInt32(expr[1]) == 0 ? "" : expr[1] + "条/5分钟;") +
                (Convert.ToInt32(expr[2]) == 0 ? "" : expr[2] + "条/10分钟;") +
                (Convert.ToInt32(expr[3]) == 0 ? "" : expr[3] + "条/半小时;") +
                (Convert.ToInt32(expr[4]) == 0 ? "" : expr[4] + "条/1小时;") +
                (Convert.ToInt32(expr[5]) == 0 ? "" : expr[5] + "条/4小时;") +
                (Convert.ToInt32(expr[6]) == 0 ? "" : expr[6] + "条/6小时;") +
                (Convert.ToInt32(expr[7]) == 0 ? "" : expr[7] + "条/12小时;") +
                (Convert.ToInt32(expr[8]) == 0 ? "" : expr[8] + "条/24小时;");
            // Returns the account model together with the readable limit text, so the page can
            // show both from one call.
            return new JsonPageResult(true, new Tuple<GwSp, string>(spmodel, mc));
        }
    }

    /// <summary>
    /// Builds one page of charge-log rows, filtered by account, client ID, client name and a date
    /// range, and returns the HTML with the total row count.
    /// </summary>
    private JsonPageResult LoadChargeLogPageList(PageContext<SysUser> context)
    {
        var spID = context.GetString("SpID");
        var clientID = context.GetString("ClientID");
        var clientName = context.GetString("ClientName");
        var sDate = context.GetString("sDate");
        var endTime = context.GetString("EndTime");
        int rows;
        int pageSize = context.GetInt("pageSize", 20);
        int pageIndex = context.GetInt("pageIndex", 1);
        // With no start date the range begins yesterday. With no end date it ends today.
        if (string.IsNullOrEmpty(sDate))
        {
            sDate = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
        }
        if (string.IsNullOrEmpty(endTime))
        {
            endTime = DateTime.Now.ToString("yyyy-MM-dd");
        }
        // One day is added to the end date so the whole end day is included: an EndTime of a given
        // day becomes midnight of the next day.
        var list = new GwChargeLogDao().LoadInfoList(clientID, clientName, spID, System.Convert.ToDateTime(sDate), System.Convert.ToDateTime(endTime).AddDays(1), out rows, pageSize, pageIndex);
        StringBuilder html = new StringBuilder();
        if (list != null && list.Count > 0)
        {
            int i = 0;
            foreach (var item in list)
            {
                i++;
                // i starts at 1 for the first row, so row classes alternate row-1, row-0, row-1
                // and so on for striping.
                html.Append("<tr class=\"row-" + (i % 2) + "\" >");
                html.Append("<td>" + item.ChargeID + "</td>");
                html.Append("<td>" + item.ClientID + "</td>");
                html.Append("<td>" + System.Web.HttpUtility.HtmlEncode(item.ClientName) + "</td>");
                html.Append("<td>" + item.SpID + "</td>");
                html.Append("<td>" + item.OccurTime + "</td>");
                // Amount is stored in thousandths of a yuan; for example, 12500 displays as 12.5.
                html.Append("<td>" + item.Amount / 1000d + "元</td>");
                html.Append("<td>" + item.OperatorID + "</td>");
                // Only Flag 1 counts as processed. Any other value, including the 0 that Charge
                // writes, shows the red pending label.
                var flag = "<font color='red'>待处理</font>";
                if (item.Flag == 1)
                {
                    flag = "已处理";
                }
                html.Append("<td>" + flag + "</td>");
                var flushTime = item.FlushTime.ToString("yyyy-MM-dd HH:mm:ss");
                // A FlushTime that was never set holds DateTime.MinValue, whose formatted year is
                // 0001, so it is shown blank.
                if (flushTime.IndexOf("0001") >= 0)
                {
                    flushTime = "";
                }
                html.Append("<td>" + flushTime + "</td>");
                html.Append("<td>" + item.Remark + "</td>");
                html.Append("</tr>");
            }
        }
        else
        {
            html.Append("<tr><td colspan=\"10\" style=\"padding-left:5px; text-align: center;\">暂无信息</td></tr>");
        }
        return new JsonPageResult(true, new Tuple<string, int>(html.ToString(), rows));
    }

    /// <summary>
    /// Saves the account's exempt-content pattern text and its enabled flag, recording the operator
    /// who made the change.
    /// </summary>
    private JsonPageResult UpdatePattern(PageContext<SysUser> context)
    {
        _Dao.UpdatePattern(context.GetString("spid"),
            context.GetInt("enabled"),
            context.GetString("pattern"),
            context.OperatorID);
        return new JsonPageResult(true, "账户免审内容报备更新成功！");
    }

    private JsonPageResult GetPatternInfo(PageContext<SysUser> context)
    {
        return new JsonPageResult(true, _Dao.GetPattern(context.GetString("spid")));
    }

    /// <summary>
    /// The signature text is read from the lowercase "signatures" field and saved with the chosen
    /// signature mode as one SpSignatureInfo.
    /// </summary>
    private JsonPageResult UpdateSignature(PageContext<SysUser> context)
    {
        var spid = context.GetString("spid");
        var signatureMode = context.GetInt("signatureMode");
        var signature = context.GetString("signatures");
        var spSignature = new SpSignatureInfo
        {
            SpID = spid,
            SignatureMode = signatureMode,
            Signatures = signature
        };
        _Dao.UpdateSignature(spSignature);
        return new JsonPageResult(true, "账户签名更新成功！");
    }

    /// <summary>
    /// 获取账户签名信息
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    private JsonPageResult GetSignatureInfo(PageContext<SysUser> context)
    {
        // Returns whatever the DAO holds for this spid, wrapped as a successful result.
        var spid = context.GetString("spid");
        return new JsonPageResult(true, _Dao.GetSignature(spid));
    }

    /// <summary>
    /// Renders one page of the account list. Each row shows the account, its routing, balance and
    /// price, diverter and strategy, access code, allowed IPs, a status toggle, and action buttons
    /// gated by the user's rights.
    /// </summary>
    private JsonPageResult LoadGwSpAccountPageList(PageContext<SysUser> context)
    {
        var apID = context.GetString("apID");
        var clientID = context.GetString("clientID");
        var spID = context.GetString("spID");
        var opID = context.GetString("opID");
        int routerType = context.GetInt("routerType");
        var clientName = context.GetString("clientName");
        int chargeType = context.GetInt("chargeType");
        int rows = 0;
        int pageSize = context.GetInt("pageSize", 20);
        int pageIndex = context.GetInt("pageIndex", 1);
        // A channel filter only makes sense with a routing mode, so an opID given without a
        // positive routerType is rejected.
        if (!string.IsNullOrEmpty(opID) && routerType <= 0)
        {
            throw new ArgumentException("请选择通道组路由模式");
        }
        var dao = new GwSpDao();
        // apID is passed on only when IsInt accepts it. Otherwise "0" is sent. IsInt returns true
        // for an empty string, so an empty apID is passed as empty, not as "0".
        var _apID = "0";
        if (IsInt(apID))
        {
            _apID = apID;
        }
        // When only a client name is given, it is resolved to a client ID before querying. This
        // dereferences the DAO's result directly.
        if (string.IsNullOrEmpty(clientID) && !string.IsNullOrEmpty(clientName))
        {
            var clientDao = new GwClientDao();
            clientID = clientDao.GetClientByName(clientName).ClientID;
        }
        List<GwSp> spList = dao.LoadInfoList(spID, _apID, clientID, routerType, opID, chargeType, pageIndex, pageSize, out rows);
        StringBuilder html = new StringBuilder();
        if (spList != null && spList.Count > 0)
        {
            foreach (var item in spList)
            {
                html.Append("<tr><td  rowspan=\"1\" >"
                    + "<input type=\"checkbox\"name=\"checkbox\" value=\"" + item.SpID + "\"/>"
                    + "</td>");
                html.Append("<td rowspan=\"1\">" + item.SpID + "<div class=\"text-muted\">" + GetAPName(item.ApID) + "</div>"
                    + "<div class=\"text-muted\">" + GetClientName(item.ClientID) + "</div>");
                html.Append("</td>");
                // RouterType 1 (point routing) lists one channel per carrier. RouterType 3 (group
                // routing) lists one channel group per carrier.
                if (item.RouterType == 1)
                {
                    html.Append("<td rowspan=\"1\"><div class=\"btn  btn-primary btn-xs\">"
                        + "点路由</div>");
                    html.Append("<div>移动：" + GetOpName(item.CMOPID) + "</div>"
                        + "<div>电信：" + GetOpName(item.CTOPID) + "</div>"
                        + "<div>联通：" + GetOpName(item.UNOPID) + "</div>");
                }
                else if (item.RouterType == 3)
                {
                    html.Append("<td rowspan=\"1\"><div class=\"btn  btn-success  btn-xs\">"
                        + "组路由</div>");
                    html.Append("<div>移动：" + GetGroupName(item.CMGroupID) + "</div>"
                        + "<div>电信：" + GetGroupName(item.CTGroupID) + "</div>"
                        + "<div>联通：" + GetGroupName(item.CUGroupID) + "</div>");
                }
                var chargeTypeText = "<div class=\"text-muted\">" + item.ChargerTypeText + "</div>";
                // The postpaid charge-type text is shown in red instead of muted grey.
                if (item.ChargerTypeText == "后付费")
                {
                    chargeTypeText = "<div  style=\"color:red\">" + item.ChargerTypeText + "</div>";
                }
                // The message count is the balance divided by the unit price, truncated. For
                // example, a Balance of 4000 at a Price of 40 shows 100 messages and 4 yuan, and
                // the price displays as 0.04 yuan per message.
                html.Append("<td>"
                    + "<div class=\"text-muted\">" + (int)(item.Balance / item.Price) + "条/" + item.Balance / 1000d + "元</div>"
                    + chargeTypeText
                    + "<div class=\"text-muted\">" + item.Price / 1000d + "元/条</div>");
                // The charge and charge-log buttons appear only if the user holds rights 3021 and
                // 3022 respectively.
                if (context.HasRight("3021"))
                {
                    html.AppendFormat(" <a class=\"btn btn-xs btn-success action-modal-charge\"  data-id=\"{0}\"><i class=\"fa fa-cny\"></i> 充值</a>", item.SpID);//账户充值
                }

                if (context.HasRight("3022"))
                {
                    html.AppendFormat(" <a class=\" btn btn-success btn-xs action-modal-Acctunchargelog\"  data-id=\"{0}\"><i class=\"fa fa-list-alt\"></i> 充值日志</a>", item.SpID);//账户充值日志
                }
                // The low-balance alert line is shown only when both a threshold and an alarm
                // number are set. BalanceThreshold was stored multiplied by 1000, so dividing by
                // 1000 shows whole yuan.
                if (item.BalanceThreshold > 0 && !string.IsNullOrEmpty(item.AlarmMobile))
                {
                    html.Append("<div class=\"text-danger\">" + item.BalanceThreshold / 1000 + "元(" + item.AlarmMobile + ")</div>");
                }
                html.Append("</td>");
                html.Append("<td>" + GetDiverterName(item.DiverterID));
                html.Append("<div class=\"text-muted\">" + this.GetStrategyName(item.StrategyID) + "</div>");
                html.Append("<div class=\"text-muted\"><font color=\"red\">" + GwSPAuditingName(item.AuditingMode) + "</font></div>");
                html.Append("<div class=\"text-muted\">全局黑名单" + item.BlackModeText + "</div>");
                html.Append("</td>");
                html.Append("<td>" + item.AccessCode);
                // Mode 1 means extension is forbidden and any other value means it is allowed.
                // AccessCodeMode 1 is the direct channel mode and any other value the virtual
                // access mode.
                html.Append("<div class=\"text-muted\">" + (item.ExtnoExtensionMode == 1 ? "禁止客户扩展" : "允许客户扩展") + "</div>");
                html.Append("<div>" + (item.AccessCodeMode == 1 ? "通道直连模式" : "虚拟接入模式") + "</div></td>");
                html.Append("<td>" + this.FormatIpHtml(item.ClientIp) + "</td>");
                html.Append("<td>" + this.GetStatusText(item.Status, item.SpID));
                html.Append("</td>");
                html.Append("<td rowspan=\"1\" class=\"text-right\">");
                // Edit and delete buttons depend on rights 3023 and 3024. The summary button is
                // always shown.
                if (context.HasRight("3023"))
                {
                    html.AppendFormat(" <a class=\"btn-block btn btn-primary btn-xs action-modal-edit\" data-id=\"{0}\"><i class=\"fa fa-edit\"></i>  编辑</a>", item.SpID);//编辑账户
                }
                html.AppendFormat(" <a class=\"btn-block btn btn-success btn-xs action-create-summary\" data-id=\"{0}\">账号摘要</a>", item.SpID);//账户摘要
                if (context.HasRight("3024"))
                {
                    html.AppendFormat(" <a class=\"btn-block btn btn-xs btn-default action-delete\"  data-id=\"{0}\"><i class=\"fa fa-trash\"></i> 删除</a>", item.SpID);//删除账户
                }
                html.Append("</td>");
                html.Append("</tr>");
            }
        }
        else
        {
            html.Append("<tr><td colspan=\"14\" style=\"padding-left:5px; text-align: center;\">暂无信息</td></tr>");
        }
        return new JsonPageResult(true, new Tuple<string, int>(html.ToString(), rows));
    }

    /// <summary>
    /// Maps auditing modes 0 to 3 to their display labels. Any other value yields an empty string,
    /// so nothing visible appears in the list.
    /// </summary>
    private string GwSPAuditingName(int auditingMode)
    {
        string auditingModeText = "";
        switch (auditingMode)
        {
            case 0:
                auditingModeText = "免审模式";
                break;
            case 1:
                auditingModeText = "手工审核模式";
                break;
            case 2:
                auditingModeText = "内容报备优先";
                break;
            case 3:
                auditingModeText = "拦截策略+内容报备";
                break;
        }
        return auditingModeText;
    }

    /// <summary>
    /// 是否为数字
    /// </summary>
    /// <param name="input">字符参数串</param>
    /// <returns>true是数字</returns>
    public bool IsInt(string input)
    {
        // Returns true only if every character is a Unicode number. A string with no characters
        // therefore returns true, and a null input would throw on Length.
        for (int i = 0; i < input.Length; i++)
        {
            if (!char.IsNumber(input, i))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns "ApID-ApName" for a known access point, and empty when the list is unavailable or
    /// has no match.
    /// </summary>
    string GetAPName(int apID)
    {
        if (APList == null)
        {
            return string.Empty;
        }
        var ap = APList.Find(delegate(GwAp item) { return item.ApID == apID; });
        if (ap != null)
        {
            return string.Format("{0}-{1}", ap.ApID, ap.ApName);
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns "OpID-OpName" with the name HTML-encoded. Unknown or zero channel IDs produce an
    /// empty string, so unused carrier slots render blank.
    /// </summary>
    string GetOpName(int opID)
    {
        if (OpList == null)
        {
            return string.Empty;
        }
        var op = OpList.Find(delegate(GwOp op1) { return op1.OpID == opID; });
        if (op != null)
        {
            return string.Format("{0}-{1}", op.OpID, System.Web.HttpUtility.HtmlEncode(op.OpName));
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns "GroupID-GroupName" for a known channel group, and empty otherwise, as in GetOpName.
    /// </summary>
    string GetGroupName(int groupID)
    {
        if (GroupList == null)
        {
            return string.Empty;
        }
        var group = GroupList.Find(delegate(GwOpGroup group1) { return group1.GroupID == groupID; });
        if (group != null)
        {
            return string.Format("{0}-{1}", group.GroupID, group.GroupName);
        }
        return string.Empty;
    }

    /// <summary>
    /// For a known client, returns the encoded ID with the encoded name on a muted line below. For
    /// an unknown one, returns the raw client ID alone.
    /// </summary>
    string GetClientName(string clientID)
    {
        if (ClientList == null)
        {
            return string.Empty;
        }
        var client = ClientList.Find(delegate(GwClient client1) { return client1.ClientID == clientID; });
        if (client != null)
        {
            return string.Format("{0}<div class=\"text-muted\">{1}</div>", System.Web.HttpUtility.HtmlEncode(client.ClientID), System.Web.HttpUtility.HtmlEncode(client.ClientName));
        }
        return string.Format("{0}", clientID);
    }

    /// <summary>
    /// Client IPs are stored "|"-separated. Each one is put on its own line, so "a|b" becomes
    /// "a&lt;br/&gt;b".
    /// </summary>
    string FormatIpHtml(string ip)
    {
        if (string.IsNullOrEmpty(ip)) return string.Empty;
        return ip.Replace("|", "<br/>");
    }

    /// <summary>
    /// 获取帐户状态文本
    /// </summary>
    /// <param name="status"></param>
    /// <param name="spid"></param>
    /// <returns></returns>
    string GetStatusText(int status, string spid)
    {
        // The data-status attribute carries the status the button switches to: a stopped account
        // (0) offers 1, and any other status offers 0. UpdateSpStatus receives this value.
        if (status == 0)
        {
            return string.Format("<span class=\"action-updateStatus btn btn-xs btn-default\" data-status=\"1\" data-spid=\"{0}\">已停用</span>", spid);
        }
        return string.Format("<span class=\"action-updateStatus btn btn-xs  btn-success \" data-status=\"0\" data-spid=\"{0}\">已启用</span>", spid);
    }

    /// <summary>
    /// 根据拦截策略ID获取拦截策略名称
    /// </summary>
    /// <param name="strategyID">拦截策略ID</param>
    /// <returns>拦截策略名称</returns>
    private string GetStrategyName(int strategyID)
    {
        // A StrategyID with no match, such as the default 0 from Add and Update, is reported as
        // having no strategy set.
        GwStrategy strategy = this.StrategyList.Find((GwStrategy item) => item.StrategyId == strategyID);
        if (strategy == null)
        {
            return "未设置拦截策略";
        }
        return "【" + strategy.StrategyName + "】拦截策略";
    }

    protected string GetDiverterName(int diverterID)
    {
        // A DiverterID with no match, such as 0, is reported as having no diversion set. Otherwise
        // the encoded name is bracketed.
        var diverter = DiverterList.Find(delegate(GwDiverter dv) { return dv.DiverterID == diverterID; });
        if (diverter == null)
        {
            return "未设置导流";
        }
        return "【" + System.Web.HttpUtility.HtmlEncode(diverter.DiverterName) + "】导流策略";
    }

    /// <summary>
    /// Renders the signature and exempt-content overview, filtered by the selected SP and client
    /// IDs. Each account produces two table rows.
    /// </summary>
    JsonPageResult LoadGwSpPageList(PageContext<SysUser> context)
    {
        var spid = context.GetString("SelectedSpID");
        var clientid = context.GetString("SelectedClientID");
        int rows = 0;
        int pageSize = context.GetInt("pageSize", 20);
        int pageIndex = context.GetInt("pageIndex", 1);
        StringBuilder html = new StringBuilder();
        using (var dao = new GwSpDao())
        {
            var result = dao.GetSignatureInfoList(clientid, spid, out rows, pageIndex, pageSize);
            // All patterns are loaded once and matched per account in memory, instead of being
            // queried row by row.
            var patternList = dao.GetPatternList();
            if (result != null && result.Count > 0)
            {
                foreach (var item in result)
                {
                    // First row: "SpID(ClientID)", the signatures, and a button labelled with the
                    // signature mode text, which opens the signature editor for this SpID.
                    html.AppendFormat(@"<tr><td>{0}({1})</td><td>{3}</td><td>
                    <a href=""javascript:;"" data-id=""{0}"" class=""action-modal-signature btn-xs btn btn-warning"">{2}</a>
                    </td></tr>", item.SpID, item.ClientID, SpSignatureInfo.GetSignatureModeText(item.SignatureMode), item.Signatures);
                    var ctPattern = this.GetPattern(patternList, item.SpID);
                    // Second row: the encoded pattern text, and a button that reads enabled only
                    // when Enabled is 1. An account without a pattern gets the empty object from
                    // GetPattern.
                    html.AppendFormat(@"<tr><td></td><td>{1}</td><td>
                    <a href=""javascript:;"" data-id=""{0}"" class=""action-modal-pattern btn-xs btn btn-primary"">{2}</a>
                    </td></tr>", item.SpID, System.Web.HttpUtility.HtmlEncode(ctPattern.Pattern), ctPattern.Enabled == 1 ? "免审内容启用" : "免审内容未启用");
                }
            }
            else
            {
                html.AppendFormat(@"<tr><td colspan=""8"" style=""text-align: center;"">暂时无数据</td></tr>");
            }
        }
        return new JsonPageResult(true, new Tuple<string, int>(html.ToString(), rows));
    }

    /// <summary>
    /// Never returns null. A missing pattern yields a new empty SpCTPatternInfo, so callers can
    /// read its properties without checks.
    /// </summary>
    private SpCTPatternInfo GetPattern(List<SpCTPatternInfo> patternList, string spid)
    {
        return patternList.Find(sp => sp.SpID == spid) ?? new SpCTPatternInfo();
    }

    /// <summary>
    /// Rebuilds the whole account entity from the form, validates it, then saves the account and
    /// its exempt-content pattern in two separate DAO calls. Nothing is written until every check
    /// has passed.
    /// </summary>
    JsonPageResult Update(PageContext<SysUser> context)
    {
        Model.GwSp entity = new Model.GwSp();
        entity.SpID = context.GetString("SpID");
        entity.ApID = context.GetInt("ApID");
        entity.CombinationMode = context.GetInt("CombinationMode");
        entity.ClientID = context.GetString("ClientID");
        entity.StrategyID = context.GetInt("StrategyID", 0);
        entity.ChannelType = context.GetString("ChannelType");
        entity.Password = context.GetString("Password");
        entity.ClientIp = context.GetString("ClientIp");
        entity.ClientPort = context.GetInt("ClientPort", 0);
        entity.AccessCode = context.GetString("AccessCode");
        entity.Priority = context.GetInt("Priority", 0);
        // Price is entered in yuan and stored in thousandths, with a floor of 1. The default 0.04
        // becomes 40, and 0.0004 truncates to 0 and is raised to 1.
        entity.Price = Math.Max((int)(context.GetDecimal("Price", 0.04M) * 1000), 1);
        entity.ChargeType = context.GetInt("ChargeType", 0);
        // Threshold is never stored below 10, and MCPM below is fixed at 10 whatever the form
        // sends.
        entity.Threshold = Math.Max(context.GetInt("Threshold", 10), 10);
        entity.MaxConnCount = context.GetInt("MaxConnCount", 1);
        entity.Remark = context.GetString("Remark");
        entity.TimePermitting = context.GetString("TimePermitting");
        entity.DefishingTimeout = context.GetInt("DefishingTimeout", 0);
        entity.DefishingThreshold = context.GetInt("DefishingThreshold", 0);
        entity.RejectIfForbidden = context.GetInt("RejectIfForbidden", 0);
        entity.RejectIfNoSignature = context.GetInt("RejectIfNoSignature", 0);
        entity.RefundIfUndelivered = context.GetInt("RefundIfUndelivered", 0);
        entity.Signatures = context.GetString("Signatures");
        entity.AuditingMode = context.GetInt("AuditingMode");
        entity.DeductPercent = context.GetInt("DeductPercent");
        // Only the fields for the chosen routing mode are kept. Point routing (1) keeps the
        // channel IDs and this block zeroes them otherwise; group routing (3) keeps the group IDs
        // further down. Any other mode ends with both sets zeroed.
        if (context.GetInt("RouterType", 1) == 1)
        {
            entity.CMOPID = context.GetInt("CMOPID");
            entity.CTOPID = context.GetInt("CTOPID");
            entity.UNOPID = context.GetInt("UNOPID");
        }
        else
        {
            entity.CMOPID = 0;
            entity.CTOPID = 0;
            entity.UNOPID = 0;
        }
        entity.DefishingOPID = context.GetInt("DefishingOPID");
        entity.RouterType = context.GetInt("RouterType", 1);
        entity.CUextparams = context.GetString("CDparams");
        entity.CMextparms = context.GetString("CMparams");
        entity.CTextparams = context.GetString("CTparams");
        entity.Status = context.GetInt("Status", 1);
        entity.AccessCodeMode = context.GetInt("accessCodeMode", 0);
        entity.ExtnoExtensionMode = context.GetInt("extnoExtensionMode", 0);
        entity.FeeShortLength = context.GetInt("FeeShortLength", 67);
        entity.FeeLongLength = context.GetInt("FeeLongLength", 67);
        entity.BlackMode = context.GetInt("BlackMode", 1);
        //单号码发送总数
        entity.MCPM = 10;
        // Only MCPM1 and MCPM2 are compared. The remaining limits are stored in whatever order
        // they were entered.
        if (context.GetInt("MCPM1") > context.GetInt("MCPM2"))
        {
            throw new ArgumentException("单号码当前设置不能大于后面一个设置的数值");
        }
        // The nine per-window limits are joined as "n1;n2;...;n9". GetGwspDetailed parses this
        // format by position.
        string mcExpression = context.GetInt("MCPM1") + ";" +
               context.GetInt("MCPM2") + ";" +
               context.GetInt("MCPM3") + ";" +
               context.GetInt("MCPM4") + ";" +
               context.GetInt("MCPM5") + ";" +
               context.GetInt("MCPM6") + ";" +
               context.GetInt("MCPM7") + ";" +
               context.GetInt("MCPM8") + ";" +
               context.GetInt("MCPM9");
        entity.McExpression = mcExpression;
        //导流

        entity.DiverterID = context.GetInt("DiverterID");
        if (context.GetInt("RouterType", 1) == 3)
        {
            entity.CMGroupID = context.GetInt("CMGroupID");
            entity.CUGroupID = context.GetInt("CUGroupID");
            entity.CTGroupID = context.GetInt("CTGroupID");
        }
        else
        {
            entity.CMGroupID = 0;
            entity.CUGroupID = 0;
            entity.CTGroupID = 0;
        }
        // The alert threshold is entered in whole yuan and stored in thousandths. For example, 50
        // becomes 50000.
        entity.BalanceThreshold = context.GetInt("BalanceThreshold") * 1000;
        entity.AlarmMobile = context.GetString("AlarmMobile");
        entity.ForceSignFlag = context.GetInt("ForceSignFlag");
        entity.ForceSign = context.GetString("ForceSign");
        entity.SignatureMode = context.GetInt("signatureMode");
        // With signature mode 0, the value read from "Signatures" earlier is kept. Any other mode
        // replaces it with the lowercase "signatures" field.
        entity.Signatures = context.GetInt("signatureMode") == 0 ? entity.Signatures : context.GetString("signatures");
        entity.VerCodeMode = context.GetInt("VerCodeMode", 0);
        entity.ProvincialNetworkMode = context.GetInt("ProvincialNetworkMode", 0);
        // The exempt-content pattern is collected here but saved only after the account update
        // succeeds.
        var entityPattern = new Dao.SpCTPatternInfo();
        entityPattern.SpID = context.GetString("SpID");
        entityPattern.Enabled = context.GetInt("enabled");
        entityPattern.Pattern = context.GetString("patternContent");

        // The account ID must be exactly six digits. For example, "123456" passes and "12345" or
        // "12345a" fail.
        if (!Regex.IsMatch(entity.SpID, @"^\d{6}$"))
            throw new Exception("账号必须为6位数字！");
        // The direct channel mode (AccessCodeMode 1) allows neither a diverter nor group routing.
        if (entity.AccessCodeMode == 1)
        {
            if (entity.DiverterID != 0)
            {
                throw new Exception("通道直连模式下无法进行导流");
            }
            if (entity.RouterType == 3)
            {
                throw new Exception("通道直连模式下无法使用通道组路由模式");
            }
        }
        if (!string.IsNullOrEmpty(entity.AccessCode) && !Regex.IsMatch(entity.AccessCode, @"^[0-9]*$"))
            throw new Exception("扩展号必须为数字");
        // Each routing mode needs at least one carrier filled in. Because the unused set was
        // zeroed above, these checks look only at the active mode.
        if (entity.CMOPID == 0 && entity.UNOPID == 0 && entity.CTOPID == 0 && entity.RouterType == 1)
        {
            throw new ArgumentException("至少为账号指定一个通道！");
        }
        if (entity.CMGroupID == 0 && entity.CUGroupID == 0 && entity.CTGroupID == 0 && entity.RouterType == 3)
        {
            throw new ArgumentException("至少为账号指定一个通道组！");
        }
        // The pattern is not anchored, so any value containing a 1 followed by ten digits is
        // accepted.
        if (!string.IsNullOrEmpty(entity.AlarmMobile) && !Regex.IsMatch(entity.AlarmMobile, @"1\d{10}"))
        {
            throw new Exception("告警号码格式不正确！");
        }
        if (string.IsNullOrEmpty(entity.ClientID))
        {
            throw new Exception("请选择账号所属客户！");
        }
        if (string.IsNullOrEmpty(entity.Password))
        {
            throw new Exception("账号密码不能为空");
        }
        _Dao.Update(entity);
        _Dao.UpdatePattern(entityPattern, context.OperatorID);
        return new JsonPageResult(true, "账户" + entity.SpID + "修改成功！");
    }

    /// <summary>
    /// Creates an account from the same form fields as Update and applies most of the same checks,
    /// plus a check that the ID is unused. Then it saves the account and its pattern in two DAO
    /// calls.
    /// </summary>
    JsonPageResult Add(PageContext<SysUser> context)
    {
        Model.GwSp entity = new Model.GwSp();
        entity.SpID = context.GetString("SpID");
        entity.ApID = context.GetInt("ApID");
        entity.CombinationMode = context.GetInt("CombinationMode");
        entity.ClientID = context.GetString("ClientID");
        entity.StrategyID = context.GetInt("StrategyID", 0);
        entity.ChannelType = context.GetString("ChannelType");
        entity.Password = context.GetString("Password");
        entity.ClientIp = context.GetString("ClientIp");
        entity.ClientPort = context.GetInt("ClientPort", 0);
        entity.AccessCode = context.GetString("AccessCode");
        entity.Priority = context.GetInt("Priority", 0);
        entity.Price = Math.Max((int)(context.GetDecimal("Price", 0.04M) * 1000), 1);
        entity.ChargeType = context.GetInt("ChargeType", 0);
        entity.Threshold = Math.Max(context.GetInt("Threshold", 10), 10);
        entity.MaxConnCount = context.GetInt("MaxConnCount", 1);
        entity.Remark = context.GetString("Remark");
        entity.TimePermitting = context.GetString("TimePermitting");
        entity.DefishingTimeout = context.GetInt("DefishingTimeout", 0);
        entity.DefishingThreshold = context.GetInt("DefishingThreshold", 0);
        entity.RejectIfForbidden = context.GetInt("RejectIfForbidden", 0);
        entity.RejectIfNoSignature = context.GetInt("RejectIfNoSignature", 0);
        entity.RefundIfUndelivered = context.GetInt("RefundIfUndelivered", 0);
        entity.Signatures = context.GetString("Signatures");
        entity.AuditingMode = context.GetInt("AuditingMode");
        entity.DeductPercent = context.GetInt("DeductPercent");
        // Channel IDs and group IDs are both stored as posted, whatever RouterType is chosen. Only
        // the routing check for the chosen mode is applied.
        entity.CMOPID = context.GetInt("CMOPID");
        entity.CTOPID = context.GetInt("CTOPID");
        entity.UNOPID = context.GetInt("UNOPID");
        entity.DefishingOPID = context.GetInt("DefishingOPID");
        entity.RouterType = context.GetInt("RouterType", 1);
        entity.CUextparams = context.GetString("CDparams");
        entity.CMextparms = context.GetString("CMparams");
        entity.CTextparams = context.GetString("CTparams");
        entity.Status = context.GetInt("Status", 1);
        entity.FeeShortLength = context.GetInt("FeeShortLength", 67);
        entity.FeeLongLength = context.GetInt("FeeLongLength", 67);
        entity.BlackMode = context.GetInt("BlackMode", 1);
        entity.AccessCodeMode = context.GetInt("accessCodeMode", 0);
        entity.ExtnoExtensionMode = context.GetInt("extnoExtensionMode", 0);
        entity.BalanceThreshold = context.GetInt("BalanceThreshold") * 1000;
        entity.AlarmMobile = context.GetString("AlarmMobile");
        entity.MCPM = 10;
        //多个参数
        string mcExpression = context.GetInt("MCPM1") + ";" +
                context.GetInt("MCPM2") + ";" +
                context.GetInt("MCPM3") + ";" +
                context.GetInt("MCPM4") + ";" +
                context.GetInt("MCPM5") + ";" +
                context.GetInt("MCPM6") + ";" +
                context.GetInt("MCPM7") + ";" +
                context.GetInt("MCPM8") + ";" +
                context.GetInt("MCPM9");
        entity.McExpression = mcExpression;
        //导流
        entity.DiverterID = context.GetInt("DiverterID");
        entity.CMGroupID = context.GetInt("CMGroupID");
        entity.CUGroupID = context.GetInt("CUGroupID");
        entity.CTGroupID = context.GetInt("CTGroupID");
        entity.ForceSignFlag = context.GetInt("ForceSignFlag");
        entity.ForceSign = context.GetString("ForceSign");
        entity.SignatureMode = context.GetInt("signatureMode");
        // Here the signature text always comes from the lowercase "signatures" field, replacing
        // the value read from "Signatures" above.
        entity.Signatures = context.GetString("signatures");
        //报备信息
        var spID = context.GetString("SpID");
        var enabled = context.GetInt("enabled");
        entity.VerCodeMode = context.GetInt("VerCodeMode");
        //验证码省网运行模式
        entity.ProvincialNetworkMode = context.GetInt("ProvincialNetworkMode");
        var patternContent = context.GetString("patternContent");
        if (!Regex.IsMatch(entity.SpID, @"^\d{6}$"))
            throw new Exception("账号必须为6位数字");
        if (!string.IsNullOrEmpty(entity.AccessCode) && !Regex.IsMatch(entity.AccessCode, @"^[0-9]*$"))
            throw new Exception("扩展号必须为数字");
        if (string.IsNullOrEmpty(entity.ClientID))
        {
            throw new Exception("请选择账号所属客户！");
        }
        if (string.IsNullOrEmpty(entity.Password))
        {
            throw new Exception("账号密码不能为空");
        }
        if (entity.CMOPID == 0 && entity.UNOPID == 0 && entity.CTOPID == 0 && entity.RouterType == 1)
        {
            throw new ArgumentException("至少为账号指定一个通道！");
        }
        if (entity.CMGroupID == 0 && entity.CUGroupID == 0 && entity.CTGroupID == 0 && entity.RouterType == 3)
        {
            throw new ArgumentException("至少为账号指定一个通道组！");
        }
        if (!string.IsNullOrEmpty(entity.AlarmMobile) && !Regex.IsMatch(entity.AlarmMobile, @"1\d{10}"))
        {
            throw new Exception("告警号码格式不正确！");
        }
        // Duplicate IDs are rejected only after all field validation has passed, so the existence
        // query runs only for otherwise valid input.
        if (_Dao.IsSpIDExists(entity.SpID))
        {
            throw new Exception("SPID已经存在，请重新填写！");
        }
        // The account is inserted before its pattern is stored. If the insert throws, no pattern
        // is saved.
        _Dao.Add(entity);
        _Dao.UpdatePattern(spID, enabled, patternContent, context.OperatorID);
        return new JsonPageResult(true, "账户" + entity.SpID + "添加成功！");
    }

    JsonPageResult Delete(PageContext<SysUser> context)
    {
        // The spid comes straight from the delete button's data-id in the account list. Only an
        // empty value is rejected here.
        string spID = context.GetString("spid");

        if (string.IsNullOrEmpty(spID))
        {
            throw new ArgumentException("SPID参数异常！");
        }
        _Dao.Delete(spID);
        return new JsonPageResult(true, "账号" + spID + "删除成功！");
    }

    JsonPageResult LoadChargeLog(PageContext<SysUser> context)
    {
        // Returns the charge log of one account as raw model objects with the row count, not as
        // HTML. payLogID is passed through as a filter.
        string spID = context.GetString("spid");
        int payLogID = context.GetInt("payLogID");
        int rows = 0;
        context.GetInt("pageSize");
        int pageSize = context.GetInt("pageSize", 20);
        int pageIndex = context.GetInt("pageIndex", 1);
        if (string.IsNullOrEmpty(spID))
        {
            throw new ArgumentNullException("SPID参数异常！");
        }
        using (GwChargeLogDao dao = new GwChargeLogDao())
        {
            List<GwChargeLog> list = dao.GetChargeLog(spID, payLogID, out rows, pageSize, pageIndex);
            return new JsonPageResult(true, new Tuple<List<GwChargeLog>, int>(list, rows));
        }
    }


    //获取某一订单详细状态
    JsonPageResult PayMentDetails(PageContext<SysUser> context)
    {
        string payID = context.GetString("payID");

        if (string.IsNullOrEmpty(payID))
        {
            throw new ArgumentException("获取订单参数ID出错");
        }
        using (var payDao = new GwClientPayLogDao())
        {
            // The pay-log DAO is disposed after the lookup, and whatever GetPay returns is sent
            // back as the result.
            return new JsonPageResult(true, payDao.GetPay(payID));
        }
    }

    JsonPageResult Charge(PageContext<SysUser> context)
    {
        string spID = context.GetString("spid");
        // The amount is entered in yuan and stored in thousandths. For example, 12.5 becomes 12500
        // and a missing amount becomes 0.
        Int64 amount = Convert.ToInt64(context.GetDecimal("amount", 0) * 1000);
        string remark = context.GetString("remark");

        // The account must exist, because its ClientID is needed to look up the client name copied
        // into the log entry.
        GwSp sp = _Dao.Get(spID);
        if (sp == null)
        {
            throw new ArgumentException("SPID不存在");
        }
        GwClient client;
        using (GwClientDao clientDao = new GwClientDao())
        {
            client = clientDao.Get(sp.ClientID);
        }
        using (GwChargeLogDao chargeDao = new GwChargeLogDao())
        {
            // Writes a charge entry with Flag 0, which the charge-log list shows as pending. No
            // balance is changed in this method; the entry only records the request.
            chargeDao.Add(
                new GwChargeLog
                {
                    Amount = amount,
                    Remark = remark,
                    OperatorID = context.OperatorID,
                    SpID = spID,
                    ClientID = sp.ClientID,
                    ClientName = client.ClientName,
                    Flag = 0,
                    OccurTime = DateTime.Now,
                    PayMentType = 0,
                    PayLogID = 0,
                });
        }
        return new JsonPageResult(true, "账户" + spID + "充值请求提交成功！");
    }

    /// <summary>
    /// Applies the same three channel IDs and three group IDs to every selected account, one DAO
    /// call per account.
    /// </summary>
    JsonPageResult BatchUpdateOp(PageContext<SysUser> context)
    {
        var cmopID = context.GetInt("cmopID");
        var unopID = context.GetInt("unopID");
        var ctopID = context.GetInt("ctopID");
        var cmGroupID = context.GetInt("cmGroupID");
        var cuGroupID = context.GetInt("cuGroupID");
        var ctGroupID = context.GetInt("ctGroupID");
        // idArray is a JSON array of account IDs, such as ["100001","100002"], built from the
        // list's checked boxes.
        var idArray = JsonConvert.DeserializeObject<string[]>(context.GetString("idArray"));
        foreach (var spID in idArray)
        {
            _Dao.UpdateSingleOP(spID, cmopID, ctopID, unopID, cmGroupID, cuGroupID, ctGroupID);
        }
        return new JsonPageResult(true, "批量修改通道成功！");
    }

    /// <summary>
    /// Renders one page of pre-submitted pattern requests, filtered by account and client, with an
    /// audit button on rows still awaiting review.
    /// </summary>
    JsonPageResult LoadPrePatternList(PageContext<SysUser> context)
    {
        var spID = context.GetString("spID");
        var clientID = context.GetString("clientID");
        int rows = 0;
        int pageIndex = context.GetInt("pageIndex", 1);
        int pagesize = context.GetInt("pageSize", 20);
        StringBuilder html = new StringBuilder();
        List<GwSpPrePattern> list = new GwSpPrePatternDao().GetSpPrePatternList(spID, -1, clientID, out rows, pagesize, pageIndex);
        if (list.Count > 0)
        {
            foreach (var item in list)
            {
                // Statuses map as follows: 0 is pending (grey), 1 is approved, 2 is rejected, and
                // any other value is awaiting re-review.
                string labelClass = item.AuditStatus == 0 ? "label-default" : (item.AuditStatus == 1 ? "label-primary" : (item.AuditStatus == 2 ? "label-warning" : "label-success"));
                string statusName = item.AuditStatus == 0 ? "待审核" : (item.AuditStatus == 1 ? "已通过" : (item.AuditStatus == 2 ? "未通过" : "待重新审核"));
                html.AppendFormat("<tr>");
                html.AppendFormat(@"   <td><input type='checkbox' name='checkbox' value=" + item.PatternID + " /></td>");
                html.AppendFormat(@"   <td>" + item.ClientID + "</td>");
                html.AppendFormat(@"   <td>" + item.SpID + "</td>");
                html.Append(@"   <td>" + System.Web.HttpUtility.HtmlEncode(item.PatternContent) + "</td>");
                html.AppendFormat(@"   <td>" + item.CreateTime + "</td>");
                html.AppendFormat(@"   <td><span class='label " + labelClass + "'>" + statusName + "</span></td>");
                // The default AuditTime, when formatted in that form, is shown blank; any other
                // time is shown as formatted.
                html.AppendFormat(@"   <td>" + (item.AuditTime.ToString() == "0001/1/1 0:00:00" ? "" : item.AuditTime.ToString()) + "</td>");
                html.Append(@"   <td>" + item.AuditRemark + "</td>");
                html.AppendFormat(@"   <td>" + item.OperateAccount + "</td>");
                html.AppendFormat(@"   <td>");
                // The audit button is offered only for statuses 0 and 3, the same statuses
                // UpdatePrePatternStatus accepts.
                if (item.AuditStatus == 0 || item.AuditStatus == 3)
                {
                    html.AppendFormat(@"         <a href=""javascript:;"" data-id='" + item.PatternID + "' class='action-update-status btn-xs btn btn-primary'><li class='fa fa-gavel'></li>&nbsp;审核</a>");
                }
                html.AppendFormat(@"   </td>");
                html.AppendFormat("</tr>");
            }
        }
        else
        {
            html.AppendFormat("<td colspan='10' style='text-align: center;'>暂无数据</td>");
        }
        return new JsonPageResult(true, new Tuple<string, int>(html.ToString(), rows));
    }

    /// <summary>
    /// Audits each selected request. Each approved one appends its content to the account's
    /// exempt-content pattern.
    /// </summary>
    JsonPageResult UpdatePrePatternStatus(PageContext<SysUser> context)
    {
        bool result = false;
        var auditStatus = context.GetInt("auditStatus");
        var auditRemark = context.GetString("auditRemark");
        var idArray = JsonConvert.DeserializeObject<string[]>(context.GetString("idArray"));
        GwSpPrePatternDao patternDao = new GwSpPrePatternDao();
        foreach (var item in idArray)
        {
            var pattern = patternDao.Get(item);
            // Only requests still pending (0) or awaiting re-review (3) are updated. Others are
            // skipped, and result stays false for them.
            if (pattern.AuditStatus == 0 || pattern.AuditStatus == 3)
            {
                result = patternDao.UpdateSpPrePatternStatus(TypeConvert.ToInt32(item), auditStatus, auditRemark, context.OperatorID);
            }
            // The request is read again after the update, so the check below sees the status now
            // stored, not the one from before.
            var model = patternDao.Get(item);
            if (result && model.AuditStatus == 1)
            {
                SpCTPatternInfo patternInfo = this._Dao.GetPattern(model.SpID);
                // The approved content is appended on a new line. For example, an existing pattern
                // "A" and an approved "B" become "A\r\nB", and the enabled flag is kept.
                _Dao.UpdatePattern(patternInfo.SpID, patternInfo.Enabled, patternInfo.Pattern + "\r\n" + model.PatternContent, context.OperatorID);
            }
            // result is reset so that an earlier success cannot make a later skipped request
            // append its content.
            result = false;
        }
        // The same success message is returned even when some or all requests were skipped.
        return new JsonPageResult(true, "账号报备审核处理成功！");
    }

    JsonPageResult GetPrePattern(PageContext<SysUser> context)
    {
        // Returns one pre-submitted pattern request by its ID, as stored.
        return new JsonPageResult(true, new GwSpPrePatternDao().Get(context.GetString("patternID")));
    }

}
