/*
 * Declares one channel contract that sends a workflow task message, given the form's business
 * metadata, its data row and the task.
 */
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Workflow.Assignment;

namespace Kingdee.BOS.Workflow.Contracts.Repositories
{
    public interface IMicroBlogRepository
    {
        /// <summary>
        /// 发送任务消息
        /// </summary>
        void SendAssignmentMessage(Context ctx, BusinessInfo businessInfo, BOSDynamicRow bOSDynamicRow, Assign assign);
    }
}
