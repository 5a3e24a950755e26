/*
 * Read-only queries on the gateway alarm table, each ordered newest first with ALARM_ID breaking
 * ties on equal times, and each passing its result through Upper so column names come out
 * upper-case whatever case the database returns.
 */
using System.Data;

namespace Dao
{
    /// <summary>
    /// 网关告警（GW_ALARM），由网关写入
    /// </summary>
    public class GwAlarmDao : DaoBase
    {
        private const string Columns = "ALARM_ID, ALARM_TYPE, ALARM_CONTENT, ALARM_TIME, RESTORE_FLAG, RESTORE_TIME, RESTORE_CONTENT";

        /// <summary>
        /// 列名改为大写（以 JSON 输出时同表的列名）
        /// </summary>
        private static DataTable Upper(DataTable dt)
        {
            foreach (DataColumn column in dt.Columns)
                column.ColumnName = column.ColumnName.ToUpper();
            return dt;
        }

        /// <summary>
        /// 最新 top 条告警
        /// </summary>
        public DataTable GetTopAlarmLog(int top)
        {
            return Upper(Query("SELECT " + Columns + " FROM GW_ALARM ORDER BY ALARM_TIME DESC, ALARM_ID DESC LIMIT @p0", top));
        }

        /// <summary>
        /// 最新 top 条告警的分页，pageIndex 从 1 开始
        /// </summary>
        public DataTable GetTopAlarmLog(int top, out int count, int pageIndex, int pageSize)
        {
            // Cuts the table to the newest top rows in a subquery before paging, so count never
            // exceeds top; top is bound as @p0 in both the count and page queries.
            return Upper(QueryPage("SELECT * FROM (SELECT " + Columns + " FROM GW_ALARM ORDER BY ALARM_TIME DESC, ALARM_ID DESC LIMIT @p0) a",
                "ALARM_TIME DESC, ALARM_ID DESC", pageSize, pageIndex, out count, top));
        }

        /// <summary>
        /// 未恢复的告警，新的在前
        /// </summary>
        public DataTable GetUnrestoredAlarmLog()
        {
            // Rows whose RESTORE_FLAG is NULL also drop out, since <> against NULL is not true.
            return Upper(Query("SELECT " + Columns + " FROM GW_ALARM WHERE RESTORE_FLAG <> 1 ORDER BY ALARM_TIME DESC, ALARM_ID DESC"));
        }
    }
}
