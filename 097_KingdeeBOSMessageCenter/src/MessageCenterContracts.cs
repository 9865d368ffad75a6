using Kingdee.BOS.Rpc;
using System.ServiceModel;

namespace Kingdee.BOS.MessageCenter.Contracts
{
    // Message-centre service contracts that 061's services implement and no caller in the tree calls through
    // the contract (callers create the classes directly): they carry no operations.

    /// <summary>消息内容服务 (061 Kingdee.BOS.App.MessageCenter.MessageContentService)</summary>
    [ServiceContract, RpcServiceError]
    public interface IMessageContentService { }

    /// <summary>消息发送服务 (061 Kingdee.BOS.App.MessageCenter.MessageSendService)</summary>
    [ServiceContract, RpcServiceError]
    public interface IMessageSendService { }

    /// <summary>消息接收人服务 (061 Kingdee.BOS.App.MessageCenter.MessageReceiver.MessageReceiverService)</summary>
    [ServiceContract, RpcServiceError]
    public interface IMessageReceiverService { }

    /// <summary>操作消息动作服务 (061 Kingdee.BOS.App.MessageCenter.Opreration.OperationActionService)</summary>
    [ServiceContract, RpcServiceError]
    public interface IOperationActionService { }
}
