/*
 * Plain holder for one account's audit-exempt content settings.
 */
namespace Dao
{
    /// <summary>
    /// 账号免审内容（GW_SP_CTPATTERN）：Enabled 1 启用，Pattern 每行一条报备内容
    /// </summary>
    public class SpCTPatternInfo
    {
        public string SpID { get; set; }
        public int Enabled { get; set; }
        public string Pattern { get; set; }
    }
}
