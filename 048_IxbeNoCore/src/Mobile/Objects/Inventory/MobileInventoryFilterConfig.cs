using System.Collections.Generic;

namespace IxbeNo.Core.Mobile.Objects.Inventory
{
    /// <summary>
    /// 移动端库存列表系统内置条件配置类
    /// </summary>
    public class MobileInventoryFilterConfig
    {
        /// <summary>
        /// 内置查询条件集合
        /// </summary>
        public List<MobileInventoryFilterConfigItem> FilterList { get; set; }
        /// <summary>
        /// 库存调整列表显示条数
        /// </summary>
        public int MaxShowLine { get; set; }
    }
}
