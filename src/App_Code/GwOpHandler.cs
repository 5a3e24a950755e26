/*
 * Handles AJAX requests for managing SMS gateway channels. An action parameter picks one branch,
 * which reads request fields, validates them, calls the channel DAOs and wraps the result in a
 * JsonPageResult. The two page-list actions build HTML table rows on the server and return them
 * with the total count for paging. Each row carries a status label, action buttons keyed by the
 * channel's OpID and an optional alarm row. Add and Update share the same field parsing and
 * checks, and store price as an integer in thousandths of a yuan through cof, which the list
 * divides back out for display. Validation failures are thrown as ArgumentExceptions that carry
 * the user-facing message.
 */
using Common;
using Dao;
using Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;


/// <summary>
/// gwOpHandler 通道管理处理程序
/// </summary>
public class GwOpHandler : PageHandler<SysUser>
{
    /// <summary>
    /// DAO instances shared for the lifetime of this handler object; the page-list actions instead
    /// open and dispose their own GwOpDao per call.
    /// </summary>
    GwOpDao _Dao = new GwOpDao();
    /// <summary>
    /// Used by Delete to count client accounts that reference a channel.
    /// </summary>
    GwSpDao _GwSpDao = new GwSpDao();
    /// <summary>
    /// Used by Delete to count channel-group entries that reference a channel.
    /// </summary>
    GwOpGroupDao _GwOpGroupDao = new GwOpGroupDao();

    /// <summary>
    /// Scale between yuan and the stored integer price: an entered 0.004 yuan is stored as 4, and a
    /// stored 4 is shown as 0.004.
    /// </summary>
    const decimal cof = 1000m;
    /// <summary>
    /// Floor for the stored price, so an entered price that scales below 1 (for example 0.0004
    /// yuan, which truncates to 0) is stored as 1.
    /// </summary>
    const int minPrice = 1;
    /// <summary>
    /// Inclusive lower bound on a new channel's OpID; it and numMax are enforced only in Add, not
    /// in Update.
    /// </summary>
    const int numMin = 600000;
    const int numMax = 999999;

    public override JsonPageResult ProcessRequestInternal(PageContext<SysUser> context)
    {
        // The action name alone decides which private method runs; each method reads its own
        // fields from the same context.
        var action = context.GetString("action");
        switch (action)
        {
            case "delete": return Delete(context);
            case "update": return Update(context);
            case "add": return Add(context);
            case "status": return Status(context);
            case "saveAlarmSetting": return SaveAlarmSetting(context);
            case "getAlarmSetting": return GetAlarmSetting(context);
            case "test": return Test(context);
            case "getList": return GetList(context);
            case "getOp": return GetOp(context);
            case "getOpRate": return GetOpRate(context);
            case "loadToGwOpPageList": return LoadToGwOpPageList(context);
            case "loadToGwOpPageListStop": return LoadToGwOpPageListStop(context);
            // An unknown or missing action fails with the received action name in the message.
            default: throw new Exception("Invalid Action=" + action);
        }
    }

