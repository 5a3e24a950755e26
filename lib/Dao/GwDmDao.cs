/*
 * Lists uplink messages one page at a time. Optional filters are collected in a SqlWhere and
 * appended after WHERE 1 = 1. Rows are mapped into GwDm objects, newest DELIVER_TIME first, with
 * DM_ID breaking ties.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Model;

namespace Dao
{
    /// <summary>
    /// 上行短信记录（GW_DM）
    /// </summary>
    public class GwDmDao : DaoBase
    {
        /// <summary>
        /// 按接入点、通道、账号、手机号、日期（空串不过滤）查询上行记录，分页
        /// </summary>
        public List<GwDm> LoadInfoList(string apid, string opid, string spid, string mobile, string date, ref int totalCount, int pageSize, int pageIndex)
        {
            // AP_ID and OP_ID are cast to VARCHAR so the string arguments can be compared without
            // parsing them.
            SqlWhere where = new SqlWhere()
                .And("CAST(AP_ID AS VARCHAR) = {0}", apid)
                .And("CAST(OP_ID AS VARCHAR) = {0}", opid)
                .And("SP_ID = {0}", spid)
                .And("MOBILE = {0}", mobile);
            if (date != "")
                where.And("DELIVER_TIME >= {0}", DateTime.Parse(date).Date).And("DELIVER_TIME < {0}", DateTime.Parse(date).Date.AddDays(1));
            List<GwDm> list = new List<GwDm>();
            foreach (DataRow row in QueryPage("SELECT * FROM GW_DM WHERE 1 = 1" + where.Sql, "DELIVER_TIME DESC, DM_ID DESC", pageSize, pageIndex, out totalCount, where.Args.ToArray()).Rows)
            {
                // Null AP_ID and OP_ID become 0, but RD_FLAG, MSG_FORMAT, MSG_LENGTH and
                // DELIVER_TIME are cast directly and throw on DBNull.
                list.Add(new GwDm
                {
                    OPMID = row["OP_MID"] as string,
                    ClientID = row["CLIENT_ID"] as string,
                    SPID = row["SP_ID"] as string,
                    ApID = row["AP_ID"] as int? ?? 0,
                    OpID = row["OP_ID"] as int? ?? 0,
                    Mobile = row["MOBILE"] as string,
                    AccessCode = row["ACCESS_CODE"] as string,
                    ExtNo = row["EXT_NO"] as string,
                    RDFlag = (int)row["RD_FLAG"],
                    MsgFormat = (int)row["MSG_FORMAT"],
                    MsgLength = (int)row["MSG_LENGTH"],
                    MsgContent = row["MSG_CONTENT"] as string,
                    DeliverTime = (DateTime)row["DELIVER_TIME"]
                });
            }
            return list;
        }
    }
}
