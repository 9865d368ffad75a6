using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Mobile.Metadata.ControlDataEntity
{
    /// <summary>
    /// 区域图 图形分类数据详情
    /// </summary>
    public class ChartDataDetail
    {
        /// <summary>
        /// 分类名称
        /// </summary>
        public string categoryName { get; set; }
        /// <summary>
        /// 分类值
        /// </summary>
        public decimal categoryvalue { get; set; }

        /// <summary>
        /// 显示值
        /// </summary>
        public string displayValue { get; set; }

        /// <summary>
        /// 预留，提示文本
        /// </summary>
         public string toolText { get; set; }
    }
}
