/*
 * SQL interceptor whose proxy marks traces as Sql. While a trace is unfinished, it copies the
 * CommandText of any DbCommand argument into MonitorData.Data before the base handling. The second
 * constructor falls back to the default proxy when given null. FilterMethods exposes six
 * data-access helper names from a static array shared by all instances.
 */
using Kingdee.BOS.JSON;
using System.Data.Common;

namespace Kingdee.BOS.Apm
{
    public class StandardSqlIntercepter : AbstractApmInterceptor
    {
        /// <summary>
        ///  标准默认实例化
        /// </summary>
        public StandardSqlIntercepter()
            : base()
        {
            ApmEventsProxy = new StandardSqlApmEventProxy();
        }
        /// <summary>
        ///  标准默认实例化
        /// </summary>
        /// <param name="eventsProxy">自定义代理事接口实现类</param>
        public StandardSqlIntercepter(StandardSqlApmEventProxy eventsProxy)
            : base()
        {
            // Passing null gives the same result as the parameterless constructor.
            ApmEventsProxy = eventsProxy ?? new StandardSqlApmEventProxy();
        }
    }

    /// <summary>
    /// 业务代理类事件实现
    /// </summary>
    public class StandardSqlApmEventProxy : AbstractApmEventProxy
    {
        private static string[] _filterMethods = new string[] {
            "GetParameter","ReleaseParam","CreateConnection",
            "CreateCommand","CreateDataAdapter","ConvertTableFun" };

        /// <summary>
        /// 过滤方法名
        /// </summary>
        public override string[] FilterMethods
        {
            get { return _filterMethods; }
        }

        /// <summary>
        /// 执行方前事件
        /// </summary> 
        public override void BeforeExecute(BeforeExecuteApmEventArgs dataArg)
        {
            DispatcherSegmentContext dispatcherContext = dataArg.Ctx;
            dispatcherContext.MonitorData.LogType = PerformanceLogType.Sql;
            // For a finished trace, capture is skipped and Data keeps its current value.
            if (!dispatcherContext.MonitorData.IsFinished)
            {
                object[] args = dataArg.Invocation.Arguments;
                // The loop does not stop at the first match, so with two DbCommand arguments the
                // last one's text is kept.
                foreach (object arg in args)
                {
                    if (arg is DbCommand)
                    {
                        dispatcherContext.MonitorData.Data = ((DbCommand)arg).CommandText;
                    }
                }
            }
            base.BeforeExecute(dataArg);
        }
    }
}
