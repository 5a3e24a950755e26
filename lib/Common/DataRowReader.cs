/*
 * Reads columns of one DataRow by name for the DAO mappers, and turns DBNull into an empty string,
 * 0 or default(DateTime) instead of converting it.
 */
using System;
using System.Data;

namespace Common
{
    /// <summary>
    /// 按列名读取 DataRow，空值时为空串、0 或默认时间
    /// </summary>
    public class DataRowReader
    {
        private readonly DataRow _row;

        public DataRowReader(DataRow row)
        {
            _row = row;
        }

        public string GetString(string name)
        {
            return _row.IsNull(name) ? "" : Convert.ToString(_row[name]);
        }

        public int GetInt(string name)
        {
            // A value outside the int range makes Convert.ToInt32 throw OverflowException.
            return _row.IsNull(name) ? 0 : Convert.ToInt32(_row[name]);
        }

        public DateTime GetDateTime(string name)
        {
            return _row.IsNull(name) ? default(DateTime) : Convert.ToDateTime(_row[name]);
        }
    }
}
