/*
 * Data access for recharge records. Rows are mapped to GwChargeLog through DataRowReader, and new
 * requests are inserted. Two paged listings filter by client, name, account, time window or
 * payment order. Both listings use the shared Select column list, sort by CHARGE_ID newest first,
 * and leave paging and the total count to QueryPage.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Common;
using Model;

namespace Dao
{
    /// <summary>
    /// 充值记录（GW_CHARGE_LOG）：本站只记录充值请求（FLAG 0），网关加到账号余额后置 FLAG 1
    /// </summary>
    public class GwChargeLogDao : DaoBase
    {
        /// <summary>
        /// ToList reads these columns by name, so a column removed here must also be removed from
        /// the mapping.
        /// </summary>
        private const string Select = "SELECT CHARGE_ID, CLIENT_ID, CLIENT_NAME, SP_ID, AMOUNT, OPERATOR_ID, OCCUR_TIME, FLAG, FLUSH_TIME, REMARK, PAY_MENT_TYPE, PAY_LOG_ID FROM GW_CHARGE_LOG";

        private static List<GwChargeLog> ToList(DataTable dt)
        {
            List<GwChargeLog> list = new List<GwChargeLog>();
            foreach (DataRow row in dt.Rows)
            {
                DataRowReader r = new DataRowReader(row);
                // AMOUNT is read with Convert.ToInt64 directly instead of through DataRowReader,
                // so a null amount throws instead of becoming 0.
                list.Add(new GwChargeLog
                {
                    ChargeID = r.GetInt("CHARGE_ID"), ClientID = r.GetString("CLIENT_ID"), ClientName = r.GetString("CLIENT_NAME"), SpID = r.GetString("SP_ID"),
                    Amount = Convert.ToInt64(row["AMOUNT"]), OperatorID = r.GetString("OPERATOR_ID"), OccurTime = r.GetDateTime("OCCUR_TIME"), Flag = r.GetInt("FLAG"),
                    FlushTime = r.GetDateTime("FLUSH_TIME"), Remark = r.GetString("REMARK"), PayMentType = r.GetInt("PAY_MENT_TYPE"), PayLogID = r.GetInt("PAY_LOG_ID")
                });
            }
            return list;
        }

        public void Add(GwChargeLog log)
        {
            // CHARGE_ID and FLUSH_TIME are not in the insert list, and the caller's Flag value is
            // stored as given.
            Execute("INSERT INTO GW_CHARGE_LOG (CLIENT_ID, CLIENT_NAME, SP_ID, AMOUNT, OPERATOR_ID, OCCUR_TIME, FLAG, REMARK, PAY_MENT_TYPE, PAY_LOG_ID) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)",
                log.ClientID, log.ClientName, log.SpID, log.Amount, log.OperatorID, log.OccurTime, log.Flag, log.Remark, log.PayMentType, log.PayLogID);
        }

        /// <summary>
        /// 时间段 [start, end) 内的充值记录，按客户、客户名称（模糊）、账号过滤（空串不过滤）
        /// </summary>
        public List<GwChargeLog> LoadInfoList(string clientID, string clientName, string spID, DateTime start, DateTime end, out int total, int pageSize, int pageIndex)
        {
            // An empty string turns off each filter inside the SQL itself. Null arguments become
            // empty strings so every parameter has a value. The time window includes start and
            // excludes end.
            return ToList(QueryPage(Select + " WHERE OCCUR_TIME >= @p3 AND OCCUR_TIME < @p4 AND (@p0 = '' OR CLIENT_ID = @p0)"
                + " AND (@p1 = '' OR CLIENT_NAME LIKE '%' || @p1 || '%') AND (@p2 = '' OR SP_ID = @p2)",
                "CHARGE_ID DESC", pageSize, pageIndex, out total, clientID ?? "", clientName ?? "", spID ?? "", start, end));
        }

        /// <summary>
        /// 账号的充值记录，payLogID 大于 0 时只列该支付订单的
        /// </summary>
        public List<GwChargeLog> GetChargeLog(string spID, int payLogID, out int total, int pageSize, int pageIndex)
        {
            // A payLogID of 0 or less turns off the payment-order filter; the account filter
            // always applies.
            return ToList(QueryPage(Select + " WHERE SP_ID = @p0 AND (@p1 <= 0 OR PAY_LOG_ID = @p1)", "CHARGE_ID DESC", pageSize, pageIndex, out total, spID, payLogID));
        }
    }
}
