/*
 * Carries one uplink message record written by the gateway: its identifiers, mobile and access
 * code, message format, length and content, and delivery time.
 */
using System;

namespace Model
{
    /// <summary>
    /// 上行短信记录（GW_DM），网关写入
    /// </summary>
    public class GwDm
    {
        public string OPMID { get; set; }
        public string ClientID { get; set; }
        public string SPID { get; set; }
        public int ApID { get; set; }
        public int OpID { get; set; }
        public string Mobile { get; set; }
        public string AccessCode { get; set; }
        public string ExtNo { get; set; }
        public int RDFlag { get; set; }
        public int MsgFormat { get; set; }
        public int MsgLength { get; set; }
        public string MsgContent { get; set; }
        public DateTime DeliverTime { get; set; }
    }
}
