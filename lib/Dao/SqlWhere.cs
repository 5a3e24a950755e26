/*
 * Builds optional AND clauses with positional parameters.
 */
using System.Collections.Generic;

namespace Dao
{
    /// <summary>
    /// 查询条件：值非空时追加 AND 条件，值作为位置参数 @pN 绑定（condition 中以 {0} 表示）
    /// </summary>
    internal class SqlWhere
    {
        public readonly List<object> Args = new List<object>();
        public string Sql = "";

        public SqlWhere And(string condition, object value)
        {
            // Null and "" are skipped but 0 is kept; the first accepted value becomes @p0, and Sql
            // starts with " AND ", so it must follow an existing condition.
            if (value == null || value as string == "") return this;
            Args.Add(value);
            Sql += " AND " + string.Format(condition, "@p" + (Args.Count - 1));
            return this;
        }
    }
}
