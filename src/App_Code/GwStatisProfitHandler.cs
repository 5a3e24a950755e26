/*
 * Builds a profit statistics table for a time range. The loadStatisProfit action reads the filters
 * and a StatisOption flag set, loads every GwOp record for name lookup, queries GwStatisProfitDao,
 * and returns the header row and data rows as one HTML string. The ByOp and BySp flags each add
 * one column to both the header and every data row, which keeps them aligned. Fee fields are
 * summed per row and divided by 1000.0 for the yuan columns.
 */
using System;
using Dao;
using Model;
using System.Collections.Generic;
using System.Text;

public class GwStatisProfitHandler : PageHandler<SysUser>
{
    public override JsonPageResult ProcessRequestInternal(PageContext<SysUser> context)
    {
        string action = context.GetString("action");
        switch (action)
        {

            case "loadStatisProfit":
                return loadStatisProfit(context);
            default:
                throw new Exception("Invalid Action=" + action);
        }
    }

    private JsonPageResult loadStatisProfit(PageContext<SysUser> context)
    {

        DateTime beginTime = context.GetDateTime("begintime");
        DateTime endTime = context.GetDateTime("endtime");
        string spId = context.GetString("spid");
        string opId = context.GetString("opid");
        string statisType = context.GetString("statistype");
        // The integer is cast straight to the flags enum; the whole value goes to Query, but only
        // the ByOp and BySp bits affect the columns here.
        StatisOption opt = (StatisOption)context.GetInt("statisoption");


        List<GwOp> oplist;
        // Operators are loaded once per request and the DAO is disposed before the main query;
        // GetOpName searches this list for each row.
        using (GwOpDao opDao = new GwOpDao())
        {
            oplist = opDao.LoadInfoList();
        }

        List<GwStatisProfitItem> list = _Dao.Query(beginTime, endTime, spId, opId, statisType, opt);

        StringBuilder html = new StringBuilder();

        html.Append("<tr class=\"header\">");
        html.Append("<th >时间</th>");
        if ((opt & StatisOption.ByOp) == StatisOption.ByOp)
        {
            html.Append("<th >通道</th>");
        }
        if ((opt & StatisOption.BySp) == StatisOption.BySp)
        {
            html.Append("<th >账户</th>");
        }
        html.Append("<th style='text-align: right;'>AP接收总费用(元)</th>");
        html.Append("<th style='text-align: right;'>AP成功费用(元)</th>");
        html.Append("<th style='text-align: right;'>OP提交总费用(元)</th>");
        html.Append("<th style='text-align: right;'>OP成功费用(元)</th>");
        html.Append("<th style='text-align: right;'>毛利润(元)</th>");
        html.Append("<th style='text-align: right;'>净利润(元)</th>");
        html.Append("</tr>");
        foreach (GwStatisProfitItem item in list)
        {
            html.AppendFormat("<tr>");
            html.AppendFormat("<td>{0}</td>", item.Title);
            if ((opt & StatisOption.ByOp) == StatisOption.ByOp)
            {
                html.AppendFormat("<td>{0}</td>", GetOpName(oplist, item.OPID));
            }
            if ((opt & StatisOption.BySp) == StatisOption.BySp)
            {
                html.AppendFormat("<td>{0}</td>", item.SpID);
            }
            // Six fee buckets are summed on each side. Successful AP fees are the total minus
            // buckets 0, 2, 3 and 5, which leaves buckets 1 and 4. For example, AP buckets 100,
            // 2000, 50, 0, 3000 and 10 give a total of 5160 and a success amount of 5000, shown as
            // 5.16 and 5.
            int apTotalFee = item.APFee0 + item.APFee1 + item.APFee2 + item.APFee3 + item.APFee4 + item.APFee5;
            int opTotalFee = item.OPFee0 + item.OPFee1 + item.OPFee2 + item.OPFee3 + item.OPFee4 + item.OPFee5;
            int apSuccFee = apTotalFee - (item.APFee0 + item.APFee2 + item.APFee3 + item.APFee5);

            html.AppendFormat("<td style='text-align: right;'>{0}</td>", (apTotalFee / 1000.0));
            html.AppendFormat("<td style='text-align: right;'>{0}</td>", apSuccFee / 1000.0);
            html.AppendFormat("<td style='text-align: right;'>{0}</td>", (opTotalFee / 1000.0));
            // OP success uses bucket 4 alone. Gross profit is AP total minus OP total, and net
            // profit is AP success minus OP bucket 4.
            html.AppendFormat("<td style='text-align: right;'>{0}</td>", (item.OPFee4 / 1000.0));
            html.AppendFormat("<td style='text-align: right;'>{0}</td>", (apTotalFee - opTotalFee) / 1000.0);
            html.AppendFormat("<td style='text-align: right;'>{0}</td>", (apSuccFee - item.OPFee4) / 1000.0);

            html.AppendFormat("</tr>");
        }

        return new JsonPageResult(true, html.ToString());

    }


    /// <summary>
    /// Searches the list linearly by OpID and returns "OpID-OpName" with the name HTML-encoded. It
    /// returns an empty string when the list is null or has no match.
    /// </summary>
    private string GetOpName(List<GwOp> oplist, int opID)
    {
        if (oplist == null)
            return string.Empty;
        GwOp item = oplist.Find(delegate(GwOp op) { return op.OpID == opID; });
        if (item != null)
            return string.Format("{0}-{1}", item.OpID, System.Web.HttpUtility.HtmlEncode(item.OpName));
        return string.Empty;
    }


    /// <summary>
    /// One DAO per handler object, used only for the Query call.
    /// </summary>
    private GwStatisProfitDao _Dao = new GwStatisProfitDao();

}
