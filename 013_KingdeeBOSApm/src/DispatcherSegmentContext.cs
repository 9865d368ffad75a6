using System;

namespace Kingdee.BOS.Apm
{
    /// <summary>
    /// Container for one timed call. Clone deep-copies MonitorData, so changes to a clone's record
    /// do not reach the original; MonitorData must not be null.
    /// </summary>
    [Serializable()]
    public class DispatcherSegmentContext : IDispatcherContext, ICloneable
    {
        public IDbInfo DbInfo
        {
            get; set;
        }

        public string MonitorId
        {
            get;
            set;
        }
        public MonitorType MonitorType
        {
            get
            {
                return MonitorType.AppPerformance;
            }
        }
        public PerformanceTraceData MonitorData { get; set; }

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
