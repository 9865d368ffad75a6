using System.Collections.Generic;

namespace Kingdee.BOS.Core.Warn.Message
{
    /// <summary>
    /// 预警消息设置的预警属性字段显示次序集合
    /// </summary>
    public class WarnDispayFieldOrderCollection :List<WarnDispayFieldOrder>
    {
        /// <summary>
        /// Ordered list of display-field entries for warning message settings.
        /// </summary>
        public WarnDispayFieldOrderCollection()
        {
        }
    }
    /// <summary>
    /// 预警消息设置的预警属性字段显示次序实体
    /// </summary>
    public class WarnDispayFieldOrder
    {
        /// <summary>
        /// 预警消息设置基础资料 ID 
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// 预警消息设置的字段名称
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// 预警消息设置的排序
        /// </summary>
        public int Seq { get; set; }
        /// <summary>
        /// 预警消息设置的显示顺序
        /// </summary>
        public string DisplayOrder { get; set; }
        /// <summary>
        /// Seq gives the sort position, and DisplayOrder holds the display order as text.
        /// </summary>
        public WarnDispayFieldOrder()
        {
        }
    }
}
