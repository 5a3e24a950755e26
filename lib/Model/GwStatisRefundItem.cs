/*
 * Plain data holder for one refund statistics row. It is keyed by month title, SpID and ClientID,
 * and holds AP-side counts for statuses 0 to 5.
 */
namespace Model
{
    /// <summary>
    /// 返还统计的一行：月份标题（yyyy年MM月，末行为“合计”）、账号、客户，AP 各状态条数
    /// </summary>
    public class GwStatisRefundItem
    {
        public string Title { get; set; }
        public string SpID { get; set; }
        public string ClientID { get; set; }
        public int APStatus0 { get; set; }
        public int APStatus1 { get; set; }
        public int APStatus2 { get; set; }
        public int APStatus3 { get; set; }
        public int APStatus4 { get; set; }
        public int APStatus5 { get; set; }
    }
}
