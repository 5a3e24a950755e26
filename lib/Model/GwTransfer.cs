/*
 * Maps one ported-number row, read and written by GwTransferDao.
 */
namespace Model
{
    /// <summary>
    /// 终端转移号码（GW_TRANSFER），Operator 为转入的运营商
    /// </summary>
    public class GwTransfer
    {
        public int Id { get; set; }
        public string Mobile { get; set; }
        public string Operator { get; set; }
    }
}
