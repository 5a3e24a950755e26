/*
 * Property bag for one row of GW_DIVERTER_ITEM. GwDiverterDao.LoadItemList fills it, and
 * UpdateInfo writes it back in the same field order as the table's columns.
 */
namespace Dao
{
    /// <summary>
    /// 导流规则项（GW_DIVERTER_ITEM）：Mode 1 关键字，2 字数，3 号段，4 省份；移动、联通、电信各自的导流通道与扩展号
    /// </summary>
    public class GwDiverterItem
    {
        public int Mode { get; set; }
        public string Keywords { get; set; }
        /// <summary>
        /// Together with SmMaxLength, this sets the message-length bounds; both read as 0 when the
        /// column is null.
        /// </summary>
        public int SmMinLength { get; set; }
        public int SmMaxLength { get; set; }
        public string Segments { get; set; }
        public string Province { get; set; }
        public int ExtNoMode { get; set; }
        public int CMOPID { get; set; }
        public int CUOPID { get; set; }
        public int CTOPID { get; set; }
        public string CMExtNo { get; set; }
        public string CUExtNo { get; set; }
        public string CTExtNo { get; set; }
        public string CMExtParams { get; set; }
        public string CUExtParams { get; set; }
        public string CTExtParams { get; set; }
    }
}
