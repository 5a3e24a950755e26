/*
 * Serves the mobile number segment page by routing the action parameter to a handler. The list
 * handler pages through GwMobileAreaDao, filtering by segment, province and card type, and renders
 * each returned row as an HTML table row. The HTML and the total record count go back together in
 * a JsonPageResult, so the client can fill both the table and its pager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Common;
using Model;
using System.Text;
using Newtonsoft.Json;
using Dao;

/// <summary>
/// 号段管理
/// </summary>
public class GwMobileAreaHandler : PageHandler<SysUser>
{
    GwMobileAreaDao mobileAreaDao = new GwMobileAreaDao();

    #region 公开方法
    public override JsonPageResult ProcessRequestInternal(PageContext<SysUser> context)
    {
        string action = context.GetString("action");
        switch (action)
        {
            case "loadMobileAreaPageList":
                return LoadMobileAreaPageList(context);
        }
        // An unknown or missing action throws instead of returning a failed JsonPageResult.
        throw new Exception("Invalid Action=" + action);
    }
    #endregion

    #region 号段维护

    /// <summary>
    /// 添加新号段
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    public JsonPageResult AddMobileArea(PageContext<SysUser> context)
    {
        string mobileSegment = context.GetString("mobileSegment");
        string city = context.GetString("city");
        string province = context.GetString("province");
        string cardType = context.GetString("cardType");



        return new JsonPageResult(true, "创建号段成功！");
    }

    #endregion

    #region 加载页面列表
    public JsonPageResult LoadMobileAreaPageList(PageContext<SysUser> context)
    {
        string segment = context.GetString("segment");
        string province = context.GetString("province");
        string cardtype = context.GetString("cardtype");

        int totalRecordCount = 0;
        // Paging defaults to 20 rows on page 1 when the request omits these values. The DAO sets
        // totalRecordCount through its out parameter.
        int pageSize = context.GetInt("pageSize", 20);
        int pageIndex = context.GetInt("pageIndex", 1);

        StringBuilder htmlBuilder = new StringBuilder();

        List<GwMobileArea> dataList = mobileAreaDao.MobileAreaPageList(segment, "", province, cardtype, out totalRecordCount, pageSize, pageIndex);

        // The branch tests the total count, not dataList, so a page past the last one with a
        // nonzero total yields empty Content.
        if (totalRecordCount != 0)
        {
            dataList.ForEach(item =>
            {
                htmlBuilder.Append("<tr>");
                htmlBuilder.AppendFormat("<td>{0}</td>", item.ID);
                htmlBuilder.AppendFormat("<td>{0}</td>", item.MobileSegment);
                htmlBuilder.AppendFormat("<td>{0}-{1}</td>", item.Province, item.City);
                htmlBuilder.AppendFormat("<td>暂无可操作</td>");
                htmlBuilder.Append("</tr>");
            });

        }
        else
        {
            // The placeholder cell spans eight columns, while each data row writes four cells.
            htmlBuilder.AppendFormat("<td colspan='8' style='text-align: center;'>暂无数据</td>");
        }


        return new JsonPageResult(true, new
        {
            Content = htmlBuilder.ToString(),
            TotalRecord = totalRecordCount
        });
    }
    #endregion
}
