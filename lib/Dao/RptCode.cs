/*
 * Plain holder for one pass-through code mapping row.
 */
namespace Dao
{
    /// <summary>
    /// 透传码号（GW_RPT_CODE）：旧代码透传为新代码
    /// </summary>
    public class RptCode
    {
        public string OldCode { get; set; }
        public string NewCode { get; set; }
        public string Remark { get; set; }
    }
}