    /// <summary>
    /// Builds one page of channel rows as an HTML fragment and returns it with the DAO's total
    /// count; pageSize defaults to 50 and pageIndex to 1 when absent.
    /// </summary>
    private JsonPageResult LoadToGwOpPageList(PageContext<SysUser> context)
    {
        var opID = context.GetString("opID");
        var opName = context.GetString("opName");
        var opstatus = context.GetInt("opstatus");
        var operror = context.GetInt("operror");
        var total = 0;
        int pageSize = context.GetInt("pageSize", 50);
        int pageIndex = context.GetInt("pageIndex", 1);
        using (var dao = new GwOpDao())
        {
            // The ID filter defaults to "0" and takes the request value only when IsInt accepts
            // it, so non-numeric text is never passed as the OpID filter.
            string opIDFilter = "0";
            if (IsInt(opID))
            {
                opIDFilter = opID;
            }
            // total is filled by the DAO as an out parameter and is not derived from the length of
            // this page's list.
            var list = dao.LoadInfoList(opIDFilter, opName, opstatus, pageSize, pageIndex, out total);
            // Rows are built by string concatenation; text fields from the record are
            // HTML-encoded, while numeric fields are written as they are.
            var strTr = "";
            if (list != null && list.Count > 0)
            {
                foreach (var item in list)
                {
                    strTr += "<tr>";
                    strTr += "<td>" + item.OpID + "</td>";
                    strTr += "<td>" + System.Web.HttpUtility.HtmlEncode(item.OpName) + "</td>";
                    strTr += "<td>" + item.Threshold + "</td>";
                    // rate-id and remark-id carry the OpID so these cells can be located by
                    // channel.
                    strTr += string.Format("<td rate-id=\"{0}\">{1}</td>", item.OpID, item.CurrentRate);
                    strTr += "<td>" + GwOp.ToClassNameText(item.ClassName) + "</td>";
                    strTr += "<td>" + System.Web.HttpUtility.HtmlEncode(item.AccessCode) + "</td>";
                    strTr += "<td>" + System.Web.HttpUtility.HtmlEncode(item.ServerIp) + "</td>";
                    strTr += "<td>" + item.ServerPort + "</td>";
                    strTr += "<td>" + item.LocalPort + "</td>";
                    strTr += "<td>" + item.MaxConn + "</td>";
                    strTr += "<td>" + item.ClearFixMode + "</td>";
                    // The stored integer price is divided by cof for display, e.g. a stored 4
                    // becomes "0.004元/条".
                    strTr += string.Format("<td>{0}元/条</td>", Convert.ToDecimal(item.Price) / cof);
                    strTr += "<td remark-id=\"" + item.OpID + "\">" + FormatOpError(item.OpStatus, item.OpError, item.Remark) + "</td>";
                    strTr += "<td  class=\"text-right\">";

                    // A channel that is not disabled gets a stop button with data-status 0; a
                    // disabled channel gets an enable button with data-status 1.
                    if (item.OpStatus != (int)opSetEnum.disable)
                    {
                        strTr += string.Format("<a href=\"javascript:;\" data-id=\"{0}\" data-status=\"0\" class=\"action-update-status btn btn-primary btn-xs\"><i class=\"fa fa-toggle-off\"></i>&nbsp;停用</a> ", item.OpID);
                    }
                    else
                    {
                        strTr += string.Format("<a href=\"javascript:;\" data-id=\"{0}\" data-status=\"1\" class=\"action-update-status btn  btn-default btn-xs\"><i class=\"fa fa-toggle-on\"/></i>&nbsp;启用</a> ", item.OpID);
                    }
                    strTr += string.Format("<a href=\"javascript:;\" data-id=\"{0}\" class=\"action-modal-alarm btn  btn-warning btn-xs\"><i class=\"fa fa-bell\"></i>&nbsp;告警</a> ", item.OpID);
                    strTr += string.Format("<a href=\"javascript:;\" data-id=\"{0}\" class=\"action-modal-edit btn  btn-success btn-xs\"><i class=\"fa fa-edit\"></i>&nbsp;编辑</a> ", item.OpID);
                    strTr += string.Format("<a href=\"javascript:;\" data-id=\"{0}\" class=\"action-delete btn  btn-default btn-xs\"><i class=\"fa fa-trash\"></i>&nbsp;删除</a> ", item.OpID);
                    strTr += string.Format("<a href=\"javascript:;\" data-id=\"{0}\" class=\"action-modal-test btn  btn-danger btn-xs\"><i class=\"fa fa-gavel\"></i>&nbsp;测试</a> ", item.OpID);


                    strTr += "</td>";
                    strTr += "</tr>";
                    // An extra alarm row follows the channel row only when AlarmSetting is
                    // non-empty and at least one of its three thresholds is above zero, so a saved
                    // setting of all zeros shows nothing.
                    if (!string.IsNullOrEmpty(item.AlarmSetting))
                    {
                        JToken alarmSetting = JsonConvert.DeserializeObject<JToken>(item.AlarmSetting);
                        if (alarmSetting.Value<int>("opOutThreshold") > 0 || alarmSetting.Value<int>("opReportRatioThreshold") > 0 || alarmSetting.Value<int>("opSuccessRatioThreshold") > 0)
                        {
                            string alarmText = string.Format(" <div class=\"text-muted \">告警条件：通道流出速度门限低于 <span class='label label-success'>{0}条/5分钟</span>；5分钟内报告率低于 <span class='label label-success'>{1}%</span>；5分钟内成功率门限低于 <span class='label label-success'>{2}%</span>；</div>",
                                alarmSetting.Value<int>("opOutThreshold"),
                                alarmSetting.Value<int>("opReportRatioThreshold"),
                                alarmSetting.Value<int>("opSuccessRatioThreshold"));
                            // The alarm text spans twelve cells and is followed by one empty cell.
                            strTr += "<tr><td colspan=\"12\">" + alarmText + "</td><td></td></tr>";
                        }
                    }
                }
            }
            else
            {
                // With no records, a single placeholder row spanning 13 columns is returned
                // instead.
                strTr += "<tr><td colspan=\"13\" style=\"padding-left:5px; text-align: center;\">暂无信息</td></tr>";
            }
            // The client receives both the row markup and the total, which it needs for paging.
            return new JsonPageResult(true, new { html = strTr, total = total });
        }
    }
    /// <summary>
    /// Same row layout, buttons and alarm rows as LoadToGwOpPageList; only the data source differs,
    /// as the records come from LoadInfoListStop.
    /// </summary>
    private JsonPageResult LoadToGwOpPageListStop(PageContext<SysUser> context)
    {
        var opID = context.GetString("opID");
        var opName = context.GetString("opName");
        var opstatus = context.GetInt("opstatus");
        var operror = context.GetInt("operror");
        var total = 0;
        int pageSize = context.GetInt("pageSize", 50);
        int pageIndex = context.GetInt("pageIndex", 1);
        using (var dao = new GwOpDao())
        {
            string opIDFilter = "0";
            if (IsInt(opID))
            {
                opIDFilter = opID;
            }
            var list = dao.LoadInfoListStop(opIDFilter, opName, opstatus, pageSize, pageIndex, out total);
            var strTr = "";
            if (list != null && list.Count > 0)
            {
                foreach (var item in list)
                {
                    strTr += "<tr>";
                    strTr += "<td>" + item.OpID + "</td>";
                    strTr += "<td>" + System.Web.HttpUtility.HtmlEncode(item.OpName) + "</td>";
                    strTr += "<td>" + item.Threshold + "</td>";
                    strTr += string.Format("<td rate-id=\"{0}\">{1}</td>", item.OpID, item.CurrentRate);
                    strTr += "<td>" + GwOp.ToClassNameText(item.ClassName) + "</td>";
                    strTr += "<td>" + System.Web.HttpUtility.HtmlEncode(item.AccessCode) + "</td>";
                    strTr += "<td>" + System.Web.HttpUtility.HtmlEncode(item.ServerIp) + "</td>";
                    strTr += "<td>" + item.ServerPort + "</td>";
                    strTr += "<td>" + item.LocalPort + "</td>";
                    strTr += "<td>" + item.MaxConn + "</td>";
                    strTr += "<td>" + item.ClearFixMode + "</td>";
                    strTr += string.Format("<td>{0}元/条</td>", Convert.ToDecimal(item.Price) / cof);
                    strTr += "<td remark-id=\"" + item.OpID + "\">" + FormatOpError(item.OpStatus, item.OpError, item.Remark) + "</td>";
                    strTr += "<td  class=\"text-right\">";

                    if (item.OpStatus != (int)opSetEnum.disable)
                    {
                        strTr += string.Format("<a href=\"javascript:;\" data-id=\"{0}\" data-status=\"0\" class=\"action-update-status btn btn-primary btn-xs\"><i class=\"fa fa-toggle-off\"></i>&nbsp;停用</a> ", item.OpID);
                    }
                    else
                    {
                        strTr += string.Format("<a href=\"javascript:;\" data-id=\"{0}\" data-status=\"1\" class=\"action-update-status btn  btn-default btn-xs\"><i class=\"fa fa-toggle-on\"/></i>&nbsp;启用</a> ", item.OpID);
                    }
                    strTr += string.Format("<a href=\"javascript:;\" data-id=\"{0}\" class=\"action-modal-alarm btn  btn-warning btn-xs\"><i class=\"fa fa-bell\"></i>&nbsp;告警</a> ", item.OpID);
                    strTr += string.Format("<a href=\"javascript:;\" data-id=\"{0}\" class=\"action-modal-edit btn  btn-success btn-xs\"><i class=\"fa fa-edit\"></i>&nbsp;编辑</a> ", item.OpID);
                    strTr += string.Format("<a href=\"javascript:;\" data-id=\"{0}\" class=\"action-delete btn  btn-default btn-xs\"><i class=\"fa fa-trash\"></i>&nbsp;删除</a> ", item.OpID);
                    strTr += string.Format("<a href=\"javascript:;\" data-id=\"{0}\" class=\"action-modal-test btn  btn-danger btn-xs\"><i class=\"fa fa-gavel\"></i>&nbsp;测试</a> ", item.OpID);


                    strTr += "</td>";
                    strTr += "</tr>";
                    if (!string.IsNullOrEmpty(item.AlarmSetting))
                    {
                        JToken alarmSetting = JsonConvert.DeserializeObject<JToken>(item.AlarmSetting);
                        if (alarmSetting.Value<int>("opOutThreshold") > 0 || alarmSetting.Value<int>("opReportRatioThreshold") > 0 || alarmSetting.Value<int>("opSuccessRatioThreshold") > 0)
                        {
                            string alarmText = string.Format(" <div class=\"text-muted \">告警条件：通道流出速度门限低于 <span class='label label-success'>{0}条/5分钟</span>；5分钟内报告率低于 <span class='label label-success'>{1}%</span>；5分钟内成功率门限低于 <span class='label label-success'>{2}%</span>；</div>",
                                alarmSetting.Value<int>("opOutThreshold"),
                                alarmSetting.Value<int>("opReportRatioThreshold"),
                                alarmSetting.Value<int>("opSuccessRatioThreshold"));
                            strTr += "<tr><td colspan=\"12\">" + alarmText + "</td><td></td></tr>";
                        }
                    }
                }
            }
            else
            {
                strTr += "<tr><td colspan=\"13\" style=\"padding-left:5px; text-align: center;\">暂无信息</td></tr>";
            }
            return new JsonPageResult(true, new { html = strTr, total = total });
        }
    }

