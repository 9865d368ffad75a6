/*
 * Static pass-through helpers that resolve the monitor request service for the context on each
 * call and hand it dispatcher requests, trace ids or traces. No state is held here.
 */
using System.Collections.Generic;
using Kingdee.BOS.Apm.Contracts;

namespace Kingdee.BOS.Apm.ServiceHelper
{
    public class MonitorRequestServiceHelper
    {
        public static void SendAsync(Context ctx, List<IDispatcherRequest> requests)
        {
            IMonitorRequestService service = ServiceFactory.GetMonitorRequestService(ctx);
            // The request list is passed without copying or checks, and no outcome comes back to
            // the caller.
            service.SendAsync(ctx, requests);
        }

        public static bool Send(Context ctx, List<IDispatcherRequest> requests)
        {
            IMonitorRequestService service = ServiceFactory.GetMonitorRequestService(ctx);
            // The bool comes straight from the service; this helper adds no retry or fallback.
            return service.Send(ctx, requests);
        }

        public static PerformanceDataView GetPerformaceTraceView(Context ctx, string traceId)
        {
            IMonitorRequestService service = ServiceFactory.GetMonitorRequestService(ctx);
            return service.GetPerformaceTraceView(ctx, traceId);
        }

        public static void SaveTrace(Context ctx, PerformanceTrace trace)
        {
            IMonitorRequestService service = ServiceFactory.GetMonitorRequestService(ctx);
            service.SaveTrace(ctx, trace);
        }
    }
}
