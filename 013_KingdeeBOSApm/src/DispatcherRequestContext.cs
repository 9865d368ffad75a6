/*
 * Request-level dispatcher context. Clone copies the object and clones its PerformanceRequest too,
 * so the copy does not share it; Request must be set before cloning.
 */
using System;

namespace Kingdee.BOS.Apm
{
    [Serializable()]
    public partial class DispatcherRequestContext : IDispatcherContext, ICloneable
    {
        public DispatcherRequestContext(IDbInfo dbInfo)
        {
            this.DbInfo = dbInfo;
        }

        public object Clone()
        {
            DispatcherRequestContext clone = (DispatcherRequestContext)this.MemberwiseClone();
            clone.Request = (PerformanceRequest)clone.Request.Clone();
            return clone;
        }
    }
}