    /// <summary>
    /// Produces the status cell. A disabled channel gets only a grey label; any other channel gets
    /// a clickable popover link whose content is the HTML-encoded remark. That link is labelled
    /// normal, disconnected, or "NA" for any other opError value.
    /// </summary>
    string FormatOpError(int opStatus, int opError, string remark)
    {
        StringBuilder sb = new StringBuilder();
        if (opStatus == (int)opSetEnum.disable)
        {
            sb.Append("<span class=\"label label-default\">已停用</span>");
        }
        else
        {
            // data-html lets the popover render the <pre> wrapper as markup, while the remark
            // itself is encoded before it is inserted.
            sb.Append("<a data-html=\"true\"  data-content=\"<pre style='width:200px;height:160px;'>" + System.Web.HttpUtility.HtmlEncode(remark) + "</pre>\" type=\"button\" class=\"btn-xs\" data-trigger=\"click\" data-toggle=\"popover\" data-placement=\"left\">");
            if (opError == (int)opErrorEnum.normal)
            {
                sb.Append("<span class=\"label label-primary\">正常</span>");
            }
            else if (opError == (int)opErrorEnum.disconneted)
            {
                sb.Append("<span class=\"label label-danger\">异常</span>");
            }
            else
            {
                sb.Append("NA");
            }
            sb.Append("</a>");
        }
        return sb.ToString();
    }
    /// <summary>
    /// Returns true only if every character passes Char.IsNumber, which accepts any Unicode numeric
    /// character, not just 0-9. An empty string returns true because the loop never runs, so an
    /// empty opID becomes the filter value.
    /// </summary>
    public bool IsInt(String input)
    {
        for (int i = 0; i < input.Length; i++)
        {
            if (!Char.IsNumber(input, i))
                return false;
        }
        return true;
    }
    private JsonPageResult GetOp(PageContext<SysUser> context)
    {
        // The record for this opid is returned as the JSON data without any checks.
        var opid = context.GetInt("opid");
        var op = _Dao.GetOP(opid);
        return new JsonPageResult(true, op);
    }

