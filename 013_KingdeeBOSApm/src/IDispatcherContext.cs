using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Apm
{
    /// <summary>
    /// APM调度上下文
    /// </summary>
    public interface IDispatcherContext
    {
        /// <summary>
        /// Database and user details that the mapper copies onto the request.
        /// </summary>
        IDbInfo DbInfo { get; set; }

        /// <summary>
        /// 监控的数据Id
        /// </summary>
        string MonitorId { get; set; }

        /// <summary>
        /// 监控的数据类型
        /// </summary>
        MonitorType MonitorType { get; }
    }
}
