/*
 * Dispatcher request pairing a PerformanceRequest with its database info; the parameterless
 * constructor leaves both unset.
 */
using System;

namespace Kingdee.BOS.Apm
{
    [Serializable()]
    public class DispatcherPerformanceRequest : IDispatcherRequest
    {
        public DispatcherPerformanceRequest()
        {
        }
        public DispatcherPerformanceRequest(IDbInfo dbInfo)
        {
            this.DbInfo = dbInfo;
        }

        public IDbInfo DbInfo
        {
            get;
            set;
        }
        public PerformanceRequest Request
        {
            get;
            set;
        }
    }
}