    /// <summary>
    /// 取得所有通道列表
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    private JsonPageResult GetList(PageContext<SysUser> context)
    {
        var data = _Dao.LoadInfoList();
        return new JsonPageResult(true, data);
    }

    private JsonPageResult GetOpRate(PageContext<SysUser> context)
    {
        // The DAO's rate list is returned unchanged; its entries match the rate-id cells by OpID.
        var data = _Dao.GetOpRateList();
        return new JsonPageResult(true, data);
    }

    /// <summary>
    /// 通道测试
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    private JsonPageResult Test(PageContext<SysUser> context)
    {
        // Hands a test message for one channel to GwAuditCacheDao.MakeTest instead of sending it
        // here, and reports success only when that call returns true.
        var mobile = context.GetString("mobile");
        var content = context.GetString("content");
        var extNo = context.GetString("extNo");
        var opID = context.GetInt("opID");
        var extParams = context.GetString("extParams");
        // Fixed client ID passed to MakeTest for every test submission.
        var testClientID = "230001";

        // The mobile number must be a 1 followed by exactly ten more digits, 11 digits in all; a
        // 10-digit number or one starting with any other digit is rejected. extNo and extParams
        // are not checked.
        if (!Regex.IsMatch(mobile, @"^1\d{10}$"))
        {
            throw new ArgumentException("手机号码格式不正确，请重新输入！");
        }
        if (string.IsNullOrEmpty(content))
        {
            throw new ArgumentException("短信内容不能为空，请重新输入！");
        }

        using (var gwAuditCacheDao = new GwAuditCacheDao())
        {
            // A false return from MakeTest becomes an exception naming the channel and the number.
            if (!gwAuditCacheDao.MakeTest(testClientID, opID, extNo, extParams, mobile, content))
            {
                throw new Exception($"通道：{opID}，手机号码：{mobile}，提交信息入库失败！");
            }
        }

        return new JsonPageResult(true, $"通道：{opID}，手机号码：{mobile}，提交信息成功，请到下行日志中查询发送详情！");
    }

