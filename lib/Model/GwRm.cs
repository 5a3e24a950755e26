/*
 * Carries one status report as GwRmDao.Fill maps it; unset times are DateTime.MinValue.
 */
using System;

namespace Model
{
    /// <summary>
    /// 状态报告（GW_RM），网关写入
    /// </summary>
    public class GwRm
    {
        public string APMID { get; set; }
        public string OPMID { get; set; }
        public string ClientID { get; set; }
        public string SPID { get; set; }
        public int ApID { get; set; }
        public int OpID { get; set; }
        public string AccessCode { get; set; }
        public string Mobile { get; set; }
        public string Stat { get; set; }
        /// <summary>
        /// Set by GwRmDao.Fill from a column that must not be NULL.
        /// </summary>
        public DateTime SubmitTime { get; set; }
        /// <summary>
        /// DateTime.MinValue when the report has no done time.
        /// </summary>
        public DateTime DoneTime { get; set; }
        /// <summary>推送给客户端的时间，未推送时为 DateTime.MinValue</summary>
        public DateTime ReportTime { get; set; }
        public string ExtMsg { get; set; }
    }
}
