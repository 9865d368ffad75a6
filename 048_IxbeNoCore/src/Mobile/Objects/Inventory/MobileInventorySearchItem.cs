using Kingdee.BOS.Core.CommonFilter;

namespace IxbeNo.Core.Mobile.Objects.Inventory
{
    /// <summary>
    /// 移动端库存查询条件的项
    /// </summary>
    public class MobileInventorySearchItem
    {
        /// <summary>
        /// 字段
        /// </summary>
        public string FieldKey { get; set; }
        /// <summary>
        /// 字段
        /// </summary>
        public string FieldName { get; set; }
        /// <summary>
        /// 比较方式
        /// </summary>
        public int Comparision { get; set; }
        /// <summary>
        /// 查询值
        /// </summary>
        public string SearchValue { get; set; }
    }
}
