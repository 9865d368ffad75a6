using System;
using System.Collections.Generic;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Workflow.Models.EnumStatus;

namespace Kingdee.BOS.Workflow.Assignment
{
    /// <summary>
    /// Parameters for a task-attachment operation. AssignId names a single task and AssignIdList
    /// names several. IsHistory picks history tables over current ones.
    /// </summary>
    public class WFAttachParams
    {
        /// <summary>
        /// 任务ID
        /// </summary>
        public string AssignId { get; set; }
        /// <summary>
        /// 创建人ID
        /// </summary>
        public long CreatorId { get; set; }
        /// <summary>
        /// 多选任务ID
        /// </summary>
        public string[] AssignIdList { get; set; }
        /// <summary>
        /// 会话标识
        /// </summary>
        public string SessionId { get; set; }
        /// <summary>
        /// 是否历史任务
        /// </summary>
        public bool IsHistory { get; set; }
    }

    /// <summary>
    /// 流程异常 消息 model
    /// </summary>
    public class WFExceptionMessage : XTLogMessageInfo
    {
        /// <summary>
        /// 活动事件
        /// </summary>
        public int ActionEventId { get; set; }

        /// <summary>
        /// 活动实例ID
        /// </summary>
        public string ActivityInstanceId { get; set; }

        /// <summary>
        /// 活动名称
        /// </summary>
        public LocaleValue ActivityName { get; set; }

        /// <summary>
        /// 发送人
        /// </summary>
        public long SenderId { get; set; }

        /// <summary>
        /// 发送时间
        /// </summary>
        public DateTime SendTime { get; set; }

        /// <summary>
        /// 任务ID
        /// </summary>
        public string AssignId { get; set; }

        /// <summary>
        /// 在办任务标题
        /// </summary>
        public string AssignTitle { get; set; }


        /// <summary>
        /// 在办任务内容
        /// </summary>
        public string AssignContent { get; set; }

        /// <summary>
        /// 在办任务状态
        /// </summary>
        public int AssignStatus { get; set; }

        /// <summary>
        /// 业务对象类型ID
        /// </summary>
        public string ObjectTypeId { get; set; }

        /// <summary>
        /// 业务对象单据编号
        /// </summary>
        public string ObjectNumber { get; set; }

        /// <summary>
        /// 流程定义ID
        /// </summary>
        public string ProcDefId { get; set; }

        /// <summary>
        /// 流程定义编号
        /// </summary>
        public string ProcNumber { get; set; }

        /// <summary>
        /// Localized task name, held separately from the plain-text AssignTitle.
        /// </summary>
        public LocaleValue AssignName { get; set; }

        /// <summary>
        /// 办理时间
        /// </summary>
        public  DateTime CompletedTime { get; set; }

        /// <summary>
        /// Receiver names combined into one display string. Receivers keeps them as a list, and
        /// neither property is filled in from the other.
        /// </summary>
        public string ReceiverNames { get; set; }

        /// <summary>
        /// No initialiser, so this stays null until a caller assigns it.
        /// </summary>
        public List<string> Receivers { get; set; }

        /// <summary>
        /// Message id on the external messaging side. It can be null when the notice was never sent
        /// there.
        /// </summary>
        public String QuavovanMsgId { get; set; }
    }
}
