/*
 * Per-call dispatcher context. Clone also clones MonitorData, letting ApmDataProcess.FinishApmLog
 * edit a copy's times without touching the original.
 */
using System;

namespace Kingdee.BOS.Apm
{
    [Serializable()]
    public partial class DispatcherSegmentContext : IDispatcherContext, ICloneable
    {
        public object Clone()
        {
            DispatcherSegmentContext clone = (DispatcherSegmentContext)this.MemberwiseClone();
            clone.MonitorData = (PerformanceTraceData)this.MonitorData.Clone();
            return clone;
        }
        public DispatcherSegmentContext()
        {
        }
    }
}
