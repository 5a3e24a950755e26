/*
 * Carries one downlink message record written by the gateway. It holds the identifiers, the
 * message fields and content, the fee counts, the receive and forward results, the report status
 * and the submit and delivery times.
 */
using System;

namespace Model
{
    /// <summary>
    /// 下行短信记录（GW_SM），网关写入
    /// </summary>
    public class GwSm
    {
        public string APMID { get; set; }
        public string OPMID { get; set; }
        public string ClientID { get; set; }
        public string SPID { get; set; }
        public int ApID { get; set; }
        public string OpName { get; set; }
        public string AccessCode { get; set; }
        public string ExtNo { get; set; }
        public string Mobile { get; set; }
        public int PkNumber { get; set; }
        public int PkTotal { get; set; }
        public int Tpudhi { get; set; }
        public int MsgFormat { get; set; }
        public int MsgLength { get; set; }
        public string MsgContent { get; set; }
        public int APFeeCount { get; set; }
        public int OPFeeCount { get; set; }
        /// <summary>网关接收结果</summary>
        public long APResult { get; set; }
        /// <summary>网关转发结果</summary>
        public long OPResult { get; set; }
        /// <summary>状态报告状态，未返回时为空串</summary>
        public string Stat { get; set; }
        public DateTime SubmitTime { get; set; }
        public DateTime OpSubmitTime { get; set; }
        public DateTime OpDeliverTime { get; set; }
    }
}
