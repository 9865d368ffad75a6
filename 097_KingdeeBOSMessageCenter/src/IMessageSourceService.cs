/*
 * Declares the WCF contract that returns one user's message-source receive settings and remind
 * settings, each as its own collection, with failures reported as ServiceFault.
 */
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Rpc;
using System.ServiceModel;

namespace Kingdee.BOS.MessageCenter.Contracts
{
    /// <summary>
    /// 消息来源设置服务 (implemented by 061 Kingdee.BOS.App.MessageCenter.Setting.MessageSourceService)
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface IMessageSourceService
    {
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        MessageSourceReceiveSettingCollection GetUserReceiveSetting(Context ctx, long userId);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        MessageSourceRemindSettingCollection GetUserRemindSetting(Context ctx, long userId);
    }
}
