/*
 * Interceptor for application services. Its constructors only choose which event proxy is
 * installed, and the parameterless one uses StandardServiceApmEventProxy. That proxy marks each
 * trace as App before the base handling runs, and exposes three accessor names through
 * FilterMethods.
 */
using Kingdee.BOS.JSON;
using System;

namespace Kingdee.BOS.Apm
{
    [Serializable]
    public class StandardServiceInterceptor : AbstractApmInterceptor
    {
        /// <summary>
        ///  标准默认实例化
        /// </summary>
        public StandardServiceInterceptor()
            : base()
        {
            ApmEventsProxy = new StandardServiceApmEventProxy();
        }
        /// <summary>
        /// 事件的代理实例，我们将通过代理实例统一的进入到代理类中进行拦截
        /// </summary>
        /// <param name="eventsProxy">自定义代理事件类,需要缴纳或继承自<see cref="AbstractApmEventProxy"/></param>
        public StandardServiceInterceptor(AbstractApmEventProxy eventsProxy)
             : base()
        {
            // The given proxy is stored as is, with no default when it is null, unlike
            // StandardSqlIntercepter.
            ApmEventsProxy = eventsProxy;
        }
    }


    /// <summary>
    /// 业务代理类事件实现
    /// </summary>
    public class StandardServiceApmEventProxy : AbstractApmEventProxy
    {
        /// <summary>
        /// Static array shared by every proxy instance; FilterMethods returns this same array, so
        /// changing an element affects all of them.
        /// </summary>
        private static string[] _filterMethods = new string[] { "set_Validation", "get_EntityKey", "set_EntityKey"
        };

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
            // LogType is set before base.BeforeExecute so the base handling already sees App.
            dataArg.Ctx.MonitorData.LogType = PerformanceLogType.App;
            base.BeforeExecute(dataArg);
        }
    }
}
