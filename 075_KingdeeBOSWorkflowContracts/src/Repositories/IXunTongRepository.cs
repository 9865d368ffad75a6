using System.Collections.Generic;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Msg;
using Kingdee.BOS.Workflow.Assignment;

namespace Kingdee.BOS.Workflow.Contracts.Repositories
{
    /// <summary>
    /// XunTong channel. quavovanMsgId links a task to the message already sent, so
    /// UpdateAssignmentStatus can later change that message. The status defaults to "done" and
    /// isDelete to "0". host is optional; null is its default.
    /// </summary>
    public interface IXunTongRepository
    {
        /// <summary>
        /// 发送消息
        /// </summary>
        void SendMessage(Context ctx, Message msg, List<string> users, string host = null);

        /// <summary>
        /// 发送任务消息
        /// </summary>
        void SendAssignmentMessage(Context ctx, BusinessInfo businessInfo, BOSDynamicRow bOSDynamicRow, Assign assign, string msgSummary, ApprovalAssign policy = null);

        /// <summary>
        /// 发送任务消息
        /// </summary>
        void SendAssignmentMessage(Context ctx, string assignId, string quavovanMsgId, List<Receiver> receivers, string msgSummary);

        /// <summary>
        /// 发送任务消息
        /// </summary>
        void SendAssignmentMessage(Context ctx, Assign assign, string quavovanMsgId, List<Receiver> receivers, string msgSummary);

        /// <summary>
        /// 更新任务消息状态
        /// </summary>
        void UpdateAssignmentStatus(Context ctx, List<string> quavovanMsgId, List<string> users, string msgSummary, string status = "done", string isDelete = "0");
    }
}
