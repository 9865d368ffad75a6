/*
 * Declares a WCF service contract whose four operations each take a Context and declare
 * ServiceFault as their fault type: one sends a MobileMessage, two return strings, and one returns
 * a DynamicObject looked up by an integer cloud app id.
 */
namespace Kingdee.BOS.Mobile.Contract
{
    using global::Kingdee.BOS.Mobile.DataEnties;
    using global::Kingdee.BOS.Orm.DataEntity;
    using global::Kingdee.BOS.Rpc;
    using System.ServiceModel;

    [RpcServiceError]
    [ServiceContract]
    public interface IDingDingService
    {
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        MobileResponse AsyncSend(Context ctx, MobileMessage message);

        /// <summary>
        /// GetSendProgress and GetSendResult take the same agentId and taskId pair as input.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetSendProgress(Context ctx, string agentId, long taskId);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetSendResult(Context ctx, string agentId, long taskId);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetDingDingAppInfo(Context ctx, int cloudAppId);
    }
}
