/*
 * Declares a WCF service contract for message-center reminder settings: five per-user boolean
 * queries, one settings update taking only the context, and an existence check. Exposed operations
 * report failures as ServiceFault.
 */
using System.ServiceModel;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;

namespace Kingdee.BOS.Workflow.Contracts
{
    /// <summary>
    /// 消息中心服务接口
    /// </summary>
    [ServiceContract]
    [Kingdee.BOS.Rpc.RpcServiceError]
    public interface IInfoCenterService
    {
        /// <summary>
        /// Each Get method returns a reminder flag for userId; omitting userId passes 0.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        bool GetIsAssignWindowRemind(Context ctx, long userId = 0);

        [OperationContract]
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        bool GetIsAssignSoundRemind(Context ctx, long userId = 0);

        [OperationContract]
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        bool GetIsProMsgWindowRemind(Context ctx, long userId = 0);

        [OperationContract]
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        bool GetIsCommonMsgWindowRemind(Context ctx, long userId = 0);

        [OperationContract]
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        bool GetIsScheduleExceptionMsgWindowRemind(Context ctx, long userId = 0);

        [OperationContract]
        [FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        void UpdateAllHisSetingFromAdmin(Context ctx);

        /// <summary>
        /// Lacking OperationContract, this member is not exposed over the WCF service.
        /// </summary>
        bool IsExistUserSetting(Context ctx, long userId = 0);
    }
}
