/*
 * Holds an account's signature settings and turns a mode number into its display label.
 */
namespace Model
{
    /// <summary>
    /// 账号签名设置
    /// </summary>
    public class SpSignatureInfo
    {
        public string SpID { get; set; }
        public string ClientID { get; set; }
        public int SignatureMode { get; set; }
        public string Signatures { get; set; }

        /// <summary>
        /// Modes 0 to 3 get fixed labels, and any other value, such as 4 or -1, gets the unknown
        /// label instead of an exception.
        /// </summary>
        public static string GetSignatureModeText(int signatureMode)
        {
            switch (signatureMode)
            {
                case 0: return "不校验签名";
                case 1: return "校验签名";
                case 2: return "强制前置签名";
                case 3: return "强制后置签名";
                default: return "未知";
            }
        }
    }
}
