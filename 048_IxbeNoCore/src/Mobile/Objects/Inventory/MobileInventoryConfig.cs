using Kingdee.BOS.Core.List;
using System;

namespace IxbeNo.Core.Mobile.Objects.Inventory
{
    /// <summary>
    /// 移动端库存列表的配置类
    /// </summary>
    public class MobileInventoryConfig
    {
        /// <summary>
        /// App版本 -1:旧版本  1:新版本  2:2.0版本
        /// </summary>
        public int AppVesion { get; set; }
        /// <summary>
        /// 是否合并明细
        /// </summary>
        public bool IsMergeDetail { get; set; }
        /// <summary>
        /// 方案默认配置修改日期
        /// </summary>
        public DateTime DefConfigUpdateTime { get; set; }
        /// <summary>
        /// 列表显示类容配置
        /// </summary>
        public MobileInventoryFieldConfig FieldConfig { get; set; }
        /// <summary>
        /// 列表系统内置查询条件配置
        /// </summary>
        public MobileInventoryFilterConfig FilterConfig { get; set; }

        /// <summary>
        /// 构造
        /// </summary>
        public MobileInventoryConfig()
        {
            // The constructor defaults to 2, which the comment above lists as the 2.0 version.
            // FieldConfig and FilterConfig stay null until assigned, so readers must handle their
            // absence.
            AppVesion = 2;
        }
    }
}
