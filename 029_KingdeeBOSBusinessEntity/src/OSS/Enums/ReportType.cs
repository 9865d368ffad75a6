namespace Kingdee.BOS.BusinessEntity.OSS.Enums
{
    /// <summary>
    /// None = 0 is the default. OSSLogStreamMonitor is 1.
    /// </summary>
    public enum ReportType
    {
        /// <summary>
        /// 空
        /// </summary>
        None,
        /// <summary>
        /// OSS日志流监控
        /// </summary>
        OSSLogStreamMonitor
    }
}
