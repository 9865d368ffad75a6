/*
 * Web form interceptor whose proxy marks traces as Web and sets IsHasApmCollecter when the
 * intercepted method is FormatCellValue or OnFormatRowConditions. The constructors only choose the
 * proxy, and a custom proxy is stored without a null fallback. Six form-method names are exposed
 * as FilterMethods from a static array shared by all instances.
 */
using Kingdee.BOS.JSON;
using System;

namespace Kingdee.BOS.Apm
{
    public class StandardWebIntercepter : AbstractApmInterceptor
    {
        /// <summary>
        ///  标准默认实例化
        /// </summary>
        public StandardWebIntercepter()
            : base()
        {
            ApmEventsProxy = new StandardWebApmEventProxy();
        }
        /// <summary>
        /// 事件的代理实例，我们将通过代理实例统一的进入到代理类中进行拦截
        /// </summary>
        /// <param name="eventsProxy">自定义代理事件类,需要缴纳或继承自<see cref="AbstractApmEventProxy"/></param>
        public StandardWebIntercepter(AbstractApmEventProxy eventsProxy)
             : base()
        {
            ApmEventsProxy = eventsProxy;
        }
    }

    /// <summary>
    /// 业务代理类事件实现
    /// </summary>
    public class StandardWebApmEventProxy : AbstractApmEventProxy
    {
        private static string[] _filterMethods = new string[] { "get_Model", "get_View", "GetFormTitle","BeforeControlDataBinder"
        ,"InvokePluginMethod", "BeforeEntryRowDataBinder"};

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
            dataArg.Ctx.MonitorData.LogType = PerformanceLogType.Web;
            // Ordinal ignore-case comparison, so "formatcellvalue" also matches. For other
            // methods, IsHasApmCollecter keeps its previous value rather than being reset to
            // false.
            if (String.Equals(dataArg.Invocation.Method.Name, "FormatCellValue", StringComparison.OrdinalIgnoreCase)
                || String.Equals(dataArg.Invocation.Method.Name, "OnFormatRowConditions", StringComparison.OrdinalIgnoreCase))
            {
                dataArg.Ctx.MonitorData.IsHasApmCollecter = true;
            }
            base.BeforeExecute(dataArg);
        }
    }
}
