/*
 * Queues a test SMS for a chosen channel by inserting one row into the gateway's pending table.
 * MakeTest returns true only when Execute reports exactly one row.
 */
namespace Dao
{
    /// <summary>
    /// 网关待发送短信（GW_AUDIT_CACHE）
    /// </summary>
    public class GwAuditCacheDao : DaoBase
    {
        /// <summary>
        /// 写入一条经指定通道发送的测试短信
        /// </summary>
        public bool MakeTest(string clientID, int opID, string extNo, string extParams, string mobile, string content)
        {
            return Execute("INSERT INTO GW_AUDIT_CACHE (CLIENT_ID, OP_ID, EXT_NO, EXT_PARAMS, MOBILE, CONTENT) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                clientID, opID, extNo, extParams, mobile, content) == 1;
        }
    }
}
