/*
 * Declares a channel contract with a task-message send that takes form metadata, the data row and
 * the task, plus a SendMessage that takes no arguments.
 */
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Workflow.Assignment;

namespace Kingdee.BOS.Workflow.Contracts.Repositories
{
    public interface IQYWeixinRepository
    {
        void SendMessage();

        /// <summary>
        /// 发送任务消息
        /// </summary>
        void SendAssignmentMessage(Context ctx, BusinessInfo businessInfo, BOSDynamicRow bOSDynamicRow, Assign assign);
    }
}
