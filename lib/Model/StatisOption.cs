using System;

namespace Model
{
    /// <summary>
    /// 统计（分组）维度，可组合
    /// </summary>
    [Flags]
    public enum StatisOption
    {
        ApId = 1,
        OpId = 2,
        SpId = 4
    }
}
