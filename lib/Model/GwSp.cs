/*
 * Plain data row for one gateway account, holding its routing, billing, signature and limit
 * settings, plus two display helpers for billing and blacklist mode.
 */
namespace Model
{
    /// <summary>
    /// 账号（GW_SP），金额单位为厘；McExpression 为单号码 1分钟;5分钟;10分钟;半小时;1;4;6;12;24小时 的限量
    /// </summary>
    public class GwSp
    {
        public string SpID { get; set; }
        public int ApID { get; set; }
        /// <summary>
        /// CombinationMode is the only nullable setting here, so code reading it has to handle a
        /// missing value.
        /// </summary>
        public int? CombinationMode { get; set; }
        public string ClientID { get; set; }
        public int StrategyID { get; set; }
        public string ChannelType { get; set; }
        public string Password { get; set; }
        public string ClientIp { get; set; }
        public int ClientPort { get; set; }
        public string AccessCode { get; set; }
        public int Priority { get; set; }
        public int Price { get; set; }
        public int ChargeType { get; set; }
        /// <summary>
        /// Balance is a long while Price is an int, both in 厘; a price of 0.04 yuan is stored as
        /// 40.
        /// </summary>
        public long Balance { get; set; }
        public int Threshold { get; set; }
        public int MaxConnCount { get; set; }
        public string Remark { get; set; }
        public string TimePermitting { get; set; }
        public int DefishingTimeout { get; set; }
        public int DefishingThreshold { get; set; }
        public int RejectIfForbidden { get; set; }
        public int RejectIfNoSignature { get; set; }
        public int RefundIfUndelivered { get; set; }
        public int SignatureMode { get; set; }
        public string Signatures { get; set; }
        public int AuditingMode { get; set; }
        public int DeductPercent { get; set; }
        public int CMOPID { get; set; }
        public int CTOPID { get; set; }
        public int UNOPID { get; set; }
        public int DefishingOPID { get; set; }
        public int RouterType { get; set; }
        public int CMGroupID { get; set; }
        public int CUGroupID { get; set; }
        public int CTGroupID { get; set; }
        public string CMextparms { get; set; }
        public string CUextparams { get; set; }
        public string CTextparams { get; set; }
        public int Status { get; set; }
        public int AccessCodeMode { get; set; }
        public int ExtnoExtensionMode { get; set; }
        public int FeeShortLength { get; set; }
        public int FeeLongLength { get; set; }
        public int BlackMode { get; set; }
        public int MCPM { get; set; }
        public string McExpression { get; set; }
        public int DiverterID { get; set; }
        public int ForceSignFlag { get; set; }
        public string ForceSign { get; set; }
        public int VerCodeMode { get; set; }
        public int ProvincialNetworkMode { get; set; }
        public int BalanceThreshold { get; set; }
        public string AlarmMobile { get; set; }

        /// <summary>
        /// 计费方式：1 预付费，2 后付费
        /// </summary>
        public string ChargerTypeText
        {
            // Only 2 maps to postpaid; 1 and every other value, including 0, show prepaid.
            get { return ChargeType == 2 ? "后付费" : "预付费"; }
        }

        /// <summary>
        /// 全局黑名单：1 启用，0 不启用
        /// </summary>
        public string BlackModeText
        {
            // Only 1 shows enabled; every other value shows not enabled.
            get { return BlackMode == 1 ? "启用" : "不启用"; }
        }
    }
}
