/*
 * Turns a dispatch context into the matching serializable request, chosen by MonitorType, and
 * copies DbInfo and the payload by reference. AsyncQueueDispatcher.Dispatch calls it and rejects
 * contexts that map to null.
 */
using Kingdee.BOS.Apm.DataChange;

namespace Kingdee.BOS.Apm
{
    public class DispatcherContextMapper
    {
        public IDispatcherRequest Map(IDispatcherContext dispatcherContext)
        {
            // Each branch casts to a concrete context class, so a context that reports this
            // MonitorType from another class throws InvalidCastException. Only the segment branch
            // copies MonitorId.
            if (dispatcherContext.MonitorType == MonitorType.DataChanged)
            {
                return new DispatcherDataChangeRequest(dispatcherContext.DbInfo)
                {
                    DataChangeEntity = ((DispatcherDataChangeContext)dispatcherContext).DataChangeEntity
                };
            }
            else if (dispatcherContext.MonitorType == MonitorType.AppPerformance)
            {
                return new DispatcherSegmentRequest()
                {
                    DbInfo = dispatcherContext.DbInfo,
                    MonitorData = ((DispatcherSegmentContext)dispatcherContext).MonitorData,
                    MonitorId = dispatcherContext.MonitorId
                };
            }
            else if (dispatcherContext.MonitorType == MonitorType.PerformanceRequest)
            {
                return new DispatcherPerformanceRequest(dispatcherContext.DbInfo)
                {
                    Request = ((DispatcherRequestContext)dispatcherContext).Request
                };
            }
            // Any other MonitorType value gives null.
            return null;
        }
    }
}
