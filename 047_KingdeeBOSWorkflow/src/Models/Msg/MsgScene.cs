using System.ComponentModel;

namespace Kingdee.BOS.Workflow.Models.Msg
{
    /// <summary>
    /// 消息场景
    /// </summary>
    /// <remarks>
    ///     消息针对不同的流程场景操作，定义不同的操作场景，可以实现各种不同的单据消息推送
    /// </remarks>
    public enum MsgScene
    {
        /// <summary>
        /// 流程挂起
        /// </summary>
        [Description("流程挂起")]
        WFPending = 1,
        /// <summary>
        /// 流程中止
        /// </summary>
        [Description("流程终止")]
        WFAbort = 5,
        /// <summary>
        /// 流程中止并反审核
        /// </summary>
        [Description("终止且反审核")]
        WFAbortUnAudit = 10,
        /// <summary>
        /// 流程驳回
        /// </summary>
        [Description("流程驳回")]
        WFReject = 15,
        /// <summary>
        /// 流程撤销
        /// </summary>
        [Description("流程撤销")]
        WFCancel = 20,
        /// <summary>
        /// 流程反馈
        /// </summary>
        [Description("流程反馈")]
        WfDiscuss = 25,
        /// <summary>
        /// 待办转发
        /// </summary>
        [Description("待办转发")]
        ToDoTransmit = 30,
        /// <summary>
        /// 待办加签
        /// </summary>
        [Description("待办加签")]
        ToDoSign = 35,
        /// <summary>
        /// 删除单据
        /// </summary>
        [Description("删除单据")]
        BillDelete = 40,

        /// <summary>
        /// 邮件发送失败
        /// </summary>
        [Description("邮件发送失败")]
        EmailFail = 45,
        WorkTransfer = 46,
        WfAbortWithoutUnAudit = 47,
        WfAbortProc = 48,
        FORBID = 49,
        CUSTOM = 50,
        OPERATION = 51,
        FREETRANSACT = 52,
        SUSPEND = 53,
        HANG = 54,
        SUSPENDTASK = 55,
        REJECTED = 56,
        CANCELED = 57,
        DELETEBILL = 58,
    }
}
