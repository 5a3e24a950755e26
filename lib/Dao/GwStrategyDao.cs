/*
 * Lists the content-audit strategies of GW_STRATEGY, whole or one page at a time, mapping each row
 * to a GwStrategy.
 */
using System.Collections.Generic;
using System.Data;
using Common;
using Model;

namespace Dao
{
    /// <summary>
    /// 网关的内容审核策略（GW_STRATEGY）
    /// </summary>
    public class GwStrategyDao : DaoBase
    {
        private const string Select = "SELECT STRATEGY_ID, STRATEGY_NAME FROM GW_STRATEGY WHERE (@p0 = '' OR STRATEGY_ID::text = @p0) AND (@p1 = '' OR STRATEGY_NAME LIKE '%' || @p1 || '%')";

        private static List<GwStrategy> ToList(DataTable dt)
        {
            List<GwStrategy> list = new List<GwStrategy>();
            foreach (DataRow row in dt.Rows)
            {
                DataRowReader r = new DataRowReader(row);
                list.Add(new GwStrategy { StrategyId = r.GetInt("STRATEGY_ID"), StrategyName = r.GetString("STRATEGY_NAME") });
            }
            return list;
        }

        /// <summary>
        /// 按编号、名称（模糊）过滤，空串不过滤
        /// </summary>
        public List<GwStrategy> LoadInfoList(string strategyID, string strategyName)
        {
            return ToList(Query(Select + " ORDER BY STRATEGY_ID", strategyID ?? "", strategyName ?? ""));
        }

        public List<GwStrategy> LoadInfoList(string strategyID, string strategyName, out int total, int pageSize, int pageIndex)
        {
            // QueryPage takes the ordering separately, with both filters bound as @p0 and @p1 just
            // as in the unpaged overload.
            return ToList(QueryPage(Select, "STRATEGY_ID", pageSize, pageIndex, out total, strategyID ?? "", strategyName ?? ""));
        }
    }
}
