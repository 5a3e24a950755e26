/*
 * Lists message records for an admin page. LoadGwSmPageList reads the filter values from the
 * request and fills in defaults for the date and the time window. It then asks GwSmDao for one
 * page plus a total count, and renders two HTML table rows per record. GetSendInfo turns the two
 * submit results and the returned state into a label style and status text, and GetInterface maps
 * the record's ApID to the name shown beside OpName. Only the loadGwSmPageList action is accepted;
 * any other action throws.
 */
using System;
using System.Web;
using System.Collections.Generic;
using System.Text;
using Dao;
using Common;
using System.Data;

public class GwSm : PageHandler<Model.SysUser>
{
    public override JsonPageResult ProcessRequestInternal(PageContext<Model.SysUser> context)
    {
        string action = context.GetString("action");
        switch (action)
        {
       
            case "loadGwSmPageList":
                return LoadGwSmPageList(context);
            default:
                throw new Exception("Invalid Action=" + action);
        }
    }
    /// <summary>
    /// One DAO instance per handler object, reused by every list request.
    /// </summary>
    private Dao.GwSmDao dao = new Dao.GwSmDao();
    private JsonPageResult LoadGwSmPageList(PageContext<Model.SysUser> context)
    {

        string apmid = context.GetString("SelectedApMID");
        string date = context.GetString("SelectedDate");
        // An empty date defaults to today, formatted as yyyy-MM-dd.
        if (string.IsNullOrEmpty(date))date=DateTime.Today .ToString("yyyy-MM-dd");
        
    string content = context.GetString("SelectedContent");
        string stat = context.GetString("SelectedOpStat");


        string opname = context.GetString("SelectedOpName");

        string destnationid = context.GetString("SelectedDestnationID");

        string spid = context.GetString("SelectedSpID");

        string clientid = context.GetString("SelectedClientID");

        string beginTime = context.GetString("BeginTime");
        // With no begin time, the window starts one hour ago, but it is clamped to "00:00:00" when
        // that hour falls on the previous day. At 14:20:05 it becomes "13:20:05"; at 00:30:00 the
        // earlier hour is yesterday, so "00:00:00" is used. Only the time of day is kept, because
        // the day comes from date.
        if (string.IsNullOrEmpty(beginTime))
        {
            if (DateTime.Now.AddHours(-1).Day != DateTime.Now.Day)
                beginTime="00:00:00";
            else
                beginTime = DateTime.Now.AddHours(-1).ToString("HH:mm:ss");
        }


        string endTime = context.GetString("EndTime");
        if (string.IsNullOrEmpty(endTime))
        {
            // Today's midnight minus one second always formats as "23:59:59", so the default end
            // covers the rest of the selected day.
            endTime = DateTime.Now.Date.AddSeconds(-1).ToString("HH:mm:ss");
        }
        
        // -1 is used when TStatus is absent; its meaning is left to the DAO.
        int Tstatus = context.GetInt("TStatus",-1);

        int count = 0;

        int pagesize = context.GetInt("pageSize", 20);
        int pageindex = context.GetInt("pageIndex", 1);


        // count is passed by ref and set by the DAO to the total number of matches; in this
        // signature pagesize comes before pageindex.
        List<Model.GwSm> infoList = dao.LoadInfoList(apmid, opname, clientid, spid, destnationid, date, beginTime, endTime, content, stat, Tstatus, ref count, pagesize, pageindex);


        StringBuilder html = new StringBuilder();
        if (infoList != null && infoList.Count > 0)
        {

            foreach (Model.GwSm item in infoList)
            {

                string css = string.Empty;
                string status = string.Empty;
                string InterfaceName = string.Empty;
                GetSendInfo(item.APResult, item.OPResult, item.Stat, out css, out status);

                GetInterface(item.ApID.ToString (), out InterfaceName);

                // Each record produces two rows. The first holds the ids, interface and OpName,
                // access code, mobile, segment fields, fees, results and submit times. The second
                // holds OPMID, the status label, the encoded content and the deliver time.
                html.AppendFormat("<tr>");
                html.AppendFormat("<td>{0}</td>", item.APMID);
                html.AppendFormat("<td>{0}-{1}</td>", item.ClientID, item.SPID);
                html.AppendFormat("<td>{0} - {1}</td>", InterfaceName, HttpUtility.HtmlEncode(item.OpName));
                // The StringHelper.TrimEnd result is shown plainly, and ExtNo follows it in a red
                // span.
                html.AppendFormat("<td><span>{0}</span><span class=\"text-danger\">{1}</span></td>", Common.StringHelper.TrimEnd(item.AccessCode, item.ExtNo), item.ExtNo);

                html.AppendFormat("<td>{0}</td>", item.Mobile);
                html.AppendFormat("<td>{0}/{1}/{2}/{3}/{4}</td>", item.PkNumber, item.PkTotal, item.Tpudhi, item.MsgFormat, item.MsgLength);
                html.AppendFormat("<td>{0}/{1}</td>", item.APFeeCount, item.OPFeeCount);
                html.AppendFormat("<td>{0}/{1}</td>", item.APResult, item.OPResult);
                // DateTime.MinValue marks a missing time and renders as an empty cell; other
                // values use a two-digit-year format.
                html.AppendFormat("<td class=\"text-right\">{0}</td>", item.SubmitTime == DateTime.MinValue ? string.Empty : item.SubmitTime.ToString("yy-MM-dd HH:mm:ss"));
                html.AppendFormat("<td  class=\"text-right\">{0}</td>", item.OpSubmitTime == DateTime.MinValue ? string.Empty : item.OpSubmitTime.ToString("yy-MM-dd HH:mm:ss"));
                html.AppendFormat("</tr>");
                html.AppendFormat("<tr>");
                html.AppendFormat("<td>{0}</td>", item.OPMID);
                html.AppendFormat("<td><span class=\"label {0}\">{1}</span></td>", css, status);
                html.AppendFormat("<td colspan=\"7\" class=\"text-right\">{0}</td>", HttpUtility.HtmlEncode(item.MsgContent));
                html.AppendFormat("<td class=\"text-right text-info\">{0}</td>", item.OpDeliverTime == DateTime.MinValue ? string.Empty : item.OpDeliverTime.ToString("yy-MM-dd HH:mm:ss"));
                html.AppendFormat("</tr>");
            }
        }
        else
        {
            // The placeholder row for an empty or null list spans 22 columns.
            html.Append("<tr><td colspan=\"22\" style=\"padding-left:5px;\">暂无信息</td></tr>");
        }
        return new JsonPageResult(true, new
        {
            Html = html.ToString (),
            Count= count
        }); ;
    }


