using System.Collections.Generic;

namespace IxbeNo.Core.Mobile.Objects.Inventory
{
    /// <summary>
    /// 移动端库存列表字段配置类
    /// </summary>
    public class MobileInventoryFieldConfig
    {
        /// <summary>
        /// 物料汇总-显示方案Id
        /// </summary>
        public string SumFieldSchemeId { get; set; }
        /// <summary>
        /// 物料明细-显示方案Id
        /// </summary>
        public string DetailFieldSchemeId { get; set; }
        /// <summary>
        /// 物料明细-默认Qty值字段
        /// </summary>
        public string DefaultQty { get; set; }
        /// <summary>
        /// 物料明细-默认单位
        /// </summary>
        public string DefaultUnit { get; set; }
        /// <summary>
        /// 汇总显示字段
        /// </summary>
        public List<MobileInventoryFieldConfigItem> SumField { get; set; }
        /// <summary>
        /// 明细显示字段
        /// </summary>
        public List<MobileInventoryFieldConfigItem> DetailField { get; set; }
        /// <summary>
        /// 汇总列表的默认排序
        /// </summary>
        public SortItem SumFieldSort { get; set; }
        /// <summary>
        /// 明细列表的默认排序
        /// </summary>
        public SortItem DetailFieldSort { get; set; }
    }
}
