/*
 * Describes one warning solution: its IDs and the form metadata for its data source and detail
 * display set. The two BusinessInfo properties are read-only views derived from the matching
 * FormMetadata, so setting the metadata is the only way to change them, and they give null while
 * it is unset.
 */
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Core.Warn
{
    /// <summary>
    /// 方案信息
    /// </summary>
    public class WarnSolutionInfo
    {
        /// <summary>
        /// 预警Id值
        /// </summary>
        public string WarnId { get; set; }
        /// <summary>
        /// 预警对象
        /// 类型ID
        /// </summary>
        public string WarnObject { get; set; }
        /// <summary>
        /// 预警明细数据源表单ID
        /// 类型ID
        /// </summary>
        public string DataSourceId { get; set; }
        /// <summary>
        /// 预警明细设置方案
        /// </summary>
        public long WarnDetailShowSetId { get; set; }
        /// <summary>
        /// 参数栏FormMetadata
        /// </summary>
        public FormMetadata DataSourceFormMetadata { get; set; }
        /// <summary>
        /// 参数栏BusinessInfo
        /// </summary>
        public BusinessInfo DataSourceBusinessInfo
        {
            get
            {
                // Reads through to the metadata each time, so replacing DataSourceFormMetadata
                // changes the result at once.
                if (this.DataSourceFormMetadata != null)
                {
                    return this.DataSourceFormMetadata.BusinessInfo;
                }
                return default(BusinessInfo);
            }
        }
        /// <summary>
        /// 唯一方案参数栏
        /// </summary>
        public FormMetadata WarnDetailShowSetMetadata { get; set; }
        /// <summary>
        /// 数据显示列表信息
        /// </summary>
        public BusinessInfo WarnDetailShowSetBusinessInfo
        {
            get
            {
                // Same read-through pattern for the detail display set.
                if (this.WarnDetailShowSetMetadata != null)
                {
                    return this.WarnDetailShowSetMetadata.BusinessInfo;
                }
                return default(BusinessInfo);
            }
        }
    }
}
