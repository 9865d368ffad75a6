/*
 * Declares the pass-round operations. Starting and replying both take PassRoundServiceArgs and
 * return PassRoundServiceResult. Loading details takes the same args and returns a PassRound,
 * while a PassRoundMessage is loaded by its message id alone.
 */
using Kingdee.BOS.Workflow.Models.Assignment;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using System.ComponentModel;
using System.ServiceModel;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Workflow.Contracts
{
    /// <summary>
    /// The Description attribute gives the contract a readable label next to the RpcServiceError
    /// and ServiceContract attributes.
    /// </summary>
    [Description("任务传阅接口")]
    [RpcServiceError]
    [ServiceContract]
    public interface IPassRound
    {
        /// <summary>
        /// 开始传阅
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        PassRoundServiceResult StartPassRound(Context ctx, PassRoundServiceArgs args);

        /// <summary>
        /// 回复传阅
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        PassRoundServiceResult ReplyPassRound(Context ctx, PassRoundServiceArgs args);

        /// <summary>
        /// 查看传阅详情
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        PassRound LoadPassRound(Context ctx, PassRoundServiceArgs args);

        /// <summary>
        /// 查看传阅消息
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        PassRoundMessage LoadPassRoundMessage(Context ctx, string messageId);
    }
}
