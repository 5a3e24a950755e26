/*
 * Flags enum of grouping dimensions in which several names share one bit; for example, ByOp, OpId
 * and FilterByOPID all equal 2.
 */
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
        SpId = 4,
        FilterByAPID = 1,
        FilterByOPID = 2,
        ByOp = 2,
        FilterBySpID = 4,
        BySp = 4,
        Account = 4,
        FilterByClientID = 8,
        /// <summary>
        /// 利润统计页的默认：按通道和账号分行
        /// </summary>
        SUB = ByOp | BySp
    }
}
