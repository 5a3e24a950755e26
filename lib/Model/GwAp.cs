/*
 * Plain data row for one access point of GW_AP.
 */
namespace Model
{
    /// <summary>
    /// 接入点（GW_AP），AlarmData 为告警门限 JSON
    /// </summary>
    public class GwAp
    {
        public int ApID { get; set; }
        public string ApName { get; set; }
        public int ApPort { get; set; }
        public string AccessCode { get; set; }
        public string CMSegments { get; set; }
        public string UNSegments { get; set; }
        public string CTSegments { get; set; }
        /// <summary>
        /// AlarmData stays raw JSON text; its readers parse it.
        /// </summary>
        public string AlarmData { get; set; }
    }
}
