using System;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    /// <summary>
    /// 表格自适应方式
    /// </summary>
    [Serializable]
    public enum TableSizeType
    {
        /// <summary>
        /// 自适应
        /// </summary>
        AutoSize = 0,
        /// <summary>
        /// 绝对值
        /// </summary>
        Absolute = 1,
        /// <summary>
        /// 百分比
        /// </summary>
        Percent = 2
    }
}
