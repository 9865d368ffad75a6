/*
 * Carries PerformanceTraceData for dispatch; its fixed AppPerformance type makes the mapper copy
 * DbInfo, MonitorData and MonitorId into a DispatcherSegmentRequest. The interceptor proxies set
 * MonitorData fields through it.
 */
namespace Kingdee.BOS.Apm
{
    public partial class DispatcherSegmentContext : IDispatcherContext
    {
        public MonitorType MonitorType
        {
            get { return MonitorType.AppPerformance; }
        }
        /// <summary>
        /// 数据库连接信息
        /// </summary>
        public IDbInfo DbInfo { get; set; }

        /// <summary>
        /// 监控的数据Id
        /// </summary>
        public string MonitorId { get; set; }

        /// <summary>
        /// APM监控的数据
        /// </summary>
        public PerformanceTraceData MonitorData { get; set; }
    }
}
