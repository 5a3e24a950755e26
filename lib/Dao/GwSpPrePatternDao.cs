/*
 * Reads and audits customer content filings in GW_SP_PREPATTERN through the DaoBase Query,
 * QueryPage and Execute helpers. The shared Select column list feeds both read methods, and ToList
 * maps each returned row to a GwSpPrePattern through DataRowReader, so a new column must be added
 * to both Select and ToList. Filters bind as positional parameters @p0, @p1 and so on in argument
 * order, so the SQL text and the argument list must change together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Common;
using Model;

namespace Dao
{
    /// <summary>
    /// 客户提交的内容报备（GW_SP_PREPATTERN）及其审核
    /// </summary>
    public class GwSpPrePatternDao : DaoBase
    {
        private const string Select = "SELECT PATTERN_ID, CLIENT_ID, SP_ID, PATTERN_CONTENT, CREATE_TIME, AUDIT_STATUS, AUDIT_TIME, AUDIT_REMARK, OPERATE_ACCOUNT FROM GW_SP_PREPATTERN";

        private static List<GwSpPrePattern> ToList(DataTable dt)
        {
            List<GwSpPrePattern> list = new List<GwSpPrePattern>();
            foreach (DataRow row in dt.Rows)
            {
                DataRowReader r = new DataRowReader(row);
                list.Add(new GwSpPrePattern
                {
                    PatternID = r.GetInt("PATTERN_ID"), ClientID = r.GetString("CLIENT_ID"), SpID = r.GetString("SP_ID"), PatternContent = r.GetString("PATTERN_CONTENT"),
                    CreateTime = r.GetDateTime("CREATE_TIME"), AuditStatus = r.GetInt("AUDIT_STATUS"), AuditTime = r.GetDateTime("AUDIT_TIME"),
                    AuditRemark = r.GetString("AUDIT_REMARK"), OperateAccount = r.GetString("OPERATE_ACCOUNT")
                });
            }
            return list;
        }

        /// <summary>
        /// 报备列表，按账号、审核状态（-1 不过滤）、客户过滤（空串不过滤），新的在前
        /// </summary>
        public List<GwSpPrePattern> GetSpPrePatternList(string spID, int auditStatus, string clientID, out int total, int pageSize, int pageIndex)
        {
            // Null spID and clientID become empty strings so the "@p = ''" tests switch their
            // filters off, and a negative status does the same; for example spID "", auditStatus 0
            // and clientID "" return the status-0 filings of every account, newest PATTERN_ID
            // first.
            return ToList(QueryPage(Select + " WHERE (@p0 = '' OR SP_ID = @p0) AND (@p1 < 0 OR AUDIT_STATUS = @p1) AND (@p2 = '' OR CLIENT_ID = @p2)",
                "PATTERN_ID DESC", pageSize, pageIndex, out total, spID ?? "", auditStatus, clientID ?? ""));
        }

        public GwSpPrePattern Get(string patternID)
        {
            // The id is compared as text, so a string that is not a number matches no row and the
            // method returns null instead of failing a conversion.
            List<GwSpPrePattern> list = ToList(Query(Select + " WHERE PATTERN_ID::text = @p0", patternID));
            return list.Count == 0 ? null : list[0];
        }

        /// <summary>
        /// 审核报备，记录审核时间与审核人
        /// </summary>
        public bool UpdateSpPrePatternStatus(int patternID, int auditStatus, string auditRemark, string operatorID)
        {
            // AUDIT_TIME comes from the database clock through now(); the result is true only when
            // a row with that id was updated, so an unknown id gives false.
            return Execute("UPDATE GW_SP_PREPATTERN SET AUDIT_STATUS = @p1, AUDIT_REMARK = @p2, OPERATE_ACCOUNT = @p3, AUDIT_TIME = now() WHERE PATTERN_ID = @p0",
                patternID, auditStatus, auditRemark, operatorID) > 0;
        }
    }
}
