/*
 * Handles status-report requests. ProcessRequestInternal dispatches on action to list individual
 * reports, list queued resends, show grouped success and failure counts, queue a push, or start a
 * resend. Most list actions follow one pattern: read filters, default the date to today and the
 * time window to the last hour through 23:59:59, query a DAO, and return table rows as one HTML
 * string. In the grouped view, each row carries a push button whose data attributes hold that
 * row's filter values. Each action creates its own DAO instance.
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
    /// GwRm
    /// </summary>
    public class GwRm : PageHandler<SysUser>
    {
        /// <summary>
        /// Converts any value to text before encoding, so a null value becomes an empty string.
        /// </summary>
        private static string Html(object value)
        {
            return HttpUtility.HtmlEncode(Convert.ToString(value));
        }

        public override JsonPageResult ProcessRequestInternal(PageContext<SysUser> context)
        {
            string action = context.GetString("action");

            switch (action)
            {
                case "gwRmPushList":
                    return GwRmPushList(context);
                case "loadGwRmSendPageList":
                    return LoadGwRmSendPageList(context);
                case "loadGwRmPageList":
                    return LoadGwRmPageList(context);
                case "loadGwRmPushPageList":
                    return LoadGwRmPushPageList(context);
                case "loadPush":
                    return LoadPush(context);
            }
            // Unknown or missing actions raise an exception that names the action.
            throw new Exception("Invalid Action=" + action);
        }


        /// <summary>
        /// Public, unlike the other actions. Asks the DAO to add a resend list for the given
        /// filters and reports how many were resent. Success is judged only by the DAO's return
        /// value being above zero.
        /// </summary>
        public JsonPageResult GwRmPushList(PageContext<SysUser> context)
        {
            string apid = context.GetString("SelectedApID");
            string opid = context.GetString("SelectedOpID");
            string spid = context.GetString("SelectedSpID");
            string mobile = context.GetString("SelectedDestnationID");
            string clientId = context.GetString("clientID");
            string queryDate = context.GetString("SelectedDate");
            string starttime = context.GetString("beginTime");
            string endtime = context.GetString("endTime");
            // These defaults match those in LoadGwRmPageList, so with the same empty inputs both
            // act on the same date and window.
            if (string.IsNullOrEmpty(queryDate))
            {
                queryDate = DateTime.Today.ToString("yyyy-MM-dd");
            }
            if (string.IsNullOrEmpty(starttime))
            {
                // The start defaults to one hour ago unless that falls on the previous day. At
                // 14:20:05 it is 13:20:05; at 00:30:00 it is 00:00:00.
                starttime = DateTime.Now.AddHours(-1).Day == DateTime.Now.Day
                    ? DateTime.Now.AddHours(-1).ToString("HH:mm:ss")
                    : "00:00:00";
            }
            if (string.IsNullOrEmpty(endtime))
            {
                // Midnight minus one second gives 23:59:59, so by default the window runs to the
                // end of the day.
                endtime = DateTime.Now.Date.AddSeconds(-1).ToString("HH:mm:ss");
            }
            int totalCount = 0;
            var dao = new GwRmDao();
            // The filters are passed in the order apid, opid, spid, clientId, mobile. This differs
            // from LoadInfoList, so keep each call's own order.
            var state = dao.AddGwRmResendList(queryDate, starttime, endtime, apid, opid, spid, clientId, mobile,
                out totalCount);
            var message = "重推报告失败";
            if (state > 0)
            {
                message = "重推" + totalCount + "个报告成功！";
            }
            // The success flag follows state, so a zero or negative state returns the failure
            // message.
            return new JsonPageResult(state > 0, message);
        }

        private JsonPageResult LoadGwRmSendPageList(PageContext<SysUser> context)
        {
            string queryDate = context.GetString("SelectedDate");
            // Only the date filters this list. Paging defaults to 20 rows per page and page 1.
            if (string.IsNullOrEmpty(queryDate))
            {
                queryDate = DateTime.Today.ToString("yyyy-MM-dd");
            }
            int totalCount = 0;
            int pageSize = context.GetInt("pageSize", 20);
            int pageIndex = context.GetInt("pageIndex", 1);
            GwRmResendDao dao = new GwRmResendDao();
            var list = dao.LoadGwRmResendList(queryDate, out totalCount, pageSize, pageIndex);
            string html = "";
            if (list != null && list.Count > 0)
            {
                int index = 0;
                foreach (var item in list)
                {
                    index += 1;
                    // index starts at 1, so row classes alternate row-1, row-0, row-1 for
                    // striping.
                    html += "<tr class=\"row-" + index % 2 + "\" >";
                    html += "<td>" + Html(item.APMID) + "</td>";
                    html += "<td>" + Html(item.OPMID) + "</td>";
                    html += "<td>" + Html(item.ClientID) + "</td>";
                    html += "<td>" + Html(item.SPID) + "</td>";
                    html += "<td>" + Html(item.ApID) + "</td>";
                    html += "<td>" + Html(item.OpID) + "</td>";
                    html += "<td>" + Html(item.AccessCode) + "</td>";
                    html += "<td>" + Html(item.Mobile) + "</td>";
                    html += "<td>" + Html(item.Stat) + "</td>";
                    html += "<td>" + item.SubmitTime + "</td>";
                    html += "<td>" + item.DoneTime + "</td>";
                    // DateTime.MinValue marks a report time that was never set, and it is shown as
                    // an empty cell.
                    if (item.ReportTime == DateTime.MinValue)
                    {
                        html += "<td></td>";
                    }
                    else
                    {
                        html += "<td>" + item.ReportTime + "</td>";
                    }

                    // Every queued resend shows the same fixed in-progress text in the last
                    // column.
                    html += "<td>正在处理...</td>";
                    html += "</tr>";
                }
            }
            else
            {
                // colspan 13 matches the thirteen columns written for each row.
                html += "<tr><td colspan=\"13\" style=\"padding-left:5px; text-align: center;\">暂无信息</td></tr>";
            }
            return new JsonPageResult(true, new { html = html, count = totalCount });
        }

        /// <summary>
        /// Lists individual status reports for the filters, paged. The row layout is the same as
        /// the resend list, except that the last column shows ExtMsg.
        /// </summary>
        private JsonPageResult LoadGwRmPageList(PageContext<SysUser> context)
        {
            string apid = context.GetString("SelectedApID");
            string opid = context.GetString("SelectedOpID");
            string spid = context.GetString("SelectedSpID");
            string mobile = context.GetString("SelectedDestnationID");
            string clientId = context.GetString("clientID");
            string queryDate = context.GetString("SelectedDate");
            string starttime = context.GetString("beginTime");
            string endtime = context.GetString("endTime");
            if (string.IsNullOrEmpty(queryDate))
            {
                queryDate = DateTime.Today.ToString("yyyy-MM-dd");
            }
            if (string.IsNullOrEmpty(starttime))
            {
                starttime = DateTime.Now.AddHours(-1).Day == DateTime.Now.Day
                    ? DateTime.Now.AddHours(-1).ToString("HH:mm:ss")
                    : "00:00:00";
            }
            if (string.IsNullOrEmpty(endtime))
            {
                endtime = DateTime.Now.Date.AddSeconds(-1).ToString("HH:mm:ss");
            }
            int totalCount = 0;
            int pageSize = context.GetInt("pageSize", 20);
            int pageIndex = context.GetInt("pageIndex", 1);
            var dao = new GwRmDao();
            // Argument order here is apid, clientId, opid, spid, mobile, then date and times.
            var list = dao.LoadInfoList(apid, clientId, opid, spid, mobile, queryDate, starttime, endtime, out totalCount,
                pageSize, pageIndex);
            string html = "";
            if (list != null && list.Count > 0)
            {
                int index = 0;
                foreach (var item in list)
                {
                    index += 1;
                    html += "<tr class=\"row-" + index % 2 + "\" >";
                    html += "<td>" + Html(item.APMID) + "</td>";
                    html += "<td>" + Html(item.OPMID) + "</td>";
                    html += "<td>" + Html(item.ClientID) + "</td>";
                    html += "<td>" + Html(item.SPID) + "</td>";
                    html += "<td>" + Html(item.ApID) + "</td>";
                    html += "<td>" + Html(item.OpID) + "</td>";
                    html += "<td>" + Html(item.AccessCode) + "</td>";
                    html += "<td>" + Html(item.Mobile) + "</td>";
                    html += "<td>" + Html(item.Stat) + "</td>";
                    html += "<td>" + item.SubmitTime + "</td>";
                    html += "<td>" + item.DoneTime + "</td>";
                    if (item.ReportTime == DateTime.MinValue)
                    {
                        html += "<td></td>";
                    }
                    else
                    {
                        html += "<td>" + item.ReportTime + "</td>";
                    }

                    html += "<td>" + Html(item.ExtMsg) + "</td>";
                    html += "</tr>";
                }
            }
            else
            {
                html += "<tr><td colspan=\"13\" style=\"padding-left:5px; text-align: center;\">暂无信息</td></tr>";
            }
            return new JsonPageResult(true, new { html = html, count = totalCount });
        }

        /// <summary>
        /// Returns grouped success and failure counts, with the header row built into the same
        /// string. No count is returned, so this view is not paged.
        /// </summary>
        private JsonPageResult LoadGwRmPushPageList(PageContext<SysUser> context)
        {
            string apid = context.GetString("SelectedApID");
            string opid = context.GetString("SelectedOpID");
            string spid = context.GetString("SelectedSpID");
            string mobile = context.GetString("SelectedDestnationID");
            // The date is read from queryDate, not from SelectedDate as in the other lists.
            string queryDate = context.GetString("queryDate");
            string starttime = context.GetString("beginTime");
            string endtime = context.GetString("endTime");
            if (string.IsNullOrEmpty(queryDate))
            {
                queryDate = DateTime.Today.ToString("yyyy-MM-dd");
            }
            if (string.IsNullOrEmpty(starttime))
            {
                starttime = DateTime.Now.AddHours(-1).Day == DateTime.Now.Day
                    ? DateTime.Now.AddHours(-1).ToString("HH:mm:ss")
                    : "00:00:00";
            }
            if (string.IsNullOrEmpty(endtime))
            {
                endtime = DateTime.Now.Date.AddSeconds(-1).ToString("HH:mm:ss");
            }
            // statisoption is a set of StatisOption bit flags that chooses which of the AP, OP and
            // SP ids become grouping columns. The header and every row test the same flags, so the
            // columns stay aligned.
            var statisoption = context.GetInt("statisoption");
            var dao = new GwRmDao();
            var dt = dao.LoadInfoList(apid, opid, spid, mobile, queryDate, starttime, endtime,
                (StatisOption)statisoption);
            StringBuilder sb = new StringBuilder();
            sb.Append("<tr class=\"header\">");
            if ((statisoption & (int) StatisOption.ApId) == (int) StatisOption.ApId)
            {
                sb.Append("<th >APID</th>");
            }
            if ((statisoption & (int) StatisOption.OpId) == (int) StatisOption.OpId)
            {
                sb.Append("<th >OPID</th>");
            }
            if ((statisoption & (int)StatisOption.SpId) == (int)StatisOption.SpId)
            {
                sb.Append("<th >SPID</th>");
            }
            sb.Append("<th>短信发送成功状态报告数量</th>");
            sb.Append("<th>短信发送失败状态报告数量</th>");
            sb.Append("<th>操作</th>");
            sb.Append("</tr>");
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    sb.AppendFormat("<tr>");
                    if ((statisoption & (int)StatisOption.ApId) == (int)StatisOption.ApId)
                    {
                        sb.AppendFormat("<td>{0}</td>", Html(dt.Rows[i]["AP_ID"]));
                        // For each grouped column, the local filter is overwritten with the row's
                        // own value, so the push button targets that group. Ungrouped ids keep the
                        // request's filter. With only ApId set, a row for AP 7 gets data-apid 7,
                        // while data-opid and data-spid keep the requested values.
                        apid = dt.Rows[i]["AP_ID"].ToString();
                    }
                    if ((statisoption & (int)StatisOption.OpId) == (int)StatisOption.OpId)
                    {
                        sb.AppendFormat("<td>{0}</td>", Html(dt.Rows[i]["OP_ID"]));
                        opid = dt.Rows[i]["OP_ID"].ToString();
                    }
                    if ((statisoption & (int)StatisOption.SpId) == (int)StatisOption.SpId)
                    {
                        sb.AppendFormat("<td>{0}</td>", Html(dt.Rows[i]["SP_ID"]));
                        spid = dt.Rows[i]["SP_ID"].ToString();
                    }
                    sb.AppendFormat("<td>{0}</td>", Html(dt.Rows[i]["DELIVRD"]));
                    sb.AppendFormat("<td>{0}</td>", Html(dt.Rows[i]["FAIL"]));
                    // Every data attribute is HTML-encoded. Mobile, date and times are the same
                    // for every row.
                    sb.AppendFormat("<td><a class='action-push btn  btn-danger btn-xs' href='javascript:;' data-apid='{0}' data-opid='{1}' data-spid='{2}' data-mobile='{3}' data-time='{4}' data-begintime='{5}' data-endtime='{6}'><i class='fa fa-gavel'></i>&nbsp;推送</a></td>", Html(apid), Html(opid), Html(spid), Html(mobile), Html(queryDate), Html(starttime), Html(endtime));
                    sb.AppendFormat("</tr>");
                }
            }
            else
            {
                // colspan 6 covers the widest header: three grouping columns plus the three fixed
                // ones.
                sb.AppendFormat("<tr><td colspan=\"6\" style=\"padding-left:5px; text-align: center;\">暂无信息</td></tr>");
            }
            return new JsonPageResult(true, new { html = sb.ToString() });
        }

        /// <summary>
        /// Packs the filters into one JSON object, hands it to the DAO, and then reports success
        /// without checking any result. No defaults are applied, so the values go in as received.
        /// </summary>
        private JsonPageResult LoadPush(PageContext<SysUser> context)
        {
            string apid = context.GetString("SelectedApID");
            string opid = context.GetString("SelectedOpID");
            string spid = context.GetString("SelectedSpID");
            string mobile = context.GetString("SelectedDestnationID");
            string queryDate = context.GetString("queryDate");
            string starttime = context.GetString("beginTime");
            string endtime = context.GetString("endTime");
            GwRmDao dao = new GwRmDao();
            // The JSON property names come from the local variable names, so renaming a local
            // changes the stored key.
            dao.Add(Newtonsoft.Json.JsonConvert.SerializeObject(new { apid,opid,spid,mobile,queryDate,starttime,endtime }));
            return new JsonPageResult(true, "状态报告推动成功！");
        }
    }
