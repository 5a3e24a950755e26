/*
 * Builds monthly refund statistics from GW_STATIS_V3 and records refunds. Query sums the
 * per-status counts per month, optionally per account, and appends a total row. GetMonthStatisData
 * and GetClientPrice fetch the already refunded count and the unit price. RetiredUpdate inserts
 * the resulting refund record.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Common;
using Model;

namespace Dao
{
    /// <summary>
    /// 返还统计：按月、账号汇总 GW_STATIS_V3 的 AP 各状态条数，返还记录在 GW_STATIS_REFUND
    /// </summary>
    public class GwStatisRefundDao : DaoBase
    {
        /// <summary>
        /// 每月（标题 yyyy年MM月，处理程序将其解析回月份，故不按 statisType 分段）一行，选 Account 时按账号分行，末行“合计”；
        /// spID 为空不过滤，时间为 [beginTime, endTime)
        /// </summary>
        public List<GwStatisRefundItem> Query(DateTime beginTime, DateTime endTime, string spID, string statisType, StatisOption option)
        {
            bool byAccount = (option & StatisOption.Account) == StatisOption.Account;
            // Without Account, SP_ID is the filter value and CLIENT_ID is empty, so GROUP BY 1, 2,
            // 3 yields one row per month. With Account it yields one row per month and account
            // pair, and (@p2 = '' OR SP_ID = @p2) applies the optional account filter.
            string sql = "SELECT to_char(STATIS_TIME, 'YYYY\"年\"MM\"月\"') AS TITLE, " + (byAccount ? "SP_ID, CLIENT_ID" : "@p2 AS SP_ID, '' AS CLIENT_ID")
                + ", " + GwStatisV3Dao.Sums("AP_STATUS")
                + " FROM GW_STATIS_V3 WHERE STATIS_TIME >= @p0 AND STATIS_TIME < @p1 AND (@p2 = '' OR SP_ID = @p2) GROUP BY 1, 2, 3 ORDER BY 1, 2, 3";
            List<GwStatisRefundItem> list = new List<GwStatisRefundItem>();
            GwStatisRefundItem total = new GwStatisRefundItem { Title = "合计", SpID = "", ClientID = "" };
            // A null spID becomes empty, so the '' test in the query turns the account filter off.
            foreach (DataRow row in Query(sql, beginTime, endTime, spID ?? "").Rows)
            {
                DataRowReader r = new DataRowReader(row);
                GwStatisRefundItem item = new GwStatisRefundItem
                {
                    Title = r.GetString("TITLE"), SpID = r.GetString("SP_ID"), ClientID = r.GetString("CLIENT_ID"),
                    APStatus0 = r.GetInt("AP_STATUS0"), APStatus1 = r.GetInt("AP_STATUS1"), APStatus2 = r.GetInt("AP_STATUS2"),
                    APStatus3 = r.GetInt("AP_STATUS3"), APStatus4 = r.GetInt("AP_STATUS4"), APStatus5 = r.GetInt("AP_STATUS5")
                };
                list.Add(item);
                // The total row accumulates each status column as rows are read.
                total.APStatus0 += item.APStatus0; total.APStatus1 += item.APStatus1; total.APStatus2 += item.APStatus2;
                total.APStatus3 += item.APStatus3; total.APStatus4 += item.APStatus4; total.APStatus5 += item.APStatus5;
            }
            // The total is always appended, so an empty result still returns one all-zero 合计 row.
            list.Add(total);
            return list;
        }

        /// <summary>
        /// 账号在 [startTime, endTime) 内开始的月份已返还的条数（AP_REFUND）
        /// </summary>
        public DataTable GetMonthStatisData(string spID, DateTime startTime, DateTime endTime)
        {
            // COALESCE turns a sum over no matching rows into 0, so one row comes back even when
            // nothing was refunded.
            return Query("SELECT COALESCE(SUM(AP_REFUND), 0) AS AP_REFUND FROM GW_STATIS_REFUND WHERE SP_ID = @p0 AND START_TIME >= @p1 AND START_TIME < @p2", spID, startTime, endTime);
        }

        /// <summary>
        /// 账号单价（PRICE，厘/条）
        /// </summary>
        public DataTable GetClientPrice(string spID)
        {
            return Query("SELECT PRICE FROM GW_SP WHERE SP_ID = @p0", spID);
        }

        /// <summary>
        /// 记录一次返还：账号某月本次返还 retired 条，返还前已返还 refundOld 条，单价 price（厘）
        /// </summary>
        public void RetiredUpdate(string spID, DateTime startTime, DateTime endTime, int refundOld, int retired, int price, string createUser)
        {
            // Each call inserts a new row rather than updating one, so GetMonthStatisData sums
            // every refund recorded for the period.
            Execute("INSERT INTO GW_STATIS_REFUND (SP_ID, START_TIME, END_TIME, REFUND_OLD, AP_REFUND, PRICE, CREATE_USER) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                spID, startTime, endTime, refundOld, retired, price, createUser);
        }
    }
}
