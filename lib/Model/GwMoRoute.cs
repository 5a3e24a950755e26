namespace Model
{
    /// <summary>
    /// 上行路由（GW_MO_ROUTE）：从通道 OpID 收到、发往上行接入号 AccessCode 的上行短信交给账号 SpID；
    /// IsManual 为 1 的是手工添加的路由，0 的由同步按账号的接入号与通道生成
    /// </summary>
    public class GwMoRoute
    {
        public int RouteID { get; set; }
        public int OpID { get; set; }
        public string AccessCode { get; set; }
        public int Priority { get; set; }
        public string SpID { get; set; }
        public int IsManual { get; set; }

        /// <summary>
        /// 优先级的显示名称
        /// </summary>
        public string PriorityName
        {
            get { return Priority <= 0 ? "普通" : "优先级" + Priority; }
        }
    }
}
