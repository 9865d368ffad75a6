/*
 * Event data passed to AbstractApmEventProxy hooks: a view of the intercepted call plus its trace
 * context, with a Cancel flag for BeforeExecute.
 */
using System;
using System.Reflection;

namespace Kingdee.BOS.Apm
{
    /// <summary>
    /// Holds the members of the Castle IInvocation for the hooks; the setters are internal, so code
    /// outside the assembly cannot reassign them.
    /// </summary>
    public class ApmInvocation
    {
        public object[] Arguments { get; internal set; }

        public Type[] GenericArguments { get; internal set; }

        public object InvocationTarget { get; internal set; }

        public MethodInfo Method { get; internal set; }

        public MethodInfo MethodInvocationTarget { get; internal set; }

        public object Proxy { get; internal set; }

        public Type TargetType { get; internal set; }
        internal ApmInvocation(object[] arguments, Type[] genericArguments, object invocationTarget, MethodInfo method, MethodInfo methodInvocationTarget, object proxy, Type targetType)
        {
            this.Arguments = arguments;
            this.GenericArguments = genericArguments;
            this.InvocationTarget = invocationTarget;
            this.Method = method;
            this.MethodInvocationTarget = methodInvocationTarget;
            this.Proxy = proxy;
            this.TargetType = targetType;
        }
    }
    public class BeforeExecuteApmEventArgs : EventArgs
    {
        public BeforeExecuteApmEventArgs(DispatcherSegmentContext ctx, ApmInvocation invocation)
        {
            Ctx = ctx;
            Invocation = invocation;
        }
        public DispatcherSegmentContext Ctx { get; set; }
        public ApmInvocation Invocation { get;  set; }
        /// <summary>
        /// Setting it in BeforeExecute makes the interceptor run the target without registering the
        /// record with the watcher; the record is still finished afterwards.
        /// </summary>
        public bool Cancel { get; set; }
    }

    public class AfterExecuteApmEventArgs : EventArgs
    {
        public AfterExecuteApmEventArgs(DispatcherSegmentContext ctx, ApmInvocation invocation)
        {
            Ctx = ctx;
            Invocation = invocation;
        }
        /// <summary>
        /// In AfterExecute this is the copy made by FinishApmLog, not the context created before
        /// the call.
        /// </summary>
        public DispatcherSegmentContext Ctx
        {
            get; set;
        }
        public ApmInvocation Invocation { get; set; }
        public bool Cancel { get; set; }
    }
}
