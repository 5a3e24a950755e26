/*
 * Maintains the mapping from old code to new code, keyed by OLD_CODE. Fill maps one row. Each
 * write method's bool result reports whether Execute counted any row.
 */
using System.Collections.Generic;
using System.Data;

namespace Dao
{
    /// <summary>
    /// 透传码号（GW_RPT_CODE），以旧代码为主键
    /// </summary>
    public class GwRptCodeDao : DaoBase
    {
        private static RptCode Fill(DataRow row)
        {
            // `as string` turns DBNull into null for all three fields.
            return new RptCode { OldCode = row["OLD_CODE"] as string, NewCode = row["NEW_CODE"] as string, Remark = row["REMARK"] as string };
        }

        public List<RptCode> LoadCodeList()
        {
            List<RptCode> list = new List<RptCode>();
            foreach (DataRow row in Query("SELECT OLD_CODE, NEW_CODE, REMARK FROM GW_RPT_CODE ORDER BY OLD_CODE").Rows)
                list.Add(Fill(row));
            return list;
        }

        public RptCode GetRptCode(string oldCode)
        {
            DataTable dt = Query("SELECT OLD_CODE, NEW_CODE, REMARK FROM GW_RPT_CODE WHERE OLD_CODE = @p0", oldCode);
            return dt.Rows.Count == 0 ? null : Fill(dt.Rows[0]);
        }

        /// <summary>
        /// 添加代码，旧代码已存在时失败
        /// </summary>
        public bool AddCode(RptCode code)
        {
            // ON CONFLICT DO NOTHING turns a duplicate OLD_CODE into a zero-row insert, so the
            // method returns false instead of throwing.
            return Execute("INSERT INTO GW_RPT_CODE (OLD_CODE, NEW_CODE, REMARK) VALUES (@p0, @p1, @p2) ON CONFLICT (OLD_CODE) DO NOTHING", code.OldCode, code.NewCode, code.Remark) > 0;
        }

        public bool UpdateCode(RptCode code)
        {
            // OLD_CODE cannot be changed here; an unknown code updates nothing and the method
            // returns false.
            return Execute("UPDATE GW_RPT_CODE SET NEW_CODE = @p1, REMARK = @p2 WHERE OLD_CODE = @p0", code.OldCode, code.NewCode, code.Remark) > 0;
        }

        public bool DeleteCode(string oldCode)
        {
            return Execute("DELETE FROM GW_RPT_CODE WHERE OLD_CODE = @p0", oldCode) > 0;
        }
    }
}
