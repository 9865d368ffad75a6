using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.Models.Assignment
{
    /// <summary>
    /// Plain counter holder for the task centre; every count starts at zero and the two lists start
    /// null until filled.
    /// </summary>
    public class CenterInfo
    {

        /// <summary>
        /// 预警审批汇总消息数
        /// </summary>
        public int WarnMergeMessageCount { get; set; }


        /// <summary>
        /// 未完成待办数
        /// </summary>
        public int UnCompletedAssignCount { get; set; }

        /// <summary>
        /// 已完成待办数
        /// </summary>
        public int CompletedAssignCount { get; set; }

        /// <summary>
        /// 转交待办数
        /// </summary>
        public int ForwardCount { get; set; }

        /// <summary>
        /// 加签待办数
        /// </summary>
        public int AddsignCount { get; set; }

        /// <summary>
        /// 委托待办数
        /// </summary>
        public int ConsignCount { get; set; }

        /// <summary>
        /// 消息数
        /// </summary>
        public int MessageCount { get; set; }

        /// <summary>
        /// 普通消息数
        /// </summary>
        public int CommonMessageCount { get; set; }

        /// <summary>
        /// 预警审批数
        /// </summary>
        public int WFMessageCount { get; set; }

        /// <summary>
        /// 我发出的消息数
        /// </summary>
        public int SendMessageCount { get; set; }

        /// <summary>
        /// 我发出的普通消息数
        /// </summary>
        public int CommonSendMessageCount { get; set; }

        /// <summary>
        /// 我发出的预警审批数
        /// </summary>
        public int WFSendMessageCount { get; set; }

        /// <summary>
        /// 已删除消息数
        /// </summary>
        public int DelMessageCount { get; set; }

        /// <summary>
        /// 审批中的数
        /// </summary>
        public int ProcInstRunningCount { get; set; }

        /// <summary>
        /// 未完成待办数
        /// </summary>
        public List<AssignCountInfo> UnCompletedAssignCountInfos { get; set; }

        /// <summary>
        /// 已完成待办数
        /// </summary>
        public List<AssignCountInfo> CompletedAssignCountInfos { get; set; }

        /// <summary>
        /// 预约消息
        /// </summary>
        public int ScheduleMsgCount { get; set; }
    }

    /// <summary>
    /// One per form, giving that form's task count for the grouped views in CenterInfo.
    /// </summary>
    public class AssignCountInfo
    {
        /// <summary>
        /// 单据编号
        /// </summary>
        public String FormId { get; set; }

        /// <summary>
        /// 单据名称
        /// </summary>
        public String FormName { get; set; }

        /// <summary>
        /// 个数 
        /// </summary>
        public Int32 Count { get; set; }
    }
}
