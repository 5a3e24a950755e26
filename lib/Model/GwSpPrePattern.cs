/*
 * Plain data holder for one submitted content pattern row. It ties the pattern text to a client
 * and an account, along with its creation and audit details, and has no behaviour of its own.
 */
using System;

namespace Model
{
    /// <summary>
    /// 客户提交的内容报备（GW_SP_PREPATTERN）：AuditStatus 0 待审核，1 已通过，2 未通过，3 待重新审核
    /// </summary>
    public class GwSpPrePattern
    {
        public int PatternID { get; set; }
        public string ClientID { get; set; }
        public string SpID { get; set; }
        public string PatternContent { get; set; }
        public DateTime CreateTime { get; set; }
        public int AuditStatus { get; set; }
        public DateTime AuditTime { get; set; }
        public string AuditRemark { get; set; }
        public string OperateAccount { get; set; }
    }
}
