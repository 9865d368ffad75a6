// Stand-in for the APM application server's service implementations, which are not in the tree: 024's ServiceFactory
// names them as "Kingdee.BOS.Apm.App.Core.MonitorRequestService,Kingdee.BOS.Apm.App.Core" and
// "Kingdee.BOS.Apm.App.Core.DataLog.DataLogService,Kingdee.BOS.Apm.App.Core". The monitoring server and its database
// are outside: requests and traces are kept in this process; the data-change log has no store, so it has no changes.
using System.Collections.Concurrent;
using System.Collections.Generic;
using Kingdee.BOS.Apm.Contracts;
using Kingdee.BOS.Apm.Contracts.DataLog;
using Kingdee.BOS.Apm.DataChange;

namespace Kingdee.BOS.Apm.App.Core
{
    public class MonitorRequestService : IMonitorRequestService
    {
        static readonly ConcurrentQueue<IDispatcherRequest> received = new ConcurrentQueue<IDispatcherRequest>();
        static readonly ConcurrentDictionary<string, PerformanceTrace> traces = new ConcurrentDictionary<string, PerformanceTrace>();

        public void SendAsync(Context ctx, List<IDispatcherRequest> requests)
        {
            Send(ctx, requests);
        }

        public bool Send(Context ctx, List<IDispatcherRequest> requests)
        {
            if (requests == null) return false;
            foreach (var request in requests) received.Enqueue(request);
            return true;
        }

        public PerformanceDataView GetPerformaceTraceView(Context ctx, string traceId)
        {
            return traces.ContainsKey(traceId ?? "") ? new PerformanceDataView() : null;
        }

        public void SaveTrace(Context ctx, PerformanceTrace trace)
        {
            if (trace != null && trace.TraceId != null) traces[trace.TraceId] = trace;
        }
    }
}

namespace Kingdee.BOS.Apm.App.Core.DataLog
{
    public class DataLogService : IDataLogService
    {
        public DataLogDiff CalculateDiffData(Context ctx, string formId, string dataId, long batchId)
        {
            return new DataLogDiff(batchId, dataId);
        }

        public DataLogDiff CalculateDiffData(Context ctx, string formId, string dataId, long curBatchId, long preBatchId)
        {
            return new DataLogDiff(curBatchId, dataId);
        }

        public DataLogDiff CalculateDiffData(Context ctx, string formId, string dataId, long curBatchId, long preBatchId, bool isBackData)
        {
            return new DataLogDiff(curBatchId, dataId);
        }

        public DataLogMonitor GetMonitorTableName(Context ctx, string formId)
        {
            return new DataLogMonitor { Enabled = false };
        }

        public void GenBackupTable(Context ctx, string wholeTable, string diffTable, string formId)
        {
        }
    }
}
