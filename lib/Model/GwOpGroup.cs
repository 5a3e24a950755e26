namespace Model
{
    /// <summary>
    /// 通道组（GW_OP_GROUP），GroupData 为通道与权重的 JSON 列表
    /// </summary>
    public class GwOpGroup
    {
        public int GroupID { get; set; }
        public string GroupName { get; set; }
        public string GroupData { get; set; }
    }
}
