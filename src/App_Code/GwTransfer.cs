/*
 * Serves requests for a list of mobile numbers, each paired with an operator value, and picks the
 * operation from the "action" parameter. Listing returns pre-rendered table rows plus a total
 * count for paging. Saving and deleting first check right "108" and go through the shared _dao
 * instance. Saving refuses an empty number or one that is already stored before adding it. Any
 * other action value throws, so callers must send one of the three names.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Dao;
using Common;
using Newtonsoft.Json;

/// <summary>
/// 终端转移Handler
/// </summary>
public class GwTransfer : PageHandler<Model.SysUser>
{
    /// <summary>
    /// Used by Save and DeleteMobile; the listing opens and disposes its own GwTransferDao instead.
    /// </summary>
    private GwTransferDao _dao = new GwTransferDao();  

    public override JsonPageResult ProcessRequestInternal(PageContext<Model.SysUser> context)
    {
        string action = context.GetString("action");

        switch (action)
        {
            case "loadGwTransfer":
                {
                    return LoadGwTransfer(context);
                }
            case "save":
                {
                    return Save(context);
                }
            case "deleteMobile":
                {
                    return DeleteMobile(context);
                }
            default:
                // A missing or misspelled action ends here as an exception rather than an empty
                // result.
                throw new Exception("Invalid Action=" + action);
        }
    }

    private JsonPageResult LoadGwTransfer(PageContext<Model.SysUser> context)
    {
        string mobile = context.GetString("mobile");
        int totalRecord = 0;
        // Paging falls back to page 1 with 20 rows when the request omits these values.
        int pageIndex = context.GetInt("pageIndex", 1);
        int pageSize = context.GetInt("pageSize", 20);
        string html = "";

        using (GwTransferDao dao = new GwTransferDao())
        {
            // The DAO fills totalRecord with the count across all pages, not just this one, so the
            // client can size its pager.
            List<Model.GwTransfer> infoList = dao.LoadInfoList(mobile, out totalRecord, pageIndex, pageSize);

            if (infoList != null && infoList.Count > 0)
            {
                foreach (Model.GwTransfer item in infoList)
                {
                    html +=
                         "<tr >" +
                             "<td>" + HttpUtility.HtmlEncode(item.Mobile) + "</td>" +
                             "<td>" + HttpUtility.HtmlEncode(item.Operator) + "</td>"
                             ;
                    html += "<td>";
                    // The delete link carries the record Id in data-id, which the client sends
                    // back as mobileId to DeleteMobile.
                    html += string.Format("<a class=\"action-delete btnbtn btn btn-default btn-xs\" href=\"javascript:;\" data-id=\"{0}\">", item.Id);
                    html += "<i class='fa fa-trash'></i>&nbsp;删除 </a>";
                    html += "</td>";
                    html += "</tr>";
                }
            }
            else
            {
                // colspan 3 spans the three cells of a data row: mobile, operator and action.
                html += "<tr><td colspan=\"3\" style=\"text-align: center;\">暂无信息</td></tr>";
            }
        }
        return new JsonPageResult(true, new { jsonString = html, totalRec = totalRecord });
    }

    private JsonPageResult Save(PageContext<Model.SysUser> context)
    {
        context.CheckRight("108");
        string mobile = context.GetString("telphone");
        string selectId = context.GetString("selectId");
        if (string.IsNullOrEmpty(mobile))
        {
            throw new ArgumentException("手机号码称不能为空！");
        }

        if (_dao.IsMobileExists(mobile))
        {
            throw new ArgumentException("手机号码已存在！");
        }

        // The selectId request value is stored as the Operator of the new record.
        _dao.Add(new Model.GwTransfer { Mobile = mobile, Operator = selectId });

        return new JsonPageResult(true, "创建成功！");
    }

    private JsonPageResult DeleteMobile(PageContext<Model.SysUser> context)
    {
        context.CheckRight("108");
        int mobileId = context.GetInt("mobileId");

        _dao.Delete(mobileId);

        return new JsonPageResult(true, "删除号码成功！");
    }
}
