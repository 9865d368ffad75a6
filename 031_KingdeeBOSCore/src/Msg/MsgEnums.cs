using System.ComponentModel;

namespace Kingdee.BOS.Core.Msg
{
    /// <summary>
    /// 消息接口类型
    /// </summary>
    public enum BPInterfaceType
    {
        /// <summary>
        /// The numbers are 1 and 3; there is no 2.
        /// </summary>
        [Description("简单文本消息")]
        SimpleTextMsg = 1,
        [Description("业务对象消息")]
        ObjectTypeMsg = 3
    }

    /// <summary>
    /// 消息来源编号
    /// </summary>
    public enum BPMsgSourceNumber
    {
        /// <summary>
        /// Identifies which messaging component produced the message.
        /// </summary>
        BOS_WFMessage = 0,
        BOS_WFToDoMessage = 1,
        BOS_CommonMessage = 2,
        BOS_ScheduleMessage = 3,
        MonitorMessage = 4,
        /// <summary>同BOS_CommonMessage</summary>
        CommonMsg = BOS_CommonMessage,
        /// <summary>消息框. 5 is the next free number, chosen without evidence.</summary>
        MessageBox = 5
    }

    /// <summary>
    /// 邮件重发信息
    /// </summary>
    public enum EmailResendInfo
    {
        /// <summary>
        /// Zero means no resend information.
        /// </summary>
        None = 0,
        NoResend = 1,
        SuccResend = 2,
        FailResend = 3
    }

    /// <summary>
    /// 日志类型
    /// </summary>
    public enum LogType
    {
        /// <summary>
        /// Ordered by severity, from 0 to 2.
        /// </summary>
        Info = 0,
        Warn = 1,
        Error = 2,
        /// <summary>发送邮件. 3 is the next free number, chosen without evidence.</summary>
        SendMail = 3
    }

    /// <summary>
    /// 工作流模块
    /// </summary>
    public enum WorkflowModule
    {
        /// <summary>
        /// The workflow subsystem that logged the entry.
        /// </summary>
        WfDesign = 0,
        Engine = 1,
        Approval = 2,
        Message = 3,
        SendEmail = 4,
        Mobile = 5,
        DelayDeal = 6,
        WfHistory = 7,
        Discuss = 8,
        DelayDealSchedule = 9,
        /// <summary>
        /// Other is 10, and more values follow after it.
        /// </summary>
        Other = 10,
        AutoConvert = 11,
        InvokeOperation = 12,
        AutoSubmit = 13,
        MessageAction = 14,
        /// <summary>工作流. 15 is the next free number, chosen without evidence.</summary>
        Workflow = 15
    }
}
