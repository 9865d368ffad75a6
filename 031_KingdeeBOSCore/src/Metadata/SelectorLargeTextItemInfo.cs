/*
 * Describes a selector item for a large-text database field, whose property type is set at
 * construction to a byte array rather than a string.
 */
using System;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 数据库大文本选择器属性辅助类
    /// </summary>
    public class SelectorLargeTextItemInfo : SelectorItemInfo
    {
        #region Property
        /// <summary>
        /// 属性类型
        /// </summary>
        public Type PropertyType { get; set; }

        #endregion

        #region Constructor
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key">Key</param>
        public SelectorLargeTextItemInfo(string key)
            : base(key)
        {
            this.PropertyType = typeof(byte[]);
        }
        #endregion
    }
}
