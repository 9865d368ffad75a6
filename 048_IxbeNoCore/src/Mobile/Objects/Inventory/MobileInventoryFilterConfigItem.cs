namespace IxbeNo.Core.Mobile.Objects.Inventory
{
    /// <summary>
    /// 移动端库存列表查询系统内置条件的配置类
    /// </summary>
    public class MobileInventoryFilterConfigItem
    {
        /// <summary>
        /// 查询key
        /// </summary>
        public string FilterKey { get; set; }
        /// <summary>
        /// cvalue
        /// </summary>
        public string FilterValue { get; set; }
        /// <summary>
        /// 字段名
        /// </summary>
        public string FilterField { get; set; }
        /// <summary>
        /// 是否启用
        /// </summary>
        public bool IsEnable { get; set; }
    }
}
