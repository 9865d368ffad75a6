/*
 * Declares the WCF contract for reading a user's message-centre setting and whether operation
 * actions are enabled; failures come back as ServiceFault.
 */
using Kingdee.BOS.BusinessEntity.MessageCenter.Setting;
using Kingdee.BOS.Rpc;
using System.ServiceModel;

namespace Kingdee.BOS.MessageCenter.Contracts
{
    /// <summary>
    /// 消息中心设置服务 (implemented by 061 Kingdee.BOS.App.MessageCenter.Setting.MessageCenterSettingService)
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface IMessageCenterSettingService
    {
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        MessageSetting GetSetting(Context ctx, long userId);

        /// <summary>
        /// WCF needs distinct operation names within a contract, so this overload is exposed as
        /// GetSettingWithCache.
        /// </summary>
        [OperationContract(Name = "GetSettingWithCache")]
        [FaultContract(typeof(ServiceFault))]
        MessageSetting GetSetting(Context ctx, long userId, bool isCache);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsEnabledOperationAction(Context ctx);
    }
}
