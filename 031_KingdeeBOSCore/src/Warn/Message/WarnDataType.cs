namespace Kingdee.BOS.Core.Warn.Message
{
    /// <summary>
    /// Kind of data behind an alert row: a form data package or a report table. None is the default
    /// value 0.
    /// </summary>
    public enum WarnDataType
    {
        /// <summary>
        /// Default value 0 when no data source kind is set.
        /// </summary>
        None,
        /// <summary>
        /// 表单动态对象数据包
        /// </summary>
        DynamicObject,
        /// <summary>
        /// 报表数据表
        /// </summary>
        ReportTable
    }
}
