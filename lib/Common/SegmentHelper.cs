/*
 * Splits the list on whitespace and ASCII or full-width commas and semicolons, keeps only
 * all-digit tokens, removes repeats and joins with commas: "138，13a;138" gives "138".
 */
using System.Linq;
using System.Text.RegularExpressions;

namespace com.seldevan.smgw.common
{
    /// <summary>
    /// 号段工具
    /// </summary>
    public static class SegmentHelper
    {
        /// <summary>
        /// 过滤号段：按逗号、分号、空白或换行分开，只留纯数字的号段，去掉重复，以逗号连接
        /// </summary>
        public static string Filter(string segments)
        {
            return string.Join(",", Regex.Split(segments ?? "", @"[\s,，;；]+").Where(s => Regex.IsMatch(s, @"^\d+$")).Distinct());
        }
    }
}
