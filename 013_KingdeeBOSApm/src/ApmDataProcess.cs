/*
 * Builds trace contexts linked to their parent through the thread's LinkIds stack. It finishes
 * each one by deciding whether the record is kept and, if so, handing a copy to the queue
 * dispatcher. Per-request counts of dispatched records tighten the time threshold for non-SQL
 * records as a request grows. A request's count is removed when its root record finishes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Apm
{
    [Serializable()]
    internal class ApmDataProcess
    {
        private static readonly ConcurrentDictionary<string, int> _dictRequestCount = new ConcurrentDictionary<string, int>();
        /// <summary>
        /// Maps a request's record count to a minimum time in milliseconds: below 5000 records any
        /// positive time passes, below 6000 more than 50 ms, and below 7000 more than 100 ms.
        /// </summary>
        private static readonly Dictionary<int, int> _dictRequestCountCheck = new Dictionary<int, int>
        {
            {5000,0},
            {6000,50},
            {7000,100}
        };

        public static DispatcherSegmentContext CreateApmContext(string className, string methodName, string customData)
        {
            string parentId;
            // The current stack top is the new record's parent; an empty stack makes it a root
            // with an empty ParentId.
            if(!ApmConfig.Config.LinkIds.TryPeek(out parentId))
                parentId="";

            // ConcurrentStack enumerates top first, so Reverse lists ancestor ids root first:
            // after pushes of A then B, LinkIds is [A, B].
            PerformanceTraceData monitorData = new PerformanceTraceData()
            {
                FID = Guid.NewGuid().ToString(),
                PageId = ApmConfig.Config.PageId,
                RequestId = ApmConfig.Config.RequestId,
                ParentId = parentId,
                LinkIds = ApmConfig.Config.LinkIds.Select(a => (a)).Reverse().ToList(),
                BeginTime = DateTime.Now,
                ClassName = className,
                MethodName = methodName,
                FormId = ApmConfig.Config.FormId,
                FormName = ApmConfig.Config.FormName,
                OperateId = ApmConfig.Config.OperateId,
                OperateName = ApmConfig.Config.OperateName,
                Data = customData
            };
            // Pushed after the snapshot, so a record's LinkIds hold its ancestors but not itself;
            // the caller must pop this id when the call ends.
            ApmConfig.Config.LinkIds.Push(monitorData.FID);
            return new DispatcherSegmentContext()
            {
                DbInfo = ApmConfig.Config.DbInfo,
                MonitorId = ApmConfig.Config.TraceId,
                MonitorData = monitorData,
            };
        }

        public static void FinishApmLog(DispatcherSegmentContext ctxDispatcher,Action<DispatcherSegmentContext> afterAction=null ,AbstractApmInterceptor apmInterceptor=null)
        {
                // The time and flag changes below go to a deep copy, so the caller's context keeps
                // its original values.
                DispatcherSegmentContext actxDispatcher = (DispatcherSegmentContext)ctxDispatcher.Clone();
                IDispatcher dispatcher = null;
                if (actxDispatcher.MonitorData.EndTime == null && !actxDispatcher.MonitorData.IsHasApmCollecter)
                    actxDispatcher.MonitorData.EndTime = DateTime.Now;

                // Collector records keep the summed TimeConsuming set by ApmCollecter; other
                // records get EndTime minus BeginTime when no positive time was set.
                if (actxDispatcher.MonitorData.TimeConsuming <= 0 && !actxDispatcher.MonitorData.IsHasApmCollecter)
                    actxDispatcher.MonitorData.TimeConsuming = actxDispatcher.MonitorData.EndTime.Value.Subtract(ctxDispatcher.MonitorData.BeginTime).TotalMilliseconds;

                // True when the watcher no longer holds the record, either because the timeout
                // thread already dispatched it or because it was never registered.
                actxDispatcher.MonitorData.IsUpdate = ApmTaskWatcher.TryPopTask(ctxDispatcher.MonitorData.FID) == null;

                if (!ApmConfig.IsCanDelete(apmInterceptor,ctxDispatcher.DbInfo.DbId, ctxDispatcher.DbInfo.UserId + "", ctxDispatcher.MonitorId, actxDispatcher.MonitorData.TimeConsuming) && IsCanAddLog(actxDispatcher.MonitorData.TimeConsuming, apmInterceptor))                                                                                    
                {
                    // afterAction receives the copy before dispatch, so AfterExecute handlers can
                    // still change what is queued.
                    if(afterAction!=null)
                        afterAction(actxDispatcher);
                    dispatcher = ApgaldeRoHelper.GetQueueDispatcherInst();
                    dispatcher.Dispatch(actxDispatcher);
                    if (!_dictRequestCount.ContainsKey(ctxDispatcher.MonitorData.RequestId))
                    {
                        _dictRequestCount[ctxDispatcher.MonitorData.RequestId] = 0;
                    }
                    _dictRequestCount[ctxDispatcher.MonitorData.RequestId] = _dictRequestCount[ctxDispatcher.MonitorData.RequestId] + 1;
                }
                // A root record finishes last, so the request's count is no longer needed.
                if (string.IsNullOrEmpty(ctxDispatcher.MonitorData.ParentId) && ctxDispatcher.MonitorData.RequestId != null)
                {
                    int removedCount;
                    _dictRequestCount.TryRemove(ctxDispatcher.MonitorData.RequestId, out removedCount);
                }
        }
            /// <summary>
            /// SQL records and calls without an interceptor skip the throttle. Otherwise the
            /// current thread's request count chooses the rule. With 5500 records, a 30 ms call
            /// fails every rule and is dropped, while a 60 ms call passes the 6000 rule. From 7000
            /// records on, only calls over 1000 ms are kept.
            /// </summary>
            private static bool IsCanAddLog(double timeConSuming, AbstractApmInterceptor apmInterceptor = null) {
                if(apmInterceptor is StandardSqlIntercepter || apmInterceptor ==null)
                return true;

                int exceedMaxRequestCount = 0;
                if(ApmConfig.Config!=null && _dictRequestCount.ContainsKey(ApmConfig.Config.RequestId)){
                    exceedMaxRequestCount = _dictRequestCount[ApmConfig.Config.RequestId];
                }
                // Check all conditions in the dictionary
                bool isCanAdd = _dictRequestCountCheck.Any(item =>
                    exceedMaxRequestCount < item.Key && // Check request count
                    timeConSuming > item.Value);         // Check execution time

                if (isCanAdd)
                    return true;

                 if (timeConSuming > 1000)
                {
                    return true;
                }
            
                return false;
            }
        }
}
