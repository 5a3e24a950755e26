/*
 * Plain data row for one customer, with totals in 厘.
 */
namespace Model
{
    /// <summary>
    /// 客户（GW_CLIENT）；TotalAmount 为已到账的充值总额，Balance 为其账号余额之和（厘）
    /// </summary>
    public class GwClient
    {
        public int Id { get; set; }
        public string ClientID { get; set; }
        public string Password { get; set; }
        public string ClientName { get; set; }
        public string Address { get; set; }
        public string Telephone { get; set; }
        public string Remark { get; set; }
        public string Agent { get; set; }
        public string PermissionData { get; set; }
        public string ParentId { get; set; }
        /// <summary>
        /// As long values these hold sums beyond int range: 3,000,000 yuan is 3,000,000,000 厘,
        /// above int.MaxValue.
        /// </summary>
        public long TotalAmount { get; set; }
        public long Balance { get; set; }

        /// <summary>
        /// 客户平台的登录账号，即客户账号
        /// </summary>
        public string Account
        {
            // Account has no setter and always returns ClientID, so changing ClientID changes the
            // login account.
            get { return ClientID; }
        }
    }
}
