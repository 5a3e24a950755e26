/*
 * Sums the fee columns of GW_STATIS_V3 per time bucket for profit reports. The bucket is to_char
 * of STATIS_TIME in the caller's format, the StatisOption flags decide whether OP_ID and SP_ID
 * split rows, and GwStatisV3Dao.Sums supplies the AP_FEE0–5 and OP_FEE0–5 totals.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Common;
using Model;

namespace Dao
{
    /// <summary>
    /// 利润统计：GW_STATIS_V3 的 AP、OP 各状态费用（厘）
    /// </summary>
    public class GwStatisProfitDao : DaoBase
    {
        /// <summary>
        /// 按 statisType（to_char 格式）的时段汇总费用，按通道、账号分行（opt）；空串的条件不过滤，时间为 [beginTime, endTime)
        /// </summary>
        public List<GwStatisProfitItem> Query(DateTime beginTime, DateTime endTime, string spID, string opID, string statisType, StatisOption opt)
        {
            // A dimension that is not selected is emitted as the constant 0 or '' under the same
            // alias, so GROUP BY 1, 2, 3 keeps its positions and the reader always finds OP_ID and
            // SP_ID; without ByOp, all channels merge into one row with OP_ID 0.
            string sql = "SELECT to_char(STATIS_TIME, @p4) AS TITLE, "
                + ((opt & StatisOption.ByOp) == StatisOption.ByOp ? "OP_ID" : "0") + " AS OP_ID, "
                + ((opt & StatisOption.BySp) == StatisOption.BySp ? "SP_ID" : "''") + " AS SP_ID, "
                + GwStatisV3Dao.Sums("AP_FEE") + ", " + GwStatisV3Dao.Sums("OP_FEE")
                + " FROM GW_STATIS_V3 WHERE STATIS_TIME >= @p0 AND STATIS_TIME < @p1 AND (@p2 = '' OR SP_ID = @p2) AND (@p3 = '' OR OP_ID::text = @p3)"
                + " GROUP BY 1, 2, 3 ORDER BY 1, 2, 3";
            List<GwStatisProfitItem> list = new List<GwStatisProfitItem>();
            // Arguments bind in order to @p0 through @p4, so statisType must stay last to match
            // to_char(STATIS_TIME, @p4).
            foreach (DataRow row in Query(sql, beginTime, endTime, spID ?? "", opID ?? "", statisType ?? "").Rows)
            {
                DataRowReader r = new DataRowReader(row);
                list.Add(new GwStatisProfitItem
                {
                    Title = r.GetString("TITLE"), OPID = r.GetInt("OP_ID"), SpID = r.GetString("SP_ID"),
                    APFee0 = r.GetInt("AP_FEE0"), APFee1 = r.GetInt("AP_FEE1"), APFee2 = r.GetInt("AP_FEE2"),
                    APFee3 = r.GetInt("AP_FEE3"), APFee4 = r.GetInt("AP_FEE4"), APFee5 = r.GetInt("AP_FEE5"),
                    OPFee0 = r.GetInt("OP_FEE0"), OPFee1 = r.GetInt("OP_FEE1"), OPFee2 = r.GetInt("OP_FEE2"),
                    OPFee3 = r.GetInt("OP_FEE3"), OPFee4 = r.GetInt("OP_FEE4"), OPFee5 = r.GetInt("OP_FEE5")
                });
            }
            return list;
        }
    }
}
