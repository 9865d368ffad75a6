/*
 * Declares the approval-flow element types on top of the workflow Process, StartActivity and
 * NativeActivity bases. Every type is serializable and DataEntity-typed, and most add nothing to
 * their base. ApprovalActivity is the only one with logic. Each of its eight switch properties
 * holds a nullable backing field, and its getter resolves through GetFlag against the node's
 * ActionEvents. FinalApprovalActivity inherits that behaviour unchanged.
 */
using System;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.ActionEvents;
using Kingdee.BOS.Workflow.Elements;

namespace Kingdee.BOS.ApprovalFlow.Elements
{
    /// <summary>
    /// 审批流：流程定义中只含审批相关的节点
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class ApprovalProcess : Process
    {
    }

    /// <summary>
    /// 审批流的发起节点
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class ApprovalStartActivity : StartActivity
    {
    }

    /// <summary>
    /// 审批节点。驳回、跳转、指定下一步处理人、电子签名等开关可在节点上直接设置（批量配置），
    /// 未设置的取节点上第一个审批动作的设置，动作也未设置时与设计器的缺省一致：允许驳回，其余关闭。
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class ApprovalActivity : NativeActivity
    {
        /// <summary>
        /// Null means the switch was never assigned on this node. Any setter call, even with the
        /// default value, fixes the value. The properties give no way to set it back to null.
        /// </summary>
        private bool? _canSpecifyNext, _canReject, _canJump, _esignature, _isMobileEsignature,
            _isRejectStartNode, _approvalWithGUI, _isMustMobileApproval;

        /// <summary>
        /// Resolves one switch. Example for CanReject with _canReject null: if the first
        /// ApprovalAction's CanReject holds a constant false, the result is false. If there is no
        /// ApprovalAction, or its CanReject argument is null, the result is true. If the argument
        /// is bound to a variable, GetConstValue yields false, not the default. Only the first
        /// ApprovalAction in ActionEvents is consulted, so later approval actions on the node do
        /// not affect the result.
        /// </summary>
        private bool GetFlag(bool? own, Func<ApprovalAction, InArgument<bool>> argument, bool defaultValue)
        {
            if (own.HasValue) return own.Value;
            ApprovalAction action = ActionEvents == null ? null : ActionEvents.OfType<ApprovalAction>().FirstOrDefault();
            if (action == null || argument(action) == null) return defaultValue;
            return argument(action).GetConstValue();
        }

        /// <summary>可指定下一步处理人</summary>
        [SimpleProperty]
        public bool CanSpecifyNext { get { return GetFlag(_canSpecifyNext, a => a.CanSpecifyNext, false); } set { _canSpecifyNext = value; } }

        /// <summary>可驳回</summary>
        [SimpleProperty]
        public bool CanReject { get { return GetFlag(_canReject, a => a.CanReject, true); } set { _canReject = value; } }

        /// <summary>可跳转</summary>
        [SimpleProperty]
        public bool CanJump { get { return GetFlag(_canJump, a => a.CanJump, false); } set { _canJump = value; } }

        /// <summary>电子签名</summary>
        [SimpleProperty]
        public bool Esignature { get { return GetFlag(_esignature, a => a.Esignature, false); } set { _esignature = value; } }

        /// <summary>移动端电子签名</summary>
        [SimpleProperty]
        public bool IsMobileEsignature { get { return GetFlag(_isMobileEsignature, a => a.IsMobileEsignature, false); } set { _isMobileEsignature = value; } }

        /// <summary>驳回到发起人</summary>
        [SimpleProperty]
        public bool IsRejectStartNode { get { return GetFlag(_isRejectStartNode, a => a.IsRejectStartNode, false); } set { _isRejectStartNode = value; } }

        /// <summary>审批需打开界面</summary>
        [SimpleProperty]
        public bool ApprovalWithGUI { get { return GetFlag(_approvalWithGUI, a => a.ApprovalWithGUI, false); } set { _approvalWithGUI = value; } }

        /// <summary>必须在移动端审批</summary>
        [SimpleProperty]
        public bool IsMustMobileApproval { get { return GetFlag(_isMustMobileApproval, a => a.IsMustMobileApproval, false); } set { _isMustMobileApproval = value; } }
    }

    /// <summary>
    /// 终审节点：审批通过即流程结束
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class FinalApprovalActivity : ApprovalActivity
    {
    }

    /// <summary>
    /// 审批流的消息节点
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class ApprovalMessageActivity : NativeActivity
    {
    }

    /// <summary>
    /// 审批流的终点
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class ApprovalEndActivity : NativeActivity
    {
    }
}
