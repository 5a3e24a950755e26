namespace Model
{
    /// <summary>
    /// 网关当前设置（GW_SETTING），SmsProfile 为 JSON，含下行地址 MTURL
    /// </summary>
    public class GwSetting
    {
        public int SettingID { get; set; }
        /// <summary>
        /// Raw JSON text. Parsing it is left to the caller.
        /// </summary>
        public string SmsProfile { get; set; }
    }
}
