using System;
using System.Configuration;
using System.Data;
using Npgsql;

namespace Dao
{
    /// <summary>
    /// 数据访问基类：一个连接，参数按位置写作 @p0、@p1 …
    /// 每次操作后即把连接还给连接池（using (this)），调用方多不释放 DAO
    /// </summary>
    public abstract class DaoBase : IDisposable
    {
        private NpgsqlConnection _connection;

        protected NpgsqlConnection Connection
        {
            get
            {
                if (_connection == null)
                {
                    _connection = new NpgsqlConnection(Environment.GetEnvironmentVariable("SMSGW_DB") ?? ConfigurationManager.ConnectionStrings["SmsGw"].ConnectionString);
                    _connection.Open();
                }
                return _connection;
            }
        }

        protected NpgsqlCommand Command(string sql, params object[] args)
        {
            NpgsqlCommand cmd = new NpgsqlCommand(sql, Connection);
            for (int i = 0; i < args.Length; i++)
                cmd.Parameters.AddWithValue("p" + i, args[i] ?? DBNull.Value);
            return cmd;
        }

        protected DataTable Query(string sql, params object[] args)
        {
            DataTable table = new DataTable();
            using (this)
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(Command(sql, args)))
                adapter.Fill(table);
            return table;
        }

        /// <summary>
        /// 分页查询：sql 不含排序，orderBy 为排序子句，pageIndex 从 1 开始
        /// </summary>
        protected DataTable QueryPage(string sql, string orderBy, int pageSize, int pageIndex, out int total, params object[] args)
        {
            total = Convert.ToInt32(Scalar("SELECT COUNT(*) FROM (" + sql + ") t", args));
            return Query(sql + " ORDER BY " + orderBy + " LIMIT " + Math.Max(pageSize, 1) + " OFFSET " + Math.Max(pageIndex - 1, 0) * Math.Max(pageSize, 1), args);
        }

        protected int Execute(string sql, params object[] args)
        {
            using (this)
            using (NpgsqlCommand cmd = Command(sql, args))
                return cmd.ExecuteNonQuery();
        }

        protected object Scalar(string sql, params object[] args)
        {
            using (this)
            using (NpgsqlCommand cmd = Command(sql, args))
            {
                object value = cmd.ExecuteScalar();
                return value == DBNull.Value ? null : value;
            }
        }

        public void Dispose()
        {
            if (_connection != null) _connection.Dispose();
            _connection = null;
        }
    }
}
