/*
 * Plain data holder for one profit statistics row. It is keyed by period title, OPID and SpID, and
 * holds six AP-side and six OP-side fee totals numbered 0 to 5.
 */
namespace Model
{
    /// <summary>
    /// 利润统计的一行：时段标题、通道、账号，AP/OP 各状态费用（厘）
    /// </summary>
    public class GwStatisProfitItem
    {
        public string Title { get; set; }
        public int OPID { get; set; }
        public string SpID { get; set; }
        /// <summary>
        /// Each fee is an int, so a single total cannot exceed int.MaxValue (about 2.1 billion of
        /// the unit).
        /// </summary>
        public int APFee0 { get; set; }
        public int APFee1 { get; set; }
        public int APFee2 { get; set; }
        public int APFee3 { get; set; }
        public int APFee4 { get; set; }
        public int APFee5 { get; set; }
        public int OPFee0 { get; set; }
        public int OPFee1 { get; set; }
        public int OPFee2 { get; set; }
        public int OPFee3 { get; set; }
        public int OPFee4 { get; set; }
        public int OPFee5 { get; set; }
    }
}
