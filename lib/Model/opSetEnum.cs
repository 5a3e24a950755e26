/*
 * Names the two channel enable states.
 */
namespace Model
{
    /// <summary>
    /// 通道启用状态（GW_OP.OP_STATUS）
    /// </summary>
    public enum opSetEnum
    {
        disable = 0,
        enable = 1
    }
}
