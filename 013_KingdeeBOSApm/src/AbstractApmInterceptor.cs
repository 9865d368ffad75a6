/*
 * Wraps each intercepted call in a performance trace record. If the thread's ApmConfig is missing,
 * filtered or has no request id, or the method is in the event proxy's FilterMethods, or the form
 * is BOS_APMLogShow, the call runs untouched. Otherwise a trace context is created, which pushes
 * its id onto the thread's LinkIds stack. The event proxy's BeforeExecute hook runs, the context
 * is registered with ApmTaskWatcher, and the target runs. When a context exists, the finally block
 * completes it, either into the thread's ApmCollecter or through ApmDataProcess.FinishApmLog with
 * the AfterExecute hook, and then pops the LinkIds entry.
 */
using Castle.DynamicProxy;
using System;
using System.Linq;
using System.Reflection;

namespace Kingdee.BOS.Apm
{
    public abstract class AbstractApmInterceptor : IInterceptor
    {
        public virtual void Intercept(IInvocation invocation)
        {
            // StartCheckThread returns at once after its first start, so calling it on every call
            // only ensures the timeout thread exists.
            ApmTaskWatcher.StartCheckThread();
            var method = invocation.Method.Name;

            DispatcherSegmentContext ctxDispatcher = null;
            ApmInvocation apmInvocation = null;

            // Tells the finally block whether the target was already invoked: if trace setup fails
            // before it is set, the finally block still runs the target, so a setup failure does
            // not skip the real call.
            bool hasProceed = false;
            try
            {
                if (ApmConfig.Config == null || ApmConfig.Config.FilterLog ||string.IsNullOrEmpty(ApmConfig.Config.RequestId) || (this.ApmEventsProxy != null && this.ApmEventsProxy.FilterMethods!=null && this.ApmEventsProxy.FilterMethods.Contains(method)) || ApmConfig.Config.FormId == "BOS_APMLogShow")
                {
                    hasProceed = true;
                    invocation.Proceed();
                    return;
                }
                try
                {
                    apmInvocation = new ApmInvocation(invocation.Arguments, invocation.GenericArguments, invocation.InvocationTarget, invocation.Method, invocation.MethodInvocationTarget, invocation.Proxy, invocation.TargetType);

                    ctxDispatcher = ApmDataProcess.CreateApmContext(invocation.TargetType.FullName, method, null);
                    if (this.ApmEventsProxy != null)
                    {
                        BeforeExecuteApmEventArgs dataArg = new BeforeExecuteApmEventArgs(ctxDispatcher, apmInvocation);
                        ApmEventsProxy.BeforeExecute(dataArg);
                        // Cancel only skips watcher registration: the context already exists and
                        // its id is on LinkIds, so the finally block still finishes the record and
                        // pops the id.
                        if (dataArg.Cancel)
                        {
                            hasProceed = true;
                            invocation.Proceed();
                            return;
                        }
                    }
                    // Contexts owned by the collector stay out of the watcher, so the timeout
                    // thread does not dispatch them early.
                    if (ctxDispatcher.MonitorData != null && !ctxDispatcher.MonitorData.IsHasApmCollecter)
                        ApmTaskWatcher.AddTask(ctxDispatcher);
                    hasProceed = true;
                }
                catch (Exception ex)
                {
                }
                if (hasProceed)
                    invocation.Proceed();
            }
            catch (System.TypeAccessException ex)
            {
                // When a TypeAccessException reaches here, a method named after the called one
                // plus "_callback" is invoked on the real target instead, and its result becomes
                // the return value.
                Type currtype = invocation.InvocationTarget.GetType();
                var insMethod = currtype.GetMethod(invocation.Method.Name + "_callback", BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                invocation.ReturnValue = insMethod.Invoke(invocation.InvocationTarget, invocation.Arguments);
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                if (!hasProceed)
                    invocation.Proceed();
                try
                {
                    if (ctxDispatcher != null && ApmConfig.Config != null && ctxDispatcher.MonitorData != null && ApmConfig.Config.LinkIds != null)
                    {
                        if (ctxDispatcher.MonitorData.IsHasApmCollecter)
                        {
                            if (ApmConfig.Config.ApmCollecter == null)
                                ApmConfig.Config.ApmCollecter = new ApmCollecter();

                            ApmConfig.Config.ApmCollecter.AddTask(ctxDispatcher);
                        }
                        else
                            ApmDataProcess.FinishApmLog(ctxDispatcher,  ctxEnd =>
                            {
                                if (ApmEventsProxy != null)
                                {
                                    AfterExecuteApmEventArgs dataArg = new AfterExecuteApmEventArgs(ctxEnd, apmInvocation);
                                    ApmEventsProxy.AfterExecute(dataArg);
                                }
                            }, this);

                        // Pops the id CreateApmContext pushed, whichever branch finished the
                        // record, so the next sibling call gets the right parent.
                        ApmConfig.Config.LinkIds.TryPop(out string fid);
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }
        public virtual AbstractApmEventProxy ApmEventsProxy { get; set; }
    }

    public abstract class AbstractApmEventProxy
    {
        public virtual string[] FilterMethods { get; set; }
        public virtual void BeforeExecute(BeforeExecuteApmEventArgs dataArg)
        {
        }

        public virtual void AfterExecute(AfterExecuteApmEventArgs dataArg)
        {
        }
    }
}
