namespace IxbeNo.Core.Mobile.Objects.Inventory
{
    /// <summary>
    /// 移动端库存列表字段的配置类
    /// </summary>
    public class MobileInventoryFieldConfigItem
    {
        /// <summary>
        /// 字段序号
        /// </summary>
        public int Seq { get; set; }
        /// <summary>
        /// 字段标识
        /// </summary>
        public string FieldKey { get; set; }
        /// <summary>
        /// 字段名
        /// </summary>
        public string FieldName { get; set; }
        /// <summary>
        /// 是否可见
        /// </summary>
        public bool IsVisible { get; set; }
    }
}
