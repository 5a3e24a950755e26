/*
 * Serves AJAX requests for a paged list of gateway records. The action parameter selects a
 * handler. That handler reads filter and paging values from the request and fetches one page
 * through GwDmDao. It returns the rows as an HTML table fragment, together with the total count,
 * in a JSON result. Only one action is recognized.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using Dao;
using Model;

public class GwDm : PageHandler<SysUser>
{
    GwDmDao dao = new GwDmDao();

    /// <summary>
    /// Any action other than loadGwDmPageList throws, so the caller gets an error rather than an
    /// empty result.
    /// </summary>
    public override JsonPageResult ProcessRequestInternal(PageContext<SysUser> context)
    {
        string action = context.GetString("action");
        switch (action)
        {
            case "loadGwDmPageList":
                return LoadGwDmPageList(context);
            default:
                throw new Exception("Invalid Action=" + action);
        }
    }

    private JsonPageResult LoadGwDmPageList(PageContext<SysUser> context)
    {
        string strApID = context.GetString("SelectedApID");
        string strOpID = context.GetString("SelectedOpID");
        string strSpID = context.GetString("SelectedSpID");
        string strDestnationID = context.GetString("SelectedDestnationID");
        string strSelectedDate = context.GetString("SelectedDate");
        int totalCount = 0;

        // When the request omits paging values, these default to 20 rows per page and page 1. The
        // DAO fills totalCount through ref.
        int pageSize = context.GetInt("pageSize", 20);
        int currentPageNo = context.GetInt("pageIndex", 1);

        List<Model.GwDm> list = dao.LoadInfoList(strApID, strOpID, strSpID, strDestnationID, strSelectedDate, ref totalCount, pageSize, currentPageNo);

        string html = "";
        if (list != null && list.Count > 0)
        {
            int index = 0;
            foreach (Model.GwDm dm in list)
            {
                index++;
                // index starts at 1, so the first record gets class row-1 and the second gets
                // row-0, alternating from there.
                html += "<tr class=\"row-" + (index % 2) + "\" >";
                html += "<td>" + dm.OPMID + "</td>";
                html += "<td>" + dm.ClientID + "</td>";
                html += "<td>" + dm.SPID + "</td>";
                html += "<td>" + dm.ApID + "</td>";
                html += "<td>" + dm.OpID + "</td>";
                html += "<td>" + dm.Mobile + "</td>";
                html += "<td>" + dm.AccessCode + "</td>";
                html += "<td>" + dm.ExtNo + "</td>";
                html += "<td>" + dm.RDFlag + "</td>";
                html += "<td>" + dm.MsgFormat + "</td>";
                html += "<td>" + dm.MsgLength + "</td>";
                html += "<td>" + dm.DeliverTime + "</td>";
                html += "</tr>";
                // Each record takes two table rows. The first holds the twelve data cells above.
                // The second spans all twelve columns and shows the HTML-encoded message text.
                html += "<tr>";
                html += "<td colspan=\"12\" height=\"25\" align=\"right\" style=\"text-align:right;\">" + HttpUtility.HtmlEncode(dm.MsgContent) + "</td>";
                html += "</tr>";
            }
        }
        else
        {
            html += "<tr><td colspan=\"12\" style=\"padding-left:5px;\">暂无信息</td></tr>";
        }

        return new JsonPageResult(true, new { htmlContent = html, totalCount = totalCount });
    }

}