    /// <summary>
    /// 获取短信发送接口类型
    /// </summary>
    /// <param name="apid"></param>
    /// <param name="InterfaceName"></param>
    private void GetInterface(string apid, out string InterfaceName)
    {

        // The ApID is compared as a string: two codes yield "HTTP", one yields "CMPP", and every
        // other value yields "未知".
        switch (apid)
        {
            case "230000":
                InterfaceName = "HTTP";
                break;
            case "230001":
                InterfaceName = "CMPP";
                break;
            case "230002":
                InterfaceName = "HTTP";
                break;
            default:
                InterfaceName = "未知";
                break;
        }

    }



    /// <summary>
    /// 获取短信发送状态的样式及失败原因
    /// </summary>
    /// <param name="apStatus">网关接收结果</param>
    /// <param name="opStatus">网关转发结果</param>
    /// <param name="stat">返回状态</param>
    /// <param name="css">状态样式</param>
    /// <param name="errMsg">失败信息</param>
    private void GetSendInfo(long apStatus, long opStatus, string stat, out string css, out string errMsg)
    {
        // The checks are ordered. A nonzero apStatus wins even when opStatus is also nonzero, so
        // (5, 7, "DELIVRD") gives "AP提交失败(5)". Next comes a nonzero opStatus, then an empty stat
        // with both results zero, which gives the plain "未知" label. Any other stat, including null
        // (which does not equal ""), gets the warning style, and only "DELIVRD" is shown as a
        // success.
        if (apStatus != 0)
        {
            css = "label-danger";
            errMsg = string.Format("AP提交失败({0})", apStatus);
        }
        else if (opStatus != 0)
        {
            css = "label-danger";
            errMsg = string.Format("OP提交失败({0})", opStatus);
        }
        else if (opStatus == 0 && apStatus == 0 && stat == "")
        {
            css = "label";
            errMsg = "未知";
        }
        else if (stat != "DELIVRD")
        {
            css = "label-warning";
            errMsg = string.Format("发送失败({0})", stat);
        }
        else
        {
            css = "label-primary";
            errMsg = string.Format("发送成功({0})", stat);
        }
    }


    public bool IsReusable
    {
        get
        {
            return false;
        }
    }
}
