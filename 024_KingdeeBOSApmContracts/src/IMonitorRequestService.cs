/*
 * Declares the WCF contract through which dispatcher requests reach the monitoring service and
 * performance traces are saved and read back by trace id; every operation faults as ServiceFault.
 */
using Kingdee.BOS;
using Kingdee.BOS.Rpc;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Apm.Contracts
{
    [ServiceContract]
    public interface IMonitorRequestService
    {
        /// <summary>
        /// Returns nothing, unlike Send below, which reports a Boolean result for the same list of
        /// requests.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SendAsync(Context ctx, List<IDispatcherRequest> requests);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Boolean Send(Context ctx, List<IDispatcherRequest> requests);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        PerformanceDataView GetPerformaceTraceView(Context ctx, string traceId);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SaveTrace(Context ctx, PerformanceTrace trace);
        
    }

    
}
