namespace Dao
{
    /// <summary>
    /// 导流规则（GW_DIVERTER），Content 为规则项的 JSON 列表
    /// </summary>
    public class GwDiverter
    {
        public int DiverterID { get; set; }
        public string DiverterName { get; set; }
        public string Content { get; set; }
    }
}
