/*
 * Declares the WCF contract for saving a message view set for the context; it returns nothing, and
 * failures arrive as ServiceFault.
 */
using Kingdee.BOS.Core.MessageCenter.Messageset;
using Kingdee.BOS.Rpc;
using System.ServiceModel;

namespace Kingdee.BOS.MessageCenter.Contracts
{
    /// <summary>
    /// 消息查看设置服务 (implemented by 061 Kingdee.BOS.App.MessageCenter.MessageViewSetService)
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface IMessageViewSetService
    {
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SaveMessageViewSet(Context ctx, MessageViewSetModel msgViewSetModel);
    }
}
