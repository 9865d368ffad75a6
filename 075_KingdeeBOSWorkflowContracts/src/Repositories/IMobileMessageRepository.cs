/*
 * Declares a mobile channel contract for a task's messages: sending a plain message to users named
 * by strings, sending a task message for a form row, and marking a to-do task completed by its id.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Msg;
using Kingdee.BOS.Workflow.Assignment;

namespace Kingdee.BOS.Workflow.Contracts.Repositories
{
    /// <summary>
    /// The approval assignment passed to the task-message send is optional and defaults to null.
    /// </summary>
    public interface IMobileMessageRepository
    {
        /// <summary>
        /// 发送消息
        /// </summary>
        void SendMessage(Context ctx, Message msg, List<string> users);

        /// <summary>
        /// 发送任务消息
        /// </summary>
        void SendAssignmentMessage(Context ctx, BusinessInfo businessInfo, BOSDynamicRow bOSDynamicRow, Assign assign, ApprovalAssign policy = null);

        /// <summary>
        /// 将待办任务置为已完成
        /// </summary>
        void ChangeTodoAssignToCompleted(Context ctx, string assignId);
    }
}
