/*
 * Reads the five-minute traffic rows of GW_STATIS_V3 for reports and for a latest-interval view.
 * Query builds its SELECT from StatisOption flags and the Sums helper, binds the filters
 * positionally and maps each row to a GwStatisV3Item, while the two realtime methods return raw
 * DataTables for the newest STATIS_TIME only. Sums is also used by GwStatisProfitDao, so changing
 * its column count or aliases affects both readers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Common;
using Model;

namespace Dao
{
    /// <summary>
    /// V3 流量统计（GW_STATIS_V3，网关每五分钟写入）
    /// </summary>
    public class GwStatisV3Dao : DaoBase
    {
        /// <summary>
        /// Builds six aggregate columns for indexes 0 to 5; Sums("AP_STATUS") gives
        /// "SUM(AP_STATUS0) AS AP_STATUS0" through "SUM(AP_STATUS5) AS AP_STATUS5", and these
        /// aliases are the names DataRowReader reads back.
        /// </summary>
        internal static string Sums(string prefix)
        {
            return string.Join(", ", Enumerable.Range(0, 6).Select(i => "SUM(" + prefix + i + ") AS " + prefix + i));
        }

        /// <summary>
        /// 按 statisType（to_char 格式）的时段汇总 AP、OP 各状态条数，按所选维度分行；空串的条件不过滤，时间为 [beginTime, endTime)
        /// </summary>
        public List<GwStatisV3Item> Query(DateTime beginTime, DateTime endTime, string clientID, string spID, string apID, string opID, string statisType, StatisOption option)
        {
            // Each dimension left out of option becomes the constant 0 or '' under its alias,
            // keeping GROUP BY 1 to 5 valid and merging all values of that dimension; with
            // statisType "YYYY-MM-DD" and only FilterBySpID set, there is one row per day and
            // account.
            string sql = "SELECT to_char(STATIS_TIME, @p6) AS TITLE, "
                + ((option & StatisOption.FilterByAPID) == StatisOption.FilterByAPID ? "AP_ID" : "0") + " AS AP_ID, "
                + ((option & StatisOption.FilterByOPID) == StatisOption.FilterByOPID ? "OP_ID" : "0") + " AS OP_ID, "
                + ((option & StatisOption.FilterBySpID) == StatisOption.FilterBySpID ? "SP_ID" : "''") + " AS SP_ID, "
                + ((option & StatisOption.FilterByClientID) == StatisOption.FilterByClientID ? "CLIENT_ID" : "''") + " AS CLIENT_ID, "
                + Sums("AP_STATUS") + ", " + Sums("OP_STATUS")
                + " FROM GW_STATIS_V3 WHERE STATIS_TIME >= @p0 AND STATIS_TIME < @p1 AND (@p2 = '' OR CLIENT_ID = @p2) AND (@p3 = '' OR SP_ID = @p3)"
                + " AND (@p4 = '' OR AP_ID::text = @p4) AND (@p5 = '' OR OP_ID::text = @p5) GROUP BY 1, 2, 3, 4, 5 ORDER BY 1, 2, 3, 4, 5";
            List<GwStatisV3Item> list = new List<GwStatisV3Item>();
            // Arguments fill @p0 to @p6 in order; nulls become empty strings so their filters are
            // off, and AP_ID and OP_ID are matched as text so ids arrive as strings.
            foreach (DataRow row in Query(sql, beginTime, endTime, clientID ?? "", spID ?? "", apID ?? "", opID ?? "", statisType ?? "").Rows)
            {
                DataRowReader r = new DataRowReader(row);
                list.Add(new GwStatisV3Item
                {
                    Title = r.GetString("TITLE"), APID = r.GetInt("AP_ID"), OPID = r.GetInt("OP_ID"), SpID = r.GetString("SP_ID"), ClientID = r.GetString("CLIENT_ID"),
                    APStatus0 = r.GetInt("AP_STATUS0"), APStatus1 = r.GetInt("AP_STATUS1"), APStatus2 = r.GetInt("AP_STATUS2"),
                    APStatus3 = r.GetInt("AP_STATUS3"), APStatus4 = r.GetInt("AP_STATUS4"), APStatus5 = r.GetInt("AP_STATUS5"),
                    OPStatus0 = r.GetInt("OP_STATUS0"), OPStatus1 = r.GetInt("OP_STATUS1"), OPStatus2 = r.GetInt("OP_STATUS2"),
                    OPStatus3 = r.GetInt("OP_STATUS3"), OPStatus4 = r.GetInt("OP_STATUS4"), OPStatus5 = r.GetInt("OP_STATUS5")
                });
            }
            return list;
        }

        /// <summary>
        /// 最近一个五分钟时段各接入点接收的条数
        /// </summary>
        public DataTable GetRealtimeStatis5mIn()
        {
            // The subquery takes the newest STATIS_TIME across the whole table, so only that
            // interval is counted; an empty table yields no rows.
            return Query("SELECT STATIS_TIME, AP_ID, SUM(AP_STATUS0 + AP_STATUS1 + AP_STATUS2 + AP_STATUS3 + AP_STATUS4 + AP_STATUS5) AS IN_COUNT FROM GW_STATIS_V3"
                + " WHERE STATIS_TIME = (SELECT MAX(STATIS_TIME) FROM GW_STATIS_V3) GROUP BY STATIS_TIME, AP_ID ORDER BY AP_ID");
        }

        /// <summary>
        /// 最近一个五分钟时段各通道提交的条数
        /// </summary>
        public DataTable GetRealtimeStatis5mOut()
        {
            return Query("SELECT STATIS_TIME, OP_ID, SUM(OP_STATUS0 + OP_STATUS1 + OP_STATUS2 + OP_STATUS3 + OP_STATUS4 + OP_STATUS5) AS OUT_COUNT FROM GW_STATIS_V3"
                + " WHERE STATIS_TIME = (SELECT MAX(STATIS_TIME) FROM GW_STATIS_V3) GROUP BY STATIS_TIME, OP_ID ORDER BY OP_ID");
        }
    }
}
