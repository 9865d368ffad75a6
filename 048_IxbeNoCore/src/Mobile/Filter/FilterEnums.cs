namespace IxbeNo.Core.Mobile.Filter
{
    /// <summary>
    /// 单据过滤枚举
    /// </summary>
    public class FilterEnums
    {
        /// <summary>
        /// 设计器使用的过滤分组项
        /// </summary>
        public enum FilterGroup
        {
            /// <summary>
            /// 日期区域
            /// </summary>
            Date = 0,

            /// <summary>
            /// 字段标识为status的单据状态
            /// </summary>
            DocumentStatus = 1,

            /// <summary>
            /// 流程状态
            /// </summary>
            Process = 2,

            /// <summary>
            /// 单据类型
            /// </summary>
            DocType = 3
        }
    }
}
