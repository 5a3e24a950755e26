/*
 * Holds one blacklist pool row, or one number within a pool when numbers are queried, with its
 * modification time.
 */
using System;

namespace Model
{
    /// <summary>
    /// 黑名单池（GW_BLACKPOOL），号码查询时为池中的一个号码（GW_BLACKPOOL_MOBILE）
    /// </summary>
    public class GwBlackPool
    {
        public int PoolID { get; set; }
        public int BlackPoolID { get; set; }
        public string PoolName { get; set; }
        public string MobileSegMent { get; set; }
        public string Mobile { get; set; }
        public DateTime ModifyTime { get; set; }
    }
}
