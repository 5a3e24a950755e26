/*
 * Pages through the newest operation-log entries with optional filters.
 */
using System.Collections.Generic;
using System.Data;

namespace Dao
{
    /// <summary>
    /// 操作日志（SYS_OPERATION_LOG）
    /// </summary>
    public class SysOperationLogDao : DaoBase
    {
        /// <summary>
        /// 最新 top 条日志的分页，新的在前；refid 为 0、ramark 与 userName 为空时不过滤
        /// </summary>
        public DataTable SysLogPageList(int refid, string ramark, string userName, int top, out int rows, int pageIndex, int pageSize)
        {
            // top is bound first as @p0, so each filter takes the next index; refid 5, ramark "x"
            // and empty userName give args [top, 5, "%x%"] and " AND REF_ID = @p1 AND RAMARK LIKE
            // @p2".
            List<object> args = new List<object> { top };
            string where = "";
            if (refid != 0) { args.Add(refid); where += " AND REF_ID = @p" + (args.Count - 1); }
            if (ramark != "") { args.Add("%" + ramark + "%"); where += " AND RAMARK LIKE @p" + (args.Count - 1); }
            if (userName != "") { args.Add("%" + userName + "%"); where += " AND USER_NAME LIKE @p" + (args.Count - 1); }
            // The inner LIMIT keeps only the newest top matching rows, and QueryPage then pages
            // that subset under the alias l.
            string sql = "SELECT * FROM (SELECT LOG_ID, USER_ID, USER_NAME, REF_ID, MENU_ID, RAMARK, IP, CREATE_TIME FROM SYS_OPERATION_LOG WHERE 1 = 1" + where
                + " ORDER BY CREATE_TIME DESC, LOG_ID DESC LIMIT @p0) l";
            return QueryPage(sql, "CREATE_TIME DESC, LOG_ID DESC", pageSize, pageIndex, out rows, args.ToArray());
        }
    }
}
