/*
 * Plain data row for one charge record.
 */
using System;

namespace Model
{
    /// <summary>
    /// 充值记录（GW_CHARGE_LOG）：Flag 0 待处理，1 网关已加到余额（FlushTime）；金额单位为厘
    /// </summary>
    public class GwChargeLog
    {
        public int ChargeID { get; set; }
        public string ClientID { get; set; }
        public string ClientName { get; set; }
        public string SpID { get; set; }
        /// <summary>
        /// Amount is in 厘, thousandths of a yuan, so 50 yuan is stored as 50000.
        /// </summary>
        public long Amount { get; set; }
        public string OperatorID { get; set; }
        public DateTime OccurTime { get; set; }
        public int Flag { get; set; }
        /// <summary>
        /// FlushTime has meaning only once Flag is 1.
        /// </summary>
        public DateTime FlushTime { get; set; }
        public string Remark { get; set; }
        public int PayMentType { get; set; }
        public int PayLogID { get; set; }
    }
}
