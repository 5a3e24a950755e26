using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using Dao;
using Model;

public class GwDm : PageHandler<SysUser>
{
    GwDmDao dao = new GwDmDao();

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

        int pageSize = context.GetInt("pageSize", 20);
        int currentPageNo = context.GetInt("pageIndex", 1);

        List<Model.GwDm> list = dao.LoadInfoList(strApID, strOpID, strSpID, strDestnationID, strSelectedDate, ref totalCount, pageSize, currentPageNo);

        string builder = "";
        if (list != null && list.Count > 0)
        {
            int index = 0;
            foreach (Model.GwDm dm in list)
            {
                index++;
                builder += "<tr class=\"row-" + (index % 2) + "\" >";
                builder += "<td>" + dm.OPMID + "</td>";
                builder += "<td>" + dm.ClientID + "</td>";
                builder += "<td>" + dm.SPID + "</td>";
                builder += "<td>" + dm.ApID + "</td>";
                builder += "<td>" + dm.OpID + "</td>";
                builder += "<td>" + dm.Mobile + "</td>";
                builder += "<td>" + dm.AccessCode + "</td>";
                builder += "<td>" + dm.ExtNo + "</td>";
                builder += "<td>" + dm.RDFlag + "</td>";
                builder += "<td>" + dm.MsgFormat + "</td>";
                builder += "<td>" + dm.MsgLength + "</td>";
                builder += "<td>" + dm.DeliverTime + "</td>";
                builder += "</tr>";
                builder += "<tr>";
                builder += "<td colspan=\"12\" height=\"25\" align=\"right\" style=\"text-align:right;\">" + HttpUtility.HtmlEncode(dm.MsgContent) + "</td>";
                builder += "</tr>";
            }
        }
        else
        {
            builder += "<tr><td colspan=\"12\" style=\"padding-left:5px;\">暂无信息</td></tr>";
        }

        return new JsonPageResult(true, new { htmlContent = builder.ToString(), totalCount = totalCount });
    }

}
