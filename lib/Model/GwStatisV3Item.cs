/*
 * Plain data holder for one V3 traffic row. It holds a period title, four key fields, and counts
 * for statuses 0 to 5 on both the AP side and the OP side.
 */
namespace Model
{
    /// <summary>
    /// V3 流量统计的一行：时段标题与（按所选维度的）接入点、通道、账号、客户，AP/OP 各状态条数
    /// </summary>
    public class GwStatisV3Item
    {
        public string Title { get; set; }
        /// <summary>
        /// APID and OPID are ints, so an unset key reads as 0, while the string keys read as null.
        /// </summary>
        public int APID { get; set; }
        public int OPID { get; set; }
        public string SpID { get; set; }
        public string ClientID { get; set; }
        public int APStatus0 { get; set; }
        public int APStatus1 { get; set; }
        public int APStatus2 { get; set; }
        public int APStatus3 { get; set; }
        public int APStatus4 { get; set; }
        public int APStatus5 { get; set; }
        public int OPStatus0 { get; set; }
        public int OPStatus1 { get; set; }
        public int OPStatus2 { get; set; }
        public int OPStatus3 { get; set; }
        public int OPStatus4 { get; set; }
        public int OPStatus5 { get; set; }
    }
}
