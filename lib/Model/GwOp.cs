/*
 * Plain data row for one channel of GW_OP, plus a helper that turns its protocol code into display
 * text.
 */
namespace Model
{
    /// <summary>
    /// 通道（GW_OP），价格单位为厘；CurrentRate、OpError、Remark 由网关记录
    /// </summary>
    public class GwOp
    {
        public int OpID { get; set; }
        public string OpName { get; set; }
        public int Threshold { get; set; }
        public int CurrentRate { get; set; }
        public string ClassName { get; set; }
        public string AccessCode { get; set; }
        public string ServerIp { get; set; }
        public int ServerPort { get; set; }
        public string SpID { get; set; }
        public string Password { get; set; }
        public int LocalPort { get; set; }
        public int FeeShortLength { get; set; }
        public int FeeLongLength { get; set; }
        public int SplitLength { get; set; }
        public string ExtParams { get; set; }
        public string UserName { get; set; }
        public int Priority { get; set; }
        public string WhiteSegments { get; set; }
        public string BlackSegments { get; set; }
        public int UdhiMode { get; set; }
        public int MsgFormat { get; set; }
        public int MaxConn { get; set; }
        public int ClearFixMode { get; set; }
        public int SplitMode { get; set; }
        /// <summary>
        /// Price is in 厘, so 0.05 yuan is stored as 50.
        /// </summary>
        public int Price { get; set; }
        public int BlackPoolID { get; set; }
        public int OpStatus { get; set; }
        public int OpError { get; set; }
        public string Remark { get; set; }
        public string AlarmSetting { get; set; }

        /// <summary>
        /// 通道类型（协议）的显示名称
        /// </summary>
        public static string ToClassNameText(string className)
        {
            // Known codes gain a dotted version, so "CMPP30" becomes "CMPP3.0"; null or empty
            // gives "未知", and any other code is shown unchanged, so a new protocol appears as its
            // raw code until a case is added here.
            switch (className)
            {
                case "CMPP20": return "CMPP2.0";
                case "CMPP30": return "CMPP3.0";
                case "SGIP12": return "SGIP1.2";
                case "SMGP30": return "SMGP3.0";
                case "HTTP": return "HTTP";
                default: return string.IsNullOrEmpty(className) ? "未知" : className;
            }
        }
    }
}
