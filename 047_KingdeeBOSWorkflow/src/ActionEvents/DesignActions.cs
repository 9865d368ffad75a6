/*
 * Defines the workflow action types a process designer edits: approval, message,
 * business-operation call, service call, warning receivers, auto submit, auto push-down, share
 * service, script, image interaction and termination. Each is a serializable DataEntity-typed
 * ActionEvent. Its settings are InArgument or OutArgument properties marked ComplexProperty, plus
 * a few plain values marked SimpleProperty, so they are saved with the definition. Every Execute
 * override throws the NotSupportedException built by ActionExecution.NotHere. Running any of these
 * actions in this process therefore fails immediately, and only their settings are used.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Engine;
using Kingdee.BOS.Workflow.Enums;
using Kingdee.BOS.Workflow.Extends.Elements;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.WorkflowService;
using Kingdee.BOS.WorkflowMember;

namespace Kingdee.BOS.Workflow.ActionEvents
{
    /// <summary>
    /// 动作的设置在设计器里编辑、随流程定义保存；执行（生成任务、发消息、调用操作）由流程服务端完成，
    /// 本程序集只带设置本身。
    /// </summary>
    internal static class ActionExecution
    {
        /// <summary>
        /// Returns the exception instead of throwing it, so each Execute can write it as a throw
        /// statement. The message uses the runtime type name, so each subclass reports itself, e.g.
        /// "ApprovalAction is executed by the workflow server, not in this process".
        /// </summary>
        internal static NotSupportedException NotHere(ActionEvent action)
        {
            return new NotSupportedException(action.GetType().Name + " is executed by the workflow server, not in this process");
        }
    }

    /// <summary>
    /// 审批动作
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class ApprovalAction : ActionEvent
    {
        /// <summary>
        /// The settings come in pairs, a ...Write and a ...WriteKey, for node name, approval item,
        /// approval users, approval time and approval opinion. Each is a string argument, so its
        /// Expression may hold a constant or a variable binding.
        /// </summary>
        [ComplexProperty] public InArgument<string> NodeNameWrite { get; set; }
        [ComplexProperty] public InArgument<string> NodeNameWriteKey { get; set; }
        [ComplexProperty] public InArgument<string> ApprovalItemWrite { get; set; }
        [ComplexProperty] public InArgument<string> ApprovalItemWriteKey { get; set; }
        [ComplexProperty] public InArgument<string> ApprovalUsersWrite { get; set; }
        [ComplexProperty] public InArgument<string> ApprovalUsersWriteKey { get; set; }
        [ComplexProperty] public InArgument<string> ApprovaltimeWrite { get; set; }
        [ComplexProperty] public InArgument<string> ApprovaltimeWriteKey { get; set; }
        [ComplexProperty] public InArgument<string> ApprovalOpinionWrite { get; set; }
        [ComplexProperty] public InArgument<string> ApprovalOpinionWriteKey { get; set; }
        /// <summary>待办消息标题</summary>
        [ComplexProperty] public InArgument<string> MessageTitle { get; set; }
        /// <summary>待办消息内容</summary>
        [ComplexProperty] public InArgument<string> MessageContent { get; set; }
        /// <summary>审批级次</summary>
        [SimpleProperty] public EnumApprovalLevel ApprovalLevel { get; set; }
        /// <summary>
        /// Task permission switches. Like every argument here, each stays null until the designer
        /// or deserialization sets it.
        /// </summary>
        [ComplexProperty] public InArgument<bool> IsAllowLock { get; set; }
        [ComplexProperty] public InArgument<bool> IsAllowForward { get; set; }
        [ComplexProperty] public InArgument<bool> IsAllowAddsign { get; set; }
        [ComplexProperty] public InArgument<bool> IsAllowPassRound { get; set; }
        [ComplexProperty] public InArgument<bool> IsAllowBatchDeal { get; set; }
        /// <summary>
        /// Notice channels. Each channel's Is...Notice switch goes with a Send...Time and a
        /// Send...Minute integer for the same channel: mail, SMS and XunTong.
        /// </summary>
        [ComplexProperty] public InArgument<bool> IsMailNotice { get; set; }
        [ComplexProperty] public InArgument<bool> IsSMSNotice { get; set; }
        [ComplexProperty] public InArgument<bool> IsXunTongNotice { get; set; }
        [ComplexProperty] public InArgument<int> SendMailTime { get; set; }
        [ComplexProperty] public InArgument<int> SendSMSTime { get; set; }
        [ComplexProperty] public InArgument<int> SendXunTongTime { get; set; }
        [ComplexProperty] public InArgument<int> SendMailMinute { get; set; }
        [ComplexProperty] public InArgument<int> SendSMSMinute { get; set; }
        [ComplexProperty] public InArgument<int> SendXunTongMinute { get; set; }
        /// <summary>可指定下一步处理人</summary>
        [ComplexProperty] public InArgument<bool> CanSpecifyNext { get; set; }
        [ComplexProperty] public InArgument<bool> CanAddParticipant { get; set; }
        [ComplexProperty] public InArgument<bool> CanTimeoutDeal { get; set; }
        /// <summary>
        /// Timeout settings. Hours and minutes are separate integers, stored next to the
        /// FlowTimeoutStrategy choice and the long TimeOutDealWith value.
        /// </summary>
        [ComplexProperty] public InArgument<int> TimeoutHours { get; set; }
        [ComplexProperty] public InArgument<int> TimeoutMinute { get; set; }
        [ComplexProperty] public InArgument<FlowTimeoutStrategy> TimeoutStrategy { get; set; }
        [ComplexProperty] public InArgument<string> AutoApproval { get; set; }
        [ComplexProperty] public InArgument<long> TimeOutDealWith { get; set; }
        /// <summary>无处理人时跳过</summary>
        [ComplexProperty] public InArgument<bool> JumpNoReceiver { get; set; }
        /// <summary>
        /// ApprovalActivity.GetFlag reads CanReject, IsRejectStartNode, Esignature,
        /// IsMobileEsignature, ApprovalWithGUI, CanJump, IsMustMobileApproval and CanSpecifyNext as
        /// fallbacks for the node's own flags. GetFlag reads only a constant, so a flag here bound
        /// to a variable resolves to false on the node.
        /// </summary>
        [ComplexProperty] public InArgument<bool> CanReject { get; set; }
        [ComplexProperty] public InArgument<bool> IsRejectStartNode { get; set; }
        /// <summary>电子签名</summary>
        [ComplexProperty] public InArgument<bool> Esignature { get; set; }
        [ComplexProperty] public InArgument<bool> IsMobileEsignature { get; set; }
        [ComplexProperty] public InArgument<bool> ApprovalWithGUI { get; set; }
        [ComplexProperty] public InArgument<bool> CanJump { get; set; }
        [ComplexProperty] public InArgument<bool> IsMustMobileApproval { get; set; }
        [ComplexProperty] public InArgument<bool> ForbidAutoExecute { get; set; }
        /// <summary>
        /// IsNowSend, IsRepeatSend, RepeatNoticeMinute and RepeatNoticeMax are independent
        /// arguments. Nothing in this class ties their values together.
        /// </summary>
        [ComplexProperty] public InArgument<bool> IsNowSend { get; set; }
        [ComplexProperty] public InArgument<bool> IsRepeatSend { get; set; }
        [ComplexProperty] public InArgument<int> RepeatNoticeMinute { get; set; }
        [ComplexProperty] public InArgument<int> RepeatNoticeMax { get; set; }
        /// <summary>审批项</summary>
        [ComplexProperty] public InArgument<IEnumerable<AssignResult>> Actions { get; set; }
        /// <summary>缺省审批项</summary>
        [ComplexProperty] public InArgument<string> DefaultResult { get; set; }
        /// <summary>表决规则</summary>
        [ComplexProperty] public InArgument<IEnumerable<VoteRule>> VoteRule { get; set; }
        /// <summary>参与人方案</summary>
        [ComplexProperty] public InArgument<IEnumerable<ActionParticipant>> Participants { get; set; }
        /// <summary>参与人（旧设置，无方案时使用）</summary>
        [ComplexProperty] public InArgument<IEnumerable<IMember>> Receivers { get; set; }
        [ComplexProperty] public InArgument<string> FormId { get; set; }
        [ComplexProperty] public InArgument<string> FormKey { get; set; }
        /// <summary>审批结果写入的变量</summary>
        [ComplexProperty] public OutArgument<string> VariableName { get; set; }

        /// <summary>
        /// Always throws, with ApprovalAction named in the message.
        /// </summary>
        protected override void Execute(ActionEventContext ctx)
        {
            throw ActionExecution.NotHere(this);
        }
    }

    /// <summary>
    /// 消息动作
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class MessageAction : ActionEvent
    {
        /// <summary>
        /// Title and Content are string arguments. Like ApprovalAction, this action carries both a
        /// Receivers member list and a Participants scheme list.
        /// </summary>
        [ComplexProperty] public InArgument<string> Title { get; set; }
        /// <summary>发送人</summary>
        [ComplexProperty] public InArgument<MessageSenderType> Sender { get; set; }
        [ComplexProperty] public InArgument<string> Content { get; set; }
        [ComplexProperty] public InArgument<IEnumerable<IMember>> Receivers { get; set; }
        [ComplexProperty] public InArgument<IEnumerable<ActionParticipant>> Participants { get; set; }
        [ComplexProperty] public InArgument<bool> IsMailNotice { get; set; }
        [ComplexProperty] public InArgument<bool> IsMailBCC { get; set; }
        [ComplexProperty] public InArgument<bool> IsSMSNotice { get; set; }
        [ComplexProperty] public InArgument<bool> IsXunTongNotice { get; set; }
        /// <summary>
        /// The three MessageType switches are separate bools. Nothing here stops more than one of
        /// them being true at the same time.
        /// </summary>
        [ComplexProperty] public InArgument<bool> MessageTypeNormal { get; set; }
        [ComplexProperty] public InArgument<bool> MessageTypeException { get; set; }
        [ComplexProperty] public InArgument<bool> MessageTypeCancel { get; set; }
        [ComplexProperty] public InArgument<bool> JumpNoReceiver { get; set; }
        /// <summary>
        /// Print template, template type and file type are plain string arguments. No values are
        /// checked here.
        /// </summary>
        [ComplexProperty] public InArgument<string> PrintTemplate { get; set; }
        [ComplexProperty] public InArgument<string> PrintTemplateType { get; set; }
        [ComplexProperty] public InArgument<string> PrintFileType { get; set; }
        [ComplexProperty] public InArgument<string> FormId { get; set; }
        [ComplexProperty] public InArgument<string> FormKey { get; set; }

        protected override void Execute(ActionEventContext ctx)
        {
            throw ActionExecution.NotHere(this);
        }
    }

    /// <summary>
    /// 调用业务操作动作
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class InvokeOperationAction : ActionEvent
    {
        /// <summary>
        /// Unlike the other actions, whose arguments stay null until set, this constructor gives
        /// every argument an empty instance. Code that writes through SetConstValue or SetVariable
        /// on a new action, or reads an argument's Expression, therefore does not hit a null
        /// argument here.
        /// </summary>
        public InvokeOperationAction()
        {
            OperationNumber = new InArgument<string>();
            IsAsyncOperation = new InArgument<bool>();
            SendAssignToPreUser = new InArgument<bool>();
            ExAssignUser = new InArgument<string>();
            ExAssignRole = new InArgument<string>();
            FormId = new InArgument<string>();
            FormKey = new InArgument<string>();
            VariableName = new OutArgument<string>();
        }

        /// <summary>操作编码</summary>
        [ComplexProperty] public InArgument<string> OperationNumber { get; set; }
        /// <summary>
        /// IsAsyncOperation and SendAssignToPreUser are bool arguments. Like every bool here, they
        /// may hold a constant or a variable binding.
        /// </summary>
        [ComplexProperty] public InArgument<bool> IsAsyncOperation { get; set; }
        [ComplexProperty] public InArgument<bool> SendAssignToPreUser { get; set; }
        /// <summary>异常时通知的用户（逗号分隔的内码）</summary>
        [ComplexProperty] public InArgument<string> ExAssignUser { get; set; }
        /// <summary>异常时通知的角色（逗号分隔的内码）</summary>
        [ComplexProperty] public InArgument<string> ExAssignRole { get; set; }
        [ComplexProperty] public InArgument<string> FormId { get; set; }
        [ComplexProperty] public InArgument<string> FormKey { get; set; }
        [ComplexProperty] public OutArgument<string> VariableName { get; set; }

        /// <summary>
        /// Always throws; the operation named by OperationNumber is not invoked from this class.
        /// </summary>
        protected override void Execute(ActionEventContext ctx)
        {
            throw ActionExecution.NotHere(this);
        }
    }

    /// <summary>
    /// 调用服务动作
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class ServiceInvokeAction : ActionEvent
    {
        /// <summary>
        /// The whole service call is one InvokeServiceModel argument instead of separate settings.
        /// </summary>
        [ComplexProperty] public InArgument<InvokeServiceModel> ServiceModel { get; set; }

        protected override void Execute(ActionEventContext ctx)
        {
            throw ActionExecution.NotHere(this);
        }
    }
}

namespace Kingdee.BOS.Workflow.ActionEvents
{
    /// <summary>预警消息接收人动作</summary>
    [Serializable]
    [DataEntityType]
    public class WarnMsgParticipantAction : ActionEvent
    {
        /// <summary>
        /// Holds only a member list. Unlike MessageAction, it has no participant scheme list.
        /// </summary>
        [ComplexProperty] public InArgument<IEnumerable<IMember>> Receivers { get; set; }

        protected override void Execute(ActionEventContext ctx)
        {
            throw ActionExecution.NotHere(this);
        }
    }

    /// <summary>自动提交单据动作</summary>
    [Serializable]
    [DataEntityType]
    public class AutoSubmitAction : ActionEvent
    {
        /// <summary>
        /// The spelling is FormID here and FormId on the approval, message and operation actions.
        /// Code that copies settings between actions by property name has to allow for this
        /// difference.
        /// </summary>
        [ComplexProperty] public InArgument<string> FormID { get; set; }
        [ComplexProperty] public InArgument<string> KeyValue { get; set; }
        [ComplexProperty] public InArgument<bool> CheckPermission { get; set; }
        [ComplexProperty] public InArgument<string> StationID { get; set; }

        protected override void Execute(ActionEventContext ctx)
        {
            throw ActionExecution.NotHere(this);
        }
    }

    /// <summary>自动下推动作</summary>
    [Serializable]
    [DataEntityType]
    public class AutoConvertAction : ActionEvent
    {
        /// <summary>
        /// SourceFormID and RealSourceFormID are kept as separate arguments next to SourceKeyValue.
        /// </summary>
        [ComplexProperty] public InArgument<string> SourceFormID { get; set; }
        [ComplexProperty] public InArgument<string> RealSourceFormID { get; set; }
        [ComplexProperty] public InArgument<string> SourceKeyValue { get; set; }
        [ComplexProperty] public InArgument<string> TargetFormID { get; set; }
        /// <summary>
        /// The two OutArguments carry values out of the action. OutTargetFormID is a separate
        /// property from the TargetFormID input, and TargetKeyValue is the second output.
        /// </summary>
        [ComplexProperty] public OutArgument<string> OutTargetFormID { get; set; }
        [ComplexProperty] public OutArgument<string> TargetKeyValue { get; set; }
        [ComplexProperty] public InArgument<string> ConvertRoleKey { get; set; }
        [ComplexProperty] public InArgument<bool> IsDraftWhenSaveFailed { get; set; }

        protected override void Execute(ActionEventContext ctx)
        {
            throw ActionExecution.NotHere(this);
        }
    }

    /// <summary>共享服务动作</summary>
    [Serializable]
    [DataEntityType]
    public class ShareServiceAction : ActionEvent
    {
        /// <summary>
        /// ShareCenterId is a long, the entrust type is an ASCEntrustType, and the other
        /// share-center settings are strings.
        /// </summary>
        [ComplexProperty] public InArgument<long> ShareCenterId { get; set; }
        [ComplexProperty] public InArgument<string> ShareCenterType { get; set; }
        [ComplexProperty] public InArgument<string> ShareCenterWork { get; set; }
        [ComplexProperty] public InArgument<string> ShareConsignorOrgKey { get; set; }
        [ComplexProperty] public InArgument<string> ShareConsignorOrgName { get; set; }
        [ComplexProperty] public InArgument<ASCEntrustType> ShareEntrustType { get; set; }

        protected override void Execute(ActionEventContext ctx)
        {
            throw ActionExecution.NotHere(this);
        }
    }

    /// <summary>脚本动作</summary>
    [Serializable]
    [DataEntityType]
    public class ScriptAction : ActionEvent
    {
        /// <summary>
        /// The script text is a single string argument. It is neither parsed nor checked here.
        /// </summary>
        [ComplexProperty] public InArgument<string> Script { get; set; }

        protected override void Execute(ActionEventContext ctx)
        {
            throw ActionExecution.NotHere(this);
        }
    }

    /// <summary>影像交互动作</summary>
    [Serializable]
    [DataEntityType]
    public class ImageInteractAction : ActionEvent
    {
        /// <summary>
        /// Apart from InvokeInterface and IsRescan, the settings come in Key and Name pairs for
        /// bill amount, date, department, scan and user.
        /// </summary>
        [ComplexProperty] public InArgument<ASCInvokeInterface> InvokeInterface { get; set; }
        [ComplexProperty] public InArgument<bool> IsRescan { get; set; }
        [ComplexProperty] public InArgument<string> BillAmountKey { get; set; }
        [ComplexProperty] public InArgument<string> BillAmountName { get; set; }
        [ComplexProperty] public InArgument<string> BillDateKey { get; set; }
        [ComplexProperty] public InArgument<string> BillDateName { get; set; }
        [ComplexProperty] public InArgument<string> BillDepartKey { get; set; }
        [ComplexProperty] public InArgument<string> BillDepartName { get; set; }
        [ComplexProperty] public InArgument<string> BillScanKey { get; set; }
        [ComplexProperty] public InArgument<string> BillScanName { get; set; }
        [ComplexProperty] public InArgument<string> BillUserKey { get; set; }
        [ComplexProperty] public InArgument<string> BillUserName { get; set; }

        protected override void Execute(ActionEventContext ctx)
        {
            throw ActionExecution.NotHere(this);
        }
    }

    /// <summary>终止流程动作</summary>
    [Serializable]
    [DataEntityType]
    public class TerminationPrcAction : ActionEvent
    {
        /// <summary>
        /// Has no settings. Like every other action here, it throws when executed.
        /// </summary>
        protected override void Execute(ActionEventContext ctx)
        {
            throw ActionExecution.NotHere(this);
        }
    }
}
