using Kingdee.BOS.Core.CommonFilter;

namespace IxbeNo.Core.Mobile.Objects
{
    /// <summary>
    /// 排序字段信息
    /// </summary>
    public class SortItem
    {
        /// <summary>
        /// 排序字段
        /// </summary>
        public string SortField { get; set; }
        /// <summary>
        /// 排序方式
        /// </summary>
        public Enu_SortType SortType { get; set; }
    }
}
