/*
 * Message center enumerations: reminder status of cross-process messages, info center type,
 * message level and type, delivery channel, read status, and send or resend outcome. All values
 * are fixed integers, so they can be stored and compared as numbers.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.MessageCenter
{
    public enum CrossProcessMessageStatus
    {
        UnRemind = 0,
        Reminded = 1
    }

    public enum MessageCenterInfoCenterType
    {
        None = 0,
        GtasksMessage = 1,
        MonitorMessage = 2,
        ProcessMessage = 3,
        ScheduleMessage = 4,
        NormalMessage = 5,
        /// <summary>
        /// 业务通知
        /// </summary>
        BusNotice = 6,
        /// <summary>
        /// 操作型通知
        /// </summary>
        Operate = 7,
        /// <summary>
        /// 轻应用消息
        /// </summary>
        LightApp = 8,
        /// <summary>
        /// 审核（没有对应的消息来源）
        /// </summary>
        Check = 9
    }

    public enum MessageCenterMessageLevel
    {
        None = 0,
        Remindful = 1,
        Waring = 2,
        Urgent = 3
    }

    public enum MessageCenterMessageType
    {
        Bussines = 1,
        Warning = 2,
        YunYing = 3,
        Notice = 4,
        YunYingKingdee = 5,
        /// <summary>
        /// None is declared after YunYingKingdee but its value is 0. Only the numeric values
        /// matter, so declaration order carries no meaning here.
        /// </summary>
        None = 0,
        Ops = 6,
        Workflow = 7
    }

    public enum MessageChannelType
    {
        None = 0,
        MessageCenter = 1,
        Mobile = 2,
        Mail = 3,
        LightApp = 4
    }

    /// <summary>
    /// Marked Obsolete, so any reference to MessageVariableType2 still works but is flagged with a
    /// warning.
    /// </summary>
    [Obsolete]
    public enum MessageVariableType2
    {
        None = 0,
        Business = 1,
        SysVariable = 2
    }

    public enum MessageViewStatus
    {
        UnRead = 0,
        Readed = 1
    }

    public enum ResendStatus
    {
        Normal = 0,
        Successed = 1,
        Failded = 2
    }

    public enum SendStatus
    {
        Nomal = 0,
        Successed = 1,
        Failed = 2,
        /// <summary>
        /// SendStatus has a fourth outcome, ResendSuccessed at 3. ResendStatus stops at Failded at
        /// 2.
        /// </summary>
        ResendSuccessed = 3
    }
}
