namespace Kingdee.BOS.Core.Report
{
    /// <summary>
    /// 打印类型
    /// </summary>
    public enum FormatType
    {
        /// <summary>
        /// 默认
        /// </summary>
        Default = 0,

        /// <summary>
        /// 版本一
        /// </summary>
        VersionOne = 1,
        ColumnValueFormat = 2
    }
}
