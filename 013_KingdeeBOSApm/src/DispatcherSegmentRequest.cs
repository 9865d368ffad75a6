/*
 * Dispatcher request for one trace record with its database info and monitor id; disposing it
 * disposes the record's data when present.
 */
using System;

namespace Kingdee.BOS.Apm
{
    [Serializable()]
    public class DispatcherSegmentRequest : IDispatcherRequest, IDisposable
    {
        public IDbInfo DbInfo
        {
            get;
            set;
        }
        public string MonitorId
        {
            get;
            set;
        }
        public PerformanceTraceData MonitorData
        {
            get; set;
        }
        public void Dispose()
        {
            if (MonitorData != null)
                this.MonitorData.Dispose();
        }
    }
}
