using System.Diagnostics.CodeAnalysis;

namespace Kingdee.BOS.TextDiff
{
    /// <summary>
    /// 差异片段状态定义. 
    /// 这个只是一个逻辑概念
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
    public enum DiffResultSpanStatus
    {
        /// <summary>
        /// 没有变化
        /// </summary>
        NoChange,
        /// <summary>
        /// 替换掉原状态, 直接替换
        /// </summary>
        Replace,
        /// <summary>
        /// 删除原状态
        /// </summary>
        DeleteSource,
        /// <summary>
        /// 添加新的状态
        /// </summary>
        AddDestination
    }
}
