/*
 * Reads one online-payment order as a dictionary of column name to value, with no model class.
 */
using System.Collections.Generic;
using System.Data;

namespace Dao
{
    /// <summary>
    /// 客户在线支付订单（GW_CLIENT_PAY_LOG，客户平台写入）
    /// </summary>
    public class GwClientPayLogDao : DaoBase
    {
        /// <summary>
        /// 订单详细状态：列名 → 值，没有时为 null
        /// </summary>
        public Dictionary<string, object> GetPay(string payID)
        {
            // PAY_LOG_ID is compared as text, so a non-numeric payID matches nothing instead of
            // failing a cast.
            DataTable dt = Query("SELECT PAY_LOG_ID, CLIENT_ID, SP_ID, AMOUNT, PAY_MENT_TYPE, PAY_STATUS, TRADE_NO, CREATE_TIME, PAY_TIME, REMARK FROM GW_CLIENT_PAY_LOG WHERE PAY_LOG_ID::text = @p0", payID);
            if (dt.Rows.Count == 0) return null;
            Dictionary<string, object> pay = new Dictionary<string, object>();
            foreach (DataColumn column in dt.Columns)
                pay[column.ColumnName.ToUpper()] = dt.Rows[0][column];
            return pay;
        }
    }
}
