/*
 * Names the two connection states stored per channel.
 */
namespace Model
{
    /// <summary>
    /// 网关记录的通道连接状态（GW_OP.OP_ERROR）
    /// </summary>
    public enum opErrorEnum
    {
        normal = 0,
        disconneted = 1
    }
}
