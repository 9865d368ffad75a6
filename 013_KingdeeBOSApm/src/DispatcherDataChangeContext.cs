/*
 * Context for data-change logging. Its fixed MonitorType of DataChanged makes the mapper wrap
 * DataChangeEntity in a DispatcherDataChangeRequest. The constructor creates an empty entity so
 * callers can fill it in at once. The mapper copies the reference, so later edits to the entity
 * show in the queued request.
 */
using Kingdee.BOS.Apm.DataChange;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Apm
{
    /// <summary>
    /// 变更日志调度上下文对象
    /// </summary>
    public class DispatcherDataChangeContext : IDispatcherContext
    {
        /// <summary>
        /// 数据库连接信息
        /// </summary>
        public IDbInfo DbInfo { get; set; }

        public string MonitorId { get; set; }
        /// <summary>
        /// 监控的日志类型
        /// </summary>
        public MonitorType MonitorType
        {
            get { return MonitorType.DataChanged; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dbInfo">数据库连接信息对象</param>
        public DispatcherDataChangeContext(IDbInfo dbInfo)
        {
            this.DbInfo = dbInfo;
            this.DataChangeEntity = new DataChangeEntity();
        }

        /// <summary>
        /// 数据变更实体对象
        /// </summary>
        public DataChangeEntity DataChangeEntity
        {
            get; set;
        }
    }
}
