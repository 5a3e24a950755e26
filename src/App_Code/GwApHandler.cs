/*
 * Serves access-point administration requests. ProcessRequestInternal routes on the action
 * parameter to fetch one access point, save edits, or render a page of table rows. Rows come back
 * as an HTML string together with the total count. Each row's alarm column is built from the
 * AlarmData JSON that Save writes, so both must keep the same apInThreshold and apPendingThreshold
 * keys. Every action shares the single GwApDao field.
 */
using System;
using Common;
using System.Web;
using System.Data;
using Dao;
using System.Data.OleDb;
using Model;
using Newtonsoft.Json;
using System.Text;

/// <summary>
    /// GwAp Handler
    /// </summary>
    public class GwApHandler : PageHandler<SysUser>
    {
        private GwApDao _Dao = new GwApDao();
        /// <summary>
        /// Builds the alarm description cell. The text starts as the not-enabled message. If either
        /// threshold is above zero, the text is cleared and one sentence is appended for each
        /// positive threshold. For example, AlarmData {"apInThreshold":100,"apPendingThreshold":0}
        /// yields only the inbound-flow sentence with 100 per 5 minutes, while both at 0 keep the
        /// not-enabled text. Threshold values are placed inside span markup, so the result is HTML,
        /// not plain text.
        /// </summary>
        private string GetAlarmExpressionText(GwAp ap)
        {
            var text = "未启用告警";
            if (!string.IsNullOrEmpty(ap.AlarmData))
            {
                var jObject = JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JToken>(ap.AlarmData);
                if (jObject != null)
                {
                    var apInThreshold = jObject.Value<int>("apInThreshold");
                    var apPendingThreshold = jObject.Value<int>("apPendingThreshold");
                    if (apInThreshold > 0 || apPendingThreshold > 0)
                    {
                        text = string.Empty;
                    }
                }
                if (jObject.Value<int>("apInThreshold") > 0)
                {
                    text = text + "当入口流量小于 <span class='label label-success'>" + jObject.Value<string>("apInThreshold") + "条/5分钟</span> 时告警；";
                }
                if (jObject.Value<int>("apPendingThreshold") > 0)
                {
                    text = text + "当入口流量阻塞大于<span class='label label-success'>" + jObject.Value<string>("apPendingThreshold") + "条</span> 时告警";
                }
            }
            return text;
        }
        private JsonPageResult GetAp(PageContext<SysUser> context)
        {
            // The id is passed on as a string here, while Save reads it as an int.
            string apid = context.GetString("apid");
            return new JsonPageResult(true, _Dao.Get(apid));
        }
        private JsonPageResult LoadToGwApPageList(PageContext<SysUser> context)
        {
            int totalCount;
            // Paging defaults to 20 rows per page and page 1. The DAO fills totalCount, which is
            // returned so the client can build its pager.
            int pageSize = context.GetInt("pageSize", 20);
            int pageIndex = context.GetInt("pageIndex", 1);
            var list = _Dao.LoadInfoList(out totalCount, pageSize, pageIndex);
            string html = "";
            if (list != null && list.Count > 0)
            {
                foreach (var item in list)
                {
                    html += "<tr >";
                    // Name and access code are HTML-encoded here; the alarm cell added below is
                    // already markup.
                    html += "<td>" + item.ApID + "</td><td>" + HttpUtility.HtmlEncode(item.ApName) + "</td><td>" + item.ApPort + "</td>";
                    html += "<td style=\"word-wrap: break-word; word-break: break-all; overflow: hidden;\">" + HttpUtility.HtmlEncode(item.AccessCode) + "</td>";
                    html += "<td> <div class=\"text-muted\">" + GetAlarmExpressionText(item) + "</div></td>";
                    html += "<td>";
                    // data-id carries the ApID, so the client-side action-modal-edit handler knows
                    // which access point to open.
                    html += string.Format(" <a href=\"javascript:;\" data-id=\"{0}\" class=\"action-modal-edit btn btn-success btn-xs \"><i class=\"fa fa-edit\"></i> 编辑</a> ", item.ApID);
                    html += "</td>";
                    html += "</tr>";
                }
            }
            else
            {
                // When the DAO returns null or no rows, a single centred placeholder row is sent
                // instead, and count still reports totalCount.
                html += "<tr><td colspan=\"8\" style=\"padding-left:5px; text-align: center;\">暂无信息</td></tr>";

            }
            return new JsonPageResult(true, new { html = html, count = totalCount });
        }

        public override JsonPageResult ProcessRequestInternal(PageContext<SysUser> context)
        {
            string action = context.GetString("action");
            switch (action)
            {
                case "getAp":
                    return GetAp(context);
                case "save":
                    return Save(context);
                case "loadToGwApPageList":
                    return LoadToGwApPageList(context);
            }
            // Any action not matched above, including a missing one, ends in an exception that
            // names it.
            throw new Exception("Invalid Action=" + action);
        }

        private JsonPageResult Save(PageContext<SysUser> context)
        {
            var apid = context.GetInt("apid");
            var accessCode = context.GetString("accessCode");
            var newApName = context.GetString("apName");
            var port = context.GetInt("apPort");
            var cmSegments = context.GetString("cmSegments");
            var cuSegments = context.GetString("cuSegments");
            var ctSegments = context.GetString("ctSegments");
            var apInThreshold = context.GetInt("apInThreshold");
            var apPendingThreshold = context.GetInt("apPendingThreshold");

            // Zero is rejected, so this action only updates an access point that has an id and
            // never creates one.
            if (apid == 0)
            {
                throw new ArgumentException("APID参数异常！");
            }
            // Name and port are each checked for duplicates with this apid passed along. Either
            // clash stops the save before anything is written.
            if (_Dao.IsNameExists(newApName, apid))
            {
                throw new Exception("接入点名称重复，请重新输入！");
            }
            if (_Dao.IsPortExists(port, apid))
            {
                throw new Exception("接入点监听端口重复，请重新输入！");
            }
            GwAp info = new GwAp();
            info.ApID = apid;
            info.ApName = newApName;
            info.ApPort = port;
            info.AccessCode = accessCode;
            info.CMSegments = cmSegments;
            // The cuSegments value is stored in UNSegments.
            info.UNSegments = cuSegments;
            info.CTSegments = ctSegments;
            // Both thresholds are kept as one JSON object under the same keys that
            // GetAlarmExpressionText reads back.
            info.AlarmData = JsonConvert.SerializeObject(new
            {
                apInThreshold = apInThreshold,
                apPendingThreshold = apPendingThreshold
            });
            // The main record is updated first, then the segments from the same object.
            _Dao.Update(info);
            _Dao.UpdateSegments(info);
            return new JsonPageResult(true, "接入点" + apid + "信息更新成功！");
        }
    }
