/*
 * Declares a channel contract whose task-message send has two overloads, one given only the task
 * and one also given the form's business metadata and data row, plus a SendMessage that takes no
 * arguments.
 */
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Workflow.Assignment;

namespace Kingdee.BOS.Workflow.Contracts.Repositories
{
    public interface IWx3rdRepository
    {
        void SendMessage();

        /// <summary>
        /// 发送任务消息
        /// </summary>
        void SendAssignmentMessage(Context ctx, Assign assign);

        /// <summary>
        /// 发送任务消息
        /// </summary>
        void SendAssignmentMessage(Context ctx, BusinessInfo businessInfo, BOSDynamicRow bOSDynamicRow, Assign assign);
    }
}
