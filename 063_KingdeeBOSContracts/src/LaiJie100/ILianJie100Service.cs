/*
 * Declares a ServiceContract with one operation that creates a menu for the given corpid and
 * integer agentId.
 */
using Kingdee.BOS.Rpc;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts.LaiJie100
{
    [RpcServiceError]
    [ServiceContract]
    public interface ILianJie100Service
    {
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void CreateMenu(Context ctx, string corpid, int agentId);
    }
}
