/*
 * Manages blacklist pools in GW_BLACKPOOL and their numbers in GW_BLACKPOOL_MOBILE, with pool rows
 * and pool-number join rows mapped by the same ToList. Single edits run one statement each through
 * the base helpers. Bulk loading writes a prepared DataTable with binary COPY and then records a
 * BLACKPOOL_IMPORT event. GetBlackPoolMobile and Import use the connection directly, so they close
 * it themselves in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model;
using Npgsql;

namespace Dao
{
    /// <summary>
    /// 黑名单池（GW_BLACKPOOL，0 为全局黑名单池）及其号码（GW_BLACKPOOL_MOBILE）
    /// </summary>
    public class GwBlackPoolDao : DaoBase
    {
        /// <summary>
        /// NULL placeholders for MOBILE and MODIFY_TIME give pool rows the same columns as the join
        /// query, so ToList can read both shapes.
        /// </summary>
        private const string Pools = "SELECT BLACKPOOL_ID, POOL_NAME, MOBILE_SEGMENT, NULL AS MOBILE, NULL::timestamp AS MODIFY_TIME FROM GW_BLACKPOOL";

        private static List<GwBlackPool> ToList(DataTable dt)
        {
            List<GwBlackPool> list = new List<GwBlackPool>();
            // DBNull is not a DateTime?, so a missing time becomes default(DateTime); PoolID and
            // BlackPoolID both carry the same ID.
            foreach (DataRow r in dt.Rows)
                list.Add(new GwBlackPool
                {
                    PoolID = (int)r["BLACKPOOL_ID"], BlackPoolID = (int)r["BLACKPOOL_ID"], PoolName = r["POOL_NAME"] as string,
                    MobileSegMent = r["MOBILE_SEGMENT"] as string, Mobile = r["MOBILE"] as string, ModifyTime = r["MODIFY_TIME"] as DateTime? ?? default(DateTime)
                });
            return list;
        }

        /// <summary>
        /// 黑名单池分页列表，poolName 模糊匹配
        /// </summary>
        public List<GwBlackPool> LoadInfoList(string poolName, out int count, int pageIndex, int pageSize)
        {
            // An empty poolName yields LIKE '%%', which matches every pool whose name is not NULL.
            return ToList(QueryPage(Pools + " WHERE POOL_NAME LIKE '%' || @p0 || '%'", "BLACKPOOL_ID", pageSize, pageIndex, out count, poolName ?? ""));
        }

        /// <summary>
        /// 在黑名单池中查询号码，blackpool 为空或 -1 时查询全部池
        /// </summary>
        public List<GwBlackPool> LoadInfoList(string blackpool, string mobile)
        {
            // Numbers match exactly; blackpool "" or "-1" searches all pools, and any other value
            // must equal a pool ID as text.
            return ToList(Query("SELECT m.BLACKPOOL_ID, p.POOL_NAME, p.MOBILE_SEGMENT, m.MOBILE, m.MODIFY_TIME FROM GW_BLACKPOOL_MOBILE m JOIN GW_BLACKPOOL p ON p.BLACKPOOL_ID = m.BLACKPOOL_ID"
                + " WHERE (@p0 IN ('', '-1') OR m.BLACKPOOL_ID::text = @p0) AND m.MOBILE = @p1 ORDER BY m.BLACKPOOL_ID", blackpool ?? "", mobile));
        }

        public GwBlackPool GetGwBlackPool(int poolID)
        {
            List<GwBlackPool> list = ToList(Query(Pools + " WHERE BLACKPOOL_ID = @p0", poolID));
            return list.Count == 0 ? null : list[0];
        }

        public bool IsPoolNameExists(string poolName)
        {
            // -1 is the excluded ID, so every existing pool counts unless one has ID -1.
            return IsPoolNameExists(poolName, -1);
        }

        /// <summary>
        /// 名称是否已被其他黑名单池使用
        /// </summary>
        public bool IsPoolNameExists(string poolName, int poolID)
        {
            return Convert.ToInt64(Scalar("SELECT COUNT(*) FROM GW_BLACKPOOL WHERE POOL_NAME = @p0 AND BLACKPOOL_ID <> @p1", poolName, poolID)) > 0;
        }

        public void Add(GwBlackPool pool)
        {
            Execute("INSERT INTO GW_BLACKPOOL (POOL_NAME) VALUES (@p0)", pool.PoolName);
        }

        public void Update(GwBlackPool pool)
        {
            Execute("UPDATE GW_BLACKPOOL SET POOL_NAME = @p1 WHERE BLACKPOOL_ID = @p0", pool.PoolID, pool.PoolName);
        }

        public bool UpdateMobileSegment(GwBlackPool pool)
        {
            // False when no pool has that ID.
            return Execute("UPDATE GW_BLACKPOOL SET MOBILE_SEGMENT = @p1 WHERE BLACKPOOL_ID = @p0", pool.PoolID, pool.MobileSegMent) > 0;
        }

        /// <summary>
        /// 是否有通道使用该黑名单池
        /// </summary>
        public bool IsUsedByGwOp(int poolID)
        {
            return Convert.ToInt64(Scalar("SELECT COUNT(*) FROM GW_OP WHERE BLACKPOOL_ID = @p0", poolID)) > 0;
        }

        /// <summary>
        /// 删除黑名单池及其号码
        /// </summary>
        public void DeletePool(int poolID)
        {
            // Numbers are deleted before the pool row, both keyed by the same @p0.
            Execute("DELETE FROM GW_BLACKPOOL_MOBILE WHERE BLACKPOOL_ID = @p0; DELETE FROM GW_BLACKPOOL WHERE BLACKPOOL_ID = @p0", poolID);
        }

        /// <summary>
        /// 号码可以加入该池（池中尚无该号码）时为 true
        /// </summary>
        public bool CanAddMobile(int poolID, string mobile)
        {
            // Call before AddMobile; the insert itself does not look for an existing row.
            return Convert.ToInt64(Scalar("SELECT COUNT(*) FROM GW_BLACKPOOL_MOBILE WHERE BLACKPOOL_ID = @p0 AND MOBILE = @p1", poolID, mobile)) == 0;
        }

        public void AddMobile(int poolID, string mobile)
        {
            // MODIFY_TIME is the database server's now(), not a client-side time.
            Execute("INSERT INTO GW_BLACKPOOL_MOBILE (BLACKPOOL_ID, MOBILE, MODIFY_TIME) VALUES (@p0, @p1, now())", poolID, mobile);
        }

        public void DeleteMobile(int poolID, string mobile)
        {
            Execute("DELETE FROM GW_BLACKPOOL_MOBILE WHERE BLACKPOOL_ID = @p0 AND MOBILE = @p1", poolID, mobile);
        }

        /// <summary>
        /// 清除全部黑名单号码
        /// </summary>
        public void TruncateBlackMobile()
        {
            Execute("TRUNCATE GW_BLACKPOOL_MOBILE");
        }

        /// <summary>
        /// 池中已有的号码
        /// </summary>
        public HashSet<string> GetBlackPoolMobile(int poolID)
        {
            HashSet<string> set = new HashSet<string>();
            // The command is built through Connection, which opens it, and bypasses Run, so the
            // finally below closes the connection; duplicate numbers collapse to one set entry.
            using (NpgsqlCommand cmd = Command("SELECT MOBILE FROM GW_BLACKPOOL_MOBILE WHERE BLACKPOOL_ID = @p0", poolID))
            {
                try
                {
                    using (NpgsqlDataReader reader = cmd.ExecuteReader())
                        while (reader.Read())
                            set.Add(reader.GetString(0));
                }
                finally { cmd.Connection.Close(); }
            }
            return set;
        }

        /// <summary>
        /// 批量写入：表名与列名取自 dt，以二进制 COPY 写入
        /// </summary>
        public void Import(DataTable dt)
        {
            NpgsqlConnection conn = Connection;
            try
            {
                // Column names follow DataTable order and WriteRow sends ItemArray in that same
                // order, so each DataColumn's type must suit the matching table column for the
                // binary format.
                string columns = string.Join(", ", dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
                using (NpgsqlBinaryImporter writer = conn.BeginBinaryImport("COPY " + dt.TableName + " (" + columns + ") FROM STDIN (FORMAT BINARY)"))
                {
                    foreach (DataRow row in dt.Rows)
                        writer.WriteRow(row.ItemArray);
                    // Complete finishes the COPY; if an exception skips it, disposing the importer
                    // cancels the import.
                    writer.Complete();
                }
            }
            finally { conn.Close(); }
        }

        /// <summary>
        /// 批量写入并记录网关事件，返回写入的号码数
        /// </summary>
        public int Import(DataTable dt, DateTime time)
        {
            // The event is logged only after the import returns without an exception, and the
            // count returned is dt's row count.
            Import(dt);
            AddEventLog(time);
            return dt.Rows.Count;
        }

        /// <summary>
        /// 记录黑名单导入事件，网关据此重新加载黑名单
        /// </summary>
        public void AddEventLog(DateTime time)
        {
            Execute("INSERT INTO GW_EVENT_LOG (EVENT_TYPE, EVENT_TIME) VALUES ('BLACKPOOL_IMPORT', @p0)", time);
        }
    }
}
