/*
 * Wraps a PerformanceRequest for dispatch. Its fixed MonitorType makes the mapper build a
 * DispatcherPerformanceRequest from DbInfo and Request; MonitorId is not copied.
 */
namespace Kingdee.BOS.Apm
{
    public partial class DispatcherRequestContext : IDispatcherContext
    {
        public PerformanceRequest Request { get; set; }

        /// <summary>
        /// 监控的数据Id
        /// </summary>
        public string MonitorId { get; set; }

        /// <summary>
        /// 监控的日志类型
        /// </summary>
        public MonitorType MonitorType
        {
            get { return MonitorType.PerformanceRequest; }
        }

        /// <summary>
        /// 数据库连接信息
        /// </summary>
        public IDbInfo DbInfo { get; set; }
    }
}
