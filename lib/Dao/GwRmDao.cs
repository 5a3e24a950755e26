/*
 * Reads and writes gateway status reports. Both LoadInfoList overloads and AddGwRmResendList build
 * the same submit-time and ID filter through Where. They then either page rows into GwRm objects,
 * count delivered against failed reports per chosen grouping, or copy matching RM_IDs into the
 * resend queue. Add stores a raw push request text. Fill is internal so GwRmResendDao can map its
 * joined rows the same way.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Model;

namespace Dao
{
    /// <summary>
    /// 状态报告（GW_RM）、重推队列（GW_RM_RESEND）与推送请求（GW_RM_PUSH）
    /// </summary>
    public class GwRmDao : DaoBase
    {
        /// <summary>
        /// Maps one GW_RM row. Text and nullable integer columns become null or 0, and DONE_TIME
        /// and REPORT_TIME become DateTime.MinValue when NULL. SUBMIT_TIME is cast directly, so it
        /// must be present.
        /// </summary>
        internal static GwRm Fill(DataRow row)
        {
            return new GwRm
            {
                APMID = row["AP_MID"] as string,
                OPMID = row["OP_MID"] as string,
                ClientID = row["CLIENT_ID"] as string,
                SPID = row["SP_ID"] as string,
                ApID = row["AP_ID"] as int? ?? 0,
                OpID = row["OP_ID"] as int? ?? 0,
                AccessCode = row["ACCESS_CODE"] as string,
                Mobile = row["MOBILE"] as string,
                Stat = row["STAT"] as string,
                SubmitTime = (DateTime)row["SUBMIT_TIME"],
                DoneTime = row["DONE_TIME"] as DateTime? ?? DateTime.MinValue,
                ReportTime = row["REPORT_TIME"] as DateTime? ?? DateTime.MinValue,
                ExtMsg = row["EXT_MSG"] as string
            };
        }

        /// <summary>
        /// queryDate 当天 starttime 至 endtime 提交的报告，其余条件空串不过滤
        /// </summary>
        private static SqlWhere Where(string queryDate, string starttime, string endtime, string apid, string opid, string spid, string clientId, string mobile)
        {
            // Both bounds come from DateTime.Parse on the date and time text joined by a space, so
            // malformed input throws FormatException before any query runs.
            return new SqlWhere()
                .And("SUBMIT_TIME >= {0}", DateTime.Parse(queryDate + " " + starttime))
                .And("SUBMIT_TIME < {0}", DateTime.Parse(queryDate + " " + endtime).AddSeconds(1))
                .And("CAST(AP_ID AS VARCHAR) = {0}", apid)
                .And("CAST(OP_ID AS VARCHAR) = {0}", opid)
                .And("SP_ID = {0}", spid)
                .And("CLIENT_ID = {0}", clientId)
                .And("MOBILE = {0}", mobile);
        }

        public List<GwRm> LoadInfoList(string apid, string clientId, string opid, string spid, string mobile, string queryDate, string starttime, string endtime,
            out int totalCount, int pageSize, int pageIndex)
        {
            SqlWhere where = Where(queryDate, starttime, endtime, apid, opid, spid, clientId, mobile);
            List<GwRm> list = new List<GwRm>();
            // RM_ID DESC breaks ties between equal submit times, so the paging order stays stable.
            foreach (DataRow row in QueryPage("SELECT * FROM GW_RM WHERE 1 = 1" + where.Sql, "SUBMIT_TIME DESC, RM_ID DESC", pageSize, pageIndex, out totalCount, where.Args.ToArray()).Rows)
                list.Add(Fill(row));
            return list;
        }

        /// <summary>
        /// 按选中的维度（AP_ID/OP_ID/SP_ID）分组统计成功（DELIVRD）与失败的报告数
        /// </summary>
        public DataTable LoadInfoList(string apid, string opid, string spid, string mobile, string queryDate, string starttime, string endtime, StatisOption option)
        {
            List<string> columns = new List<string>();
            if ((option & StatisOption.ApId) == StatisOption.ApId) columns.Add("AP_ID");
            if ((option & StatisOption.OpId) == StatisOption.OpId) columns.Add("OP_ID");
            if ((option & StatisOption.SpId) == StatisOption.SpId) columns.Add("SP_ID");
            // With ApId and SpId set, group is "AP_ID, SP_ID". With no flag set it is empty and a
            // single overall row is produced.
            string group = string.Join(", ", columns);
            // An empty clientId is passed because this overload takes no client parameter.
            SqlWhere where = Where(queryDate, starttime, endtime, apid, opid, spid, "", mobile);
            // FAIL is the total minus the delivered count, so any other STAT, NULL included,
            // counts as a failure. Without grouping, HAVING COUNT(*) > 0 removes the lone all-zero
            // row, leaving an empty table when nothing matches.
            return Query("SELECT " + (group == "" ? "" : group + ", ")
                + "COUNT(CASE WHEN STAT = 'DELIVRD' THEN 1 END) AS DELIVRD, COUNT(*) - COUNT(CASE WHEN STAT = 'DELIVRD' THEN 1 END) AS FAIL FROM GW_RM WHERE 1 = 1" + where.Sql
                + (group == "" ? "" : " GROUP BY " + group) + " HAVING COUNT(*) > 0" + (group == "" ? "" : " ORDER BY " + group), where.Args.ToArray());
        }

        /// <summary>
        /// 把符合条件的报告放入重推队列，由网关重新推送；返回放入的数量
        /// </summary>
        public int AddGwRmResendList(string queryDate, string starttime, string endtime, string apid, string opid, string spid, string clientId, string mobile, out int totalCount)
        {
            SqlWhere where = Where(queryDate, starttime, endtime, apid, opid, spid, clientId, mobile);
            // Execute's count of inserted rows becomes both totalCount and the return value.
            totalCount = Execute("INSERT INTO GW_RM_RESEND (RM_ID) SELECT RM_ID FROM GW_RM WHERE 1 = 1" + where.Sql, where.Args.ToArray());
            return totalCount;
        }

        /// <summary>
        /// 记录推送请求（JSON），由网关读取执行
        /// </summary>
        public int Add(string pushData)
        {
            return Execute("INSERT INTO GW_RM_PUSH (PUSH_DATA) VALUES (@p0)", pushData);
        }
    }
}
