/*
 * Plain data holder pairing a numeric strategy ID with its name.
 */
namespace Model
{
    /// <summary>
    /// 网关的内容审核（拦截）策略（GW_STRATEGY）
    /// </summary>
    public class GwStrategy
    {
        public int StrategyId { get; set; }
        public string StrategyName { get; set; }
    }
}
