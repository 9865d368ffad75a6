/*
 * Declares the workflow message-box operations: status updates and moves between BoxType boxes,
 * restore from trash, and lookup of the form id and key value behind a message. It also covers
 * sending workflow, e-mail and basic-platform messages, and reading the push configuration of a
 * MsgScene. Messages are identified by string ids throughout, passed as arrays, lists or
 * IEnumerable sequences. Most operations declare ServiceFault as their fault type.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Msg;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.Msg;
using Kingdee.BOS.WorkflowMember;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Workflow.Contracts
{
    [RpcServiceError]
    [ServiceContract]
    public interface IMessageService
    {
        /// <summary>
        /// Status is passed as a raw int rather than an enum, and boxType names the box the ids
        /// belong to. The result is an int.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int UpdateMessageStatus(Context ctx, string[] messageIds, BoxType boxType, int status);

        /// <summary>
        /// The message-push configuration of the scene (which channels send, receivers, template).
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Kingdee.BOS.Workflow.Models.Msg.MessageConfig GetMsgConfig(Context ctx, Kingdee.BOS.Workflow.Models.Msg.MsgScene scene);

        /// <summary>
        /// Source and destination are separate BoxType parameters, so one operation covers a move
        /// in whichever direction the caller names.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void MoveMessageBetweenBox(Context ctx, IEnumerable<string> messageIds, BoxType fromBoxType, BoxType toBoxType);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void RestoreMessageFromTrash(Context ctx, IEnumerable<string> messageIds);

        /// <summary>
        /// Returns formId and keyValue through out parameters, which WCF carries back in the reply
        /// alongside the void result.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void GetFormIdAndKeyValue(Context ctx, string messageId, BoxType boxType, out string formId, out string keyValue);

        /// <summary>
        /// 发送工作流消息
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SendMessage(Context ctx, DynamicObject messageSend);

        /// <summary>
        /// 发送消息的邮件
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SendEmailWithParam(Context ctx, UserMember sender, Message msg, IEnumerable<UserMember> receivers);

        /// <summary>
        /// 获取所有邮箱的显示设置
        /// </summary>
        IList<MessageSetting> GetIsTabShow(Context ctx);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool GetIsClearSelectedRow(Context ctx);

        /// <summary>
        /// Takes a single pkValue string, so each call deletes one broadcast-message record.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void DeleteMsgInBroadCastMsg(Context ctx, string pkValue);

        /// <summary>
        /// Takes only the Context and returns nothing, so the caller cannot tell from the result
        /// what was flushed.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void FlushWfLog(Context ctx);

        /// <summary>基础消息中已读的消息ID，并把对应工作流消息置为已读</summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<string> GetReadedMsgIdInBaseMsgAndUpdateWfMsg(Context ctx, List<string> messageIds);

        /// <summary>当前用户该消息盒子的全部移动消息置为该状态</summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void UpdateAllMobileMessageStatus(Context ctx, Kingdee.BOS.Workflow.Model.BoxType boxType, int status);

        /// <summary>经基础平台发送消息</summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void SendSimpleMessageByBasicPlatform(Context ctx, Kingdee.BOS.Core.Msg.BPMsgSourceNumber sourceNumber, List<Kingdee.BOS.Core.Msg.MessageSend> messages);
    }
}
