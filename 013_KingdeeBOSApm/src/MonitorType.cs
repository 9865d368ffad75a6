namespace Kingdee.BOS.Apm
{
    /// <summary>
    /// 监控的数据类型
    /// </summary>
    public enum MonitorType
    {
        /// <summary>
        /// 数据变更
        /// </summary>
        DataChanged = 0,
        /// <summary>
        /// 应用性能
        /// </summary>
        AppPerformance = 1,
        /// <summary>
        /// 请求注册
        /// </summary>
        PerformanceRequest = 2
    }
}
