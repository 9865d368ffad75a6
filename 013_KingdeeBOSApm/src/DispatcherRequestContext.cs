using System;

namespace Kingdee.BOS.Apm
{
    /// <summary>
    /// Container for a whole-request record; Clone deep-copies Request and would throw when Request
    /// is null.
    /// </summary>
    [Serializable()]
    public class DispatcherRequestContext : IDispatcherContext, ICloneable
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
                return MonitorType.PerformanceRequest;
            }
        }
        public DispatcherRequestContext(IDbInfo dbInfo)
        {
            this.DbInfo = dbInfo;
        }
        public PerformanceRequest Request { get; set; }

        public object Clone()
        {
            DispatcherRequestContext clone = (DispatcherRequestContext)this.MemberwiseClone();
            clone.Request = (PerformanceRequest)clone.Request.Clone();
            return clone;
        }
    }
}
