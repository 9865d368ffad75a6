/*
 * Exposes start and stop control of an exception queue over WCF; Start and Stop take a Context,
 * while StopAll takes no arguments.
 */
using Kingdee.BOS;
using Kingdee.BOS.Rpc;
using System.ServiceModel;

namespace Kingdee.BOS.Workflow.Contracts
{
    [RpcServiceError]
    [ServiceContract]
    public interface IExceptionQueue
    {
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void Start(Context ctx);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void Stop(Context ctx);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void StopAll();
    }
}
