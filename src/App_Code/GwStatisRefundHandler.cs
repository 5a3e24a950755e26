/*
 * Supports monthly refund statistics. loadStatisReturn reads the status counts for each period and
 * account, works out how much is due and how much was already refunded, and renders table rows
 * with a checkbox and an editable refund amount. statisReturn takes the checked rows back as
 * parallel comma-separated lists. It reloads the due amount, the refunded amount and the price
 * from the database, and checks every row before it runs any update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Web;
using System.Web.SessionState;

using Dao;
using Model;
using Common;

public class GwStatisRefundHandler : PageHandler<SysUser> 
{
    private GwStatisRefundDao _Dao = new GwStatisRefundDao();

    public override JsonPageResult ProcessRequestInternal(PageContext<SysUser> context)
    {
        string action = context.GetString("action"); 

        switch (action)
        {               
            case "loadStatisReturn": return loadStatisReturn(context);
            case "statisReturn": return statisReturn(context);
        };
        throw new Exception("Invalid Action=" + action);
    }

    /// <summary>
    /// Builds the statistics table as HTML. Only rows with a positive due amount are shown, and a
    /// 合计 (total) row gets sums gathered from the rows before it.
    /// </summary>
    private JsonPageResult loadStatisReturn(PageContext<SysUser> context)
    {
        var beginTime = context.GetDateTime("begintime");
        var endTime = context.GetDateTime("endtime");
        var spid = context.GetString("spid");
        var statistype = context.GetString("statistype");
        // StatisOption is used as a bit flag. When the Account bit is set, an extra account column
        // appears in the header, the data rows and the width of the total label.
        var statisOption = (StatisOption)context.GetInt("statisoption");
        // When this is 1, the suggested refund can also leave out the APStatus2 ("unknown") count,
        // as shown below.
        var statusUnknown = context.GetInt("statusunknown");

        var result = _Dao.Query(beginTime, endTime, spid,statistype, statisOption);

        StringBuilder html = new StringBuilder();

        html.Append("<tr class=\"header\">");
        html.Append("<th style=\"width: 40px\"><input type='checkbox' name='checkAll' id='checkAll' /></th>");
        html.Append("<th >时间</th>");
        if ((statisOption & StatisOption.Account) == StatisOption.Account)
        { html.Append("<th >账户</th>"); }
        html.Append("<th >AP接收总量(条)</th>");
        html.Append("<th >AP需返还量(条)</th>");
        html.Append("<th >AP已返还量(条)</th>");
        html.Append("<th >AP发送失败(条)</th>");
        html.Append("<th >AP未转发(条)</th>");
        html.Append("<th >AP未知(条)</th>");
        html.Append("<th >AP本次返还量(条)</th>");
        html.Append("<th >单价(元/条)</th>");
        html.Append("</tr>");

        // V_CONT records whether any row was written. The four sums collect values from the
        // non-total rows only, and the 合计 row prints them, so it covers just the rows handled
        // before it.
        int V_CONT = 0;
        int v_fund = 0;
        int v_H3 = 0;
        int v_H2 = 0;
        int v_H0 = 0;

        foreach (var r in result)
        {
            // Example with statuses 0 to 5 equal to 1, 10, 2, 3, 50, 4: total = 70, due (statuses
            // 0, 2, 3 and 5) = 10, failed (3 and 5) = 7, unknown (2) = 2, not forwarded (0) = 1.
            var v_aptotal = r.APStatus0 + r.APStatus1 + r.APStatus2 + r.APStatus3+r.APStatus4 +r.APStatus5;
            
            var v_refund = r.APStatus3 + r.APStatus2 + r.APStatus5+ r.APStatus0;

            var v_refund_X5 = r.APStatus3 + r.APStatus5;

            var v_refund_M2 = r.APStatus2;

            var v_refund_R3 = r.APStatus0;
             
            if (v_refund > 0)
            {
                V_CONT = 1;
                int v_refundold = 0;
                int v_price = 0;
                // A title such as yyyy年M月 becomes "yyyy-M" and is parsed as the first day of that
                // month. The end of the range is the first day of the next month.
                if (r.Title!="合计")
                {
                    DateTime v_starttime = Convert.ToDateTime(r.Title.Replace("年", "-").Replace("月", ""));
                    DateTime v_endtime = Convert.ToDateTime(r.Title.Replace("年", "-").Replace("月", "")).AddMonths(+1);
                    DataTable dtRefund = this._Dao.GetMonthStatisData(r.SpID, v_starttime, v_endtime);
                    v_H2 += v_refund_M2;
                    v_H0 += v_refund_R3;
                    v_H3 += v_refund_X5;
                    // With no refund record for the month, the amount already refunded stays 0.
                    if (dtRefund.Rows.Count > 0)
                    {
                        v_refundold = System.Convert.ToInt32(dtRefund.Rows[0]["AP_REFUND"].ToString());
                        v_fund += v_refundold;
                    }
                }
                
                // The suggested refund is the amount due minus what was already refunded. If
                // statusUnknown is 1, that result is not zero and some of the due amount lies
                // outside the failed count, the unknown count is subtracted as well: due 10,
                // refunded 4, unknown 2 gives 6 and then 4.
                int v_retired = v_refund - v_refundold;
                if ( v_retired != 0&& statusUnknown == 1 && v_refund - v_refund_X5>0)
                {
                    v_retired = v_refund - v_refundold - v_refund_M2;
                }
                // The price is stored in thousandths of a yuan, so 1500 is shown as 1.5. The
                // lookup also runs for the 合计 row, using that row's SpID.
                DataTable dtPrice = this._Dao.GetClientPrice(r.SpID);
                if (dtPrice.Rows.Count>0)
                {
                    v_price = System.Convert.ToInt32(dtPrice.Rows[0]["PRICE"].ToString());

                }
              
                html.AppendFormat("<tr>");
                if (r.Title=="合计")
                {
                    
                    if ((statisOption & StatisOption.Account) == StatisOption.Account)
                    {
                        // The total label spans the checkbox and time columns, plus the account
                        // column when it is shown.
                        html.AppendFormat("<td colspan=3>{0}</td>", r.Title);
                    }
                    else
                    {
                        html.AppendFormat("<td colspan=2>{0}</td>", r.Title);
                    }
                    
                    
                }
                else
                {
                    // The checkbox keeps the row's title, SpID, amount due (in data-aptotal),
                    // amount already refunded and price in yuan. statisReturn receives title and
                    // SpID back.
                    html.AppendFormat("<td><input type=\"checkbox\" name=\"checkbox\" " +
                                   "data-title=\"" + r.Title + "\" " +
                                   "data-spid=\"" + r.SpID + "\" " +
                                   " data-aptotal=\"" + v_refund + "\" " +
                                   "data-refund=\"" + v_refundold + "\" " +
                                   "data-price=\"" + v_price / 1000.0 + "\" " +
                                   " /></td>");
                    html.AppendFormat("<td>{0}</td>", r.Title);
                    if ((statisOption & StatisOption.Account) == StatisOption.Account)
                    {

                        string v_sp;
                        v_sp = r.ClientID + "-" + r.SpID;
                        html.AppendFormat("<td>{0}</td>", v_sp);
                    }
                }
                html.AppendFormat("<td>{0}</td>", v_aptotal);
                html.AppendFormat("<td>{0}</td>", v_refund);
                if (r.Title == "合计")
                {
                    // The order here (refunded, failed, not forwarded, unknown) matches the cells
                    // of the data rows and the header, and the last two cells stay empty.
                    html.AppendFormat("<td>{0}</td>", v_fund);
                    html.AppendFormat("<td>{0}</td>", v_H3);
                    html.AppendFormat("<td>{0}</td>", v_H0);
                    html.AppendFormat("<td>{0}</td>", v_H2);
                    html.AppendFormat("<td></td>");
                    html.AppendFormat("<td></td>");
                }
                else
                {

                    html.AppendFormat("<td>{0}</td>", v_refundold);
                    html.AppendFormat("<td>{0}</td>", r.APStatus3 + r.APStatus5);
                    html.AppendFormat("<td>{0}</td>", v_refund_R3);
                    html.AppendFormat("<td>{0}</td>", r.APStatus2);

                    // The input is prefilled with the suggested refund, and on each key press it
                    // calls myRefund with the due amount, the refunded amount and the price in
                    // yuan.
                    html.AppendFormat("<td><input type=\"text\" name=\"txtfund\" onkeyup=\"myRefund(this," + v_refund + "," + v_refundold + "," + v_price / 1000.0 + ")\"  value=\"" + v_retired + "\" /></td>");

                    html.AppendFormat("<td>{0}</td>", v_price / 1000.0);
                }

                html.AppendFormat("</tr>");

            }

        };
        // The fallback row appears only when no row had a positive due amount.
        if (V_CONT == 0)
        {
            html.AppendFormat("<tr>");
            html.AppendFormat("<td colspan='8' style=\"padding-left:5px; text-align: center;\">{0}</td>", "暂无数据");
            html.AppendFormat("</tr>");
        }

        return new JsonPageResult(true, html.ToString());
    }

    private JsonPageResult statisReturn(PageContext<SysUser> context)
    {

        // title, spid and txtfund are split into parallel arrays read at the same index. If spid
        // or txtfund has fewer entries than title, the loop throws an IndexOutOfRangeException.
        var v_title = context.GetString("title").Split(',');

        var v_spid = context.GetString("spid").Split(',');

        var v_txtfund = context.GetString("txtfund").Split(',');

        string createUser = context.OperatorID;

        //先核对全部所选行，再逐行记录返还；需返还量、已返还量和单价以库中数据为准
        var updates = new List<Action>();

        for (int i = 0; i < v_title.Length; i++)
        {
            // The update range ends on the last day of the month (the next month's start minus one
            // day). The queries below use the next month's start as their end.
            DateTime v_starttime = Convert.ToDateTime(v_title[i].Replace("年", "-").Replace("月", ""));
            DateTime v_endtime = (Convert.ToDateTime(v_title[i].Replace("年", "-").Replace("月", "")).AddMonths(+1)).AddDays(-1);

            string spID = v_spid[i];

            // Queries only this account for the month and uses the last row returned. An empty
            // result makes Last() throw.
            var r = _Dao.Query(v_starttime, v_starttime.AddMonths(1), spID, "", StatisOption.Account).Last();
            // The amount due is recomputed from the database with the same four statuses as the
            // listing, without the statusUnknown adjustment.
            int v_total = r.APStatus3 + r.APStatus2 + r.APStatus5 + r.APStatus0;

            // Unlike the listing, a month with no refund record throws here, because Rows[0] does
            // not exist.
            int v_refundold = Convert.ToInt32(_Dao.GetMonthStatisData(spID, v_starttime, v_starttime.AddMonths(1)).Rows[0]["AP_REFUND"]);

            // A non-numeric amount makes Convert.ToInt32 throw a FormatException, and nothing has
            // been written yet at that point.
            int v_retired = Convert.ToInt32(v_txtfund[i]);
            DataTable dtPrice = _Dao.GetClientPrice(spID);
            int v_countfee = dtPrice.Rows.Count > 0 ? Convert.ToInt32(dtPrice.Rows[0]["PRICE"]) : 0;

            if (v_countfee <= 0)
            {
                throw new Exception("请核对" + spID + "帐户及单价");
            }
            // The amount cannot be more than what is still due: with 10 due and 4 refunded, 6 is
            // accepted and 7 throws. Zero or negative amounts pass this check and are skipped at
            // the next step.
            if (v_retired > v_total - v_refundold)
            {
                throw new Exception("本次返还数量大于总返还量");
            }
            if (v_retired > 0)
            {

              // The locals are declared inside the loop body, so each lambda keeps its own row's
              // values and not the last row's.
              updates.Add(() => this._Dao.RetiredUpdate(spID, v_starttime, v_endtime, v_refundold, v_retired,v_countfee, createUser));

            }


        }
        // The updates run only after every row has passed its checks. If one of them throws, the
        // updates before it have already run.
        updates.ForEach(u => u());
        return new JsonPageResult(true, "操作成功");
    }
}
