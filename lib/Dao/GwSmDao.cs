/*
 * Pages through downlink message records inside one day's time window. Optional filters are
 * collected in a SqlWhere and appended after WHERE 1 = 1. Each row is mapped to GwSm, newest
 * SUBMIT_TIME first, with SM_ID breaking ties.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Model;

namespace Dao
{
    /// <summary>
    /// 下行短信记录（GW_SM）
    /// </summary>
    public class GwSmDao : DaoBase
    {
        /// <summary>
        /// date 当天 beginTime 至 endTime 提交的下行记录，按条件过滤（空串不过滤，tstatus 为 -1 不过滤），分页
        /// </summary>
        public List<GwSm> LoadInfoList(string apmid, string opname, string clientid, string spid, string destnationid, string date,
            string beginTime, string endTime, string content, string stat, int tstatus, ref int count, int pageSize, int pageIndex)
        {
            // The window starts at date plus beginTime and ends one second after date plus
            // endTime, so an endTime of 23:59:59 still includes that last second. Text that
            // DateTime.Parse rejects throws FormatException. Content is matched as a substring
            // through LIKE. A negative tstatus is passed on as null instead of a number.
            SqlWhere where = new SqlWhere()
                .And("SUBMIT_TIME >= {0}", DateTime.Parse(date + " " + beginTime))
                .And("SUBMIT_TIME < {0}", DateTime.Parse(date + " " + endTime).AddSeconds(1))
                .And("AP_MID = {0}", apmid)
                .And("OP_NAME = {0}", opname)
                .And("CLIENT_ID = {0}", clientid)
                .And("SP_ID = {0}", spid)
                .And("MOBILE = {0}", destnationid)
                .And("MSG_CONTENT LIKE '%' || {0} || '%'", content)
                .And("STAT = {0}", stat)
                .And("T_STATUS = {0}", tstatus < 0 ? null : (object)tstatus);
            List<GwSm> list = new List<GwSm>();
            foreach (DataRow row in QueryPage("SELECT * FROM GW_SM WHERE 1 = 1" + where.Sql, "SUBMIT_TIME DESC, SM_ID DESC", pageSize, pageIndex, out count, where.Args.ToArray()).Rows)
            {
                // AP_ID, STAT and the two operator times tolerate DBNull and become 0, an empty
                // string or DateTime.MinValue. Every other cast column throws on DBNull. AP_RESULT
                // and OP_RESULT must be bigint, because they are unboxed as long.
                list.Add(new GwSm
                {
                    APMID = row["AP_MID"] as string,
                    OPMID = row["OP_MID"] as string,
                    ClientID = row["CLIENT_ID"] as string,
                    SPID = row["SP_ID"] as string,
                    ApID = row["AP_ID"] as int? ?? 0,
                    OpName = row["OP_NAME"] as string,
                    AccessCode = row["ACCESS_CODE"] as string,
                    ExtNo = row["EXT_NO"] as string,
                    Mobile = row["MOBILE"] as string,
                    PkNumber = (int)row["PK_NUMBER"],
                    PkTotal = (int)row["PK_TOTAL"],
                    Tpudhi = (int)row["TP_UDHI"],
                    MsgFormat = (int)row["MSG_FORMAT"],
                    MsgLength = (int)row["MSG_LENGTH"],
                    MsgContent = row["MSG_CONTENT"] as string,
                    APFeeCount = (int)row["AP_FEE_COUNT"],
                    OPFeeCount = (int)row["OP_FEE_COUNT"],
                    APResult = (long)row["AP_RESULT"],
                    OPResult = (long)row["OP_RESULT"],
                    Stat = row["STAT"] as string ?? "",
                    SubmitTime = (DateTime)row["SUBMIT_TIME"],
                    OpSubmitTime = row["OP_SUBMIT_TIME"] as DateTime? ?? DateTime.MinValue,
                    OpDeliverTime = row["OP_DELIVER_TIME"] as DateTime? ?? DateTime.MinValue
                });
            }
            return list;
        }
    }
}
