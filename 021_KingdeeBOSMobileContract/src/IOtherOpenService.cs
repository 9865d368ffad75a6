/*
 * Declares a WCF service contract whose three operations each take a Context and declare
 * ServiceFault faults: sending a MobileMessage, reading an app's DynamicObject by cloud app id,
 * and turning a corp id plus user ids into a string list.
 */
namespace Kingdee.BOS.Mobile.Contract
{
    using global::Kingdee.BOS.Mobile.DataEnties;
    using global::Kingdee.BOS.Rpc;
    using System.ServiceModel;

    [RpcServiceError]
    [ServiceContract]
    public interface IOtherOpenService
    {
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        MobileResponse SendMessage(Context ctx, MobileMessage message);
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Kingdee.BOS.Orm.DataEntity.DynamicObject GetAppInfo(Context ctx, int cloudAppId);
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        System.Collections.Generic.List<string> GetMapOpenIds(Context ctx, string corpId, System.Collections.Generic.List<string> userIds);
    }
}