    /// <summary>
    /// A channel without a stored setting gets a default with every value zero. Json.NET accepts
    /// its unquoted property names, and the parsed object is returned as the data.
    /// </summary>
    private JsonPageResult GetAlarmSetting(PageContext<SysUser> context)
    {
        var opid = context.GetInt("opID");
        string optSetting = _Dao.GetAlarmSetting(opid);
        if (string.IsNullOrEmpty(optSetting))
        {
            optSetting = "{isAlarmEnabled:0,opOutThreshold:0,opReportRatioThreshold:0,opSuccessRatioThreshold:0}";
        }
        return new JsonPageResult(true, JsonConvert.DeserializeObject(optSetting));
    }

    private JsonPageResult SaveAlarmSetting(PageContext<SysUser> context)
    {
        var opid = context.GetInt("opid");
        // Only the three thresholds are written, under the same property names that the page lists
        // read back to decide on the alarm row.
        var optSetting = new
        {
            opOutThreshold = context.GetInt("opOutThreshold"),
            opReportRatioThreshold = context.GetInt("opReportRatioThreshold"),
            opSuccessRatioThreshold = context.GetInt("opSuccessRatioThreshold"),
        };
        // The serialized object is handed to UpdateAlarmSetting as one JSON string for the
        // channel.
        _Dao.UpdateAlarmSetting(opid, JsonConvert.SerializeObject(optSetting));
        return new JsonPageResult(true, "告警设置保存成功！");
    }




