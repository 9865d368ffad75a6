using System;

namespace Kingdee.BOS.WinForm.CommonFilter
{
    /// <summary>
    /// 显示类型
    /// </summary>
    [Serializable]
    [Flags]
    public enum CommonFilterPanelShowType
    {
        /// <summary>
        /// 显示"高级查询"
        /// </summary>
        ShowFilterAdvancePanel = 1,
        /// <summary>
        /// 显示"排序"
        /// </summary>
        ShowFilterSortPanel = 2,
        /// <summary>
        /// 显示"统计"
        /// </summary>
        ShowFilterSummaryPanel = 4,
        /// <summary>
        /// 显示"列表自定义"
        /// </summary>
        ShowFilterCustomPanel = 8,
        /// <summary>
        /// 显示"过滤列配置"
        /// </summary>
        ShowFilterVisiblePanel = 16,
    }
}