    /// <summary>
    /// Deletion is refused while any client account uses the channel or any channel group contains
    /// it; both counts are checked before the DAO delete runs.
    /// </summary>
    private JsonPageResult Delete(PageContext<SysUser> context)
    {
        var id = context.GetInt("id");
        if (_GwSpDao.GwOpCount(id) > 0)
        {
            throw new ArgumentException("通道信息正在被客户账号使用中,无法删除！");
        }
        if (_GwOpGroupDao.OpItemCount(id) > 0)
        {
            throw new ArgumentException("当前通道正在通道组中使用,无法删除！");
        }
        _Dao.Delete(id);

        return new JsonPageResult(true, "删除通道信息成功！");
    }
    private JsonPageResult Status(PageContext<SysUser> context)
    {
        var opId = context.GetInt("id");
        var status = context.GetInt("status");
        // The status value from the request is passed through as given, with no range check.
        _Dao.UpdateOpStatus(opId, status);
        return new JsonPageResult(true, "删除节点成功！");
    }
    /// <summary>
    /// Creates a channel from form fields. Absent numeric fields fall back to defaults: fee lengths
    /// 70 and 67, split length 70, one connection and a price of 0.004 yuan. The checks run in
    /// order and the first failure throws, so nothing is stored unless all of them pass.
    /// </summary>
    private JsonPageResult Add(PageContext<SysUser> context)
    {
        var opID = context.GetInt("opID");
        var opName = context.GetString("opName");
        var threshold = context.GetInt("threshold");
        var accessCode = context.GetString("accessCode");
        var serverIp = context.GetString("serverIp");
        var serverPort = context.GetInt("serverPort");
        var spID = context.GetString("spID");
        var password = context.GetString("password");
        var localPort = context.GetInt("localPort");
        var feeShortLength = context.GetInt("feeShortLength", 70);
        var feeLongLength = context.GetInt("feeLongLength", 67);
        var splitLength = context.GetInt("splitLength", 70);
        var className = context.GetString("className");
        var extParams = context.GetString("extParams");
        var userName = context.GetString("userName");
        var priority = context.GetInt("priority");
        var whiteSegments = context.GetString("whiteSegments");
        var blackSegments = context.GetString("blackSegments");
        var udhiMode = context.GetInt("udhiMode");
        var msgFormat = context.GetInt("msgFormat");
        var maxConn = context.GetInt("maxConn", 1);
        var clearFixMode = context.GetInt("clearFixMode", 0);
        var splitMode = context.GetInt("splitMode", 0);
        // The entered price is in yuan per message and is cast after scaling: 0.004 becomes 4,
        // 0.0125 becomes 12 because the cast truncates, and anything below 0.001 becomes minPrice.
        var price = Math.Max((int)(context.GetDecimal("price", 0.004m) * cof), minPrice);
        var blackpool = context.GetInt("blackpool", 0);

        // OpID must lie in 600000–999999 inclusive and must not already exist.
        if (opID == 0 || opID < numMin || opID > numMax)
        {
            throw new ArgumentException("通道编号不能为空，且必须在600000-999999之间");
        }
        if (_Dao.IsIDExists(opID))
        {
            throw new ArgumentException("通道OPID已经存在，请重新输入！");
        }
        if (string.IsNullOrEmpty(opName))
        {
            throw new ArgumentException("通道名称不能为空！");
        }
        // Name uniqueness is checked with the OpID passed alongside the name.
        if (_Dao.IsNameExists(opName, opID))
        {
            throw new ArgumentException("通道名称已经存在，请重新输入！");
        }
        if (string.IsNullOrEmpty(serverIp))
        {
            throw new ArgumentException("服务器IP地址不能为空！");
        }
        if (string.IsNullOrEmpty(spID))
        {
            throw new ArgumentException("SpID不能为空！");
        }
        if (string.IsNullOrEmpty(password))
        {
            throw new ArgumentException("密码不能为空！");
        }
        if (string.IsNullOrEmpty(className))
        {
            throw new ArgumentException("请选择通道类型！");
        }
        // Every parsed field goes into the new record as is; only price has been scaled to
        // thousandths.
        _Dao.Add(new GwOp()
        {
            OpID = opID,
            OpName = opName,
            Threshold = threshold,
            AccessCode = accessCode,
            ServerIp = serverIp,
            ServerPort = serverPort,
            SpID = spID,
            Password = password,
            LocalPort = localPort,
            FeeShortLength = feeShortLength,
            FeeLongLength = feeLongLength,
            SplitLength = splitLength,
            ClassName = className,
            ExtParams = extParams,
            UserName = userName,
            Priority = priority,
            WhiteSegments = whiteSegments,
            BlackSegments = blackSegments,
            UdhiMode = udhiMode,
            MsgFormat = msgFormat,
            MaxConn = maxConn,
            ClearFixMode = clearFixMode,
            SplitMode = splitMode,
            Price = price,
            BlackPoolID = blackpool
        }
        );

        return new JsonPageResult(true, "添加通道成功！");
    }
    /// <summary>
    /// Saves edited channel fields with the same parsing and checks as Add, except that there is no
    /// OpID range or existence check and threshold defaults to 10.
    /// </summary>
    private JsonPageResult Update(PageContext<SysUser> context)
    {
        var opID = context.GetInt("opID");
        var opName = context.GetString("opName");
        var threshold = context.GetInt("threshold", 10);
        var accessCode = context.GetString("accessCode");
        var serverIp = context.GetString("serverIp");
        var serverPort = context.GetInt("serverPort");
        var spID = context.GetString("spID");
        var password = context.GetString("password");
        var localPort = context.GetInt("localPort");
        var feeShortLength = context.GetInt("feeShortLength", 70);
        var feeLongLength = context.GetInt("feeLongLength", 67);
        var splitLength = context.GetInt("splitLength", 70);
        var className = context.GetString("className");
        var extParams = context.GetString("extParams");
        var userName = context.GetString("userName");
        var priority = context.GetInt("priority");
        var whiteSegments = context.GetString("whiteSegments");
        var blackSegments = context.GetString("blackSegments");
        var udhiMode = context.GetInt("udhiMode");
        var msgFormat = context.GetInt("msgFormat");
        var maxConn = context.GetInt("maxConn", 1);
        var clearFixMode = context.GetInt("clearFixMode", 0);
        var splitMode = context.GetInt("splitMode", 0);
        // Same scaling as Add: yuan times 1000, truncated, never below 1.
        var price = Math.Max((int)(context.GetDecimal("price", 0.004m) * cof), minPrice);
        var blackpool = context.GetInt("blackpool", 0);

        // The checks run in order and the first failure throws before Update writes anything.
        if (string.IsNullOrEmpty(opName))
        {
            throw new ArgumentException("通道名称不能为空！");
        }
        if (_Dao.IsNameExists(opName, opID))
        {
            throw new ArgumentException("通道名称已经存在，请重新输入！");
        }
        if (string.IsNullOrEmpty(serverIp))
        {
            throw new ArgumentException("服务器IP地址不能为空！");
        }
        if (string.IsNullOrEmpty(spID))
        {
            throw new ArgumentException("SpID不能为空！");
        }
        if (string.IsNullOrEmpty(password))
        {
            throw new ArgumentException("密码不能为空！");
        }
        if (string.IsNullOrEmpty(className))
        {
            throw new ArgumentException("请选择通道类型！");
        }
        _Dao.Update(new GwOp()
        {
            OpID = opID,
            OpName = opName,
            Threshold = threshold,
            AccessCode = accessCode,
            ServerIp = serverIp,
            ServerPort = serverPort,
            SpID = spID,
            Password = password,
            LocalPort = localPort,
            FeeShortLength = feeShortLength,
            FeeLongLength = feeLongLength,
            SplitLength = splitLength,
            ClassName = className,
            ExtParams = extParams,
            UserName = userName,
            Priority = priority,
            WhiteSegments = whiteSegments,
            BlackSegments = blackSegments,
            UdhiMode = udhiMode,
            MsgFormat = msgFormat,
            MaxConn = maxConn,
            ClearFixMode = clearFixMode,
            SplitMode = splitMode,
            Price = price,
            BlackPoolID = blackpool
        }
        );
        return new JsonPageResult(true, "通道参数更新成功！");
    }
}
