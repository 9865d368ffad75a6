using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Engine;
using Kingdee.BOS.Workflow.Model;
namespace Kingdee.BOS.Workflow.Contracts.Repositories
{
    /// <summary>
    /// Storage operations for approval tasks and approval assignments. This is a plain interface,
    /// not a WCF contract. Finish closes a task by its assign id, while FinishApprovalAssign closes
    /// the approval record, either from explicit result values or from a whole ApprovalAssign
    /// object.
    /// </summary>
    public interface IAssignmentRepository
    {
        /// <summary>
        /// 保存审批项
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="item">审批项</param>
        /// <returns>审批项Id</returns>
        string SaveApprovalItem(Context ctx, ApprovalItem item);

        /// <summary>
        /// 保存节点的划重点记录
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="items"></param>
        /// <returns></returns>
        IEnumerable<ApprovalItem> SaveApprovalItem(Context ctx, IEnumerable<ApprovalItem> items);
        
        /// <summary>
        /// 完成任务
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignId">任务Id</param>
        void Finish(Context ctx, string assignId);

        /// <summary>
        /// 完成审批单
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="approvalAssignId">审批单Id</param>
        /// <param name="result">审批结果值</param>
        /// <param name="resultName">审批结果名</param>
        void FinishApprovalAssign(Context ctx, string approvalAssignId, string result, LocaleValue resultName, string disposition);

        /// <summary>
        /// 完成审批单
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="approvalAssign">审批单Id</param>
        void FinishApprovalAssign(Context ctx, ApprovalAssign approvalAssign);

        /// <summary>
        /// 获取审批单
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="approvalAssignId">审批单ID</param>
        /// <returns>审批单</returns>
        ApprovalAssign GetApprovalAssignById(Context ctx, string approvalAssignId);

        /// <summary>
        /// 获取前审批任务id
        /// </summary>
        string GetPreApprovalAssignId(Context ctx, string procInstId, string backActInstIds);

        /// <summary>
        /// 根据AppovalAssignID获取处理人ID
        /// </summary>
        long GetReceiverIDByApprovalAssignID(Context ctx, string approvalAssignID, bool onlyCompleted);
      
        /// <summary>
        /// Creates the approval assignment belonging to the given task.
        /// </summary>
        void CreateApprovalAssign(Context ctx, Assign item, ApprovalAssign approvalAssign);

        /// <summary>
        /// Builds receivers from the user list, applying the consignment rules passed in, with the
        /// given title and content.
        /// </summary>
        List<Receiver> CreateReceiver(ActionEventContext ctx, IList<UserMember> userList, DynamicObjectCollection consignRuleList, string title, string content);

        /// <summary>
        /// Reads consignment settings for one node of a template, keyed by template id and activity
        /// id.
        /// </summary>
        DynamicObjectCollection GetConsignInfo(Context ctx, long templeteId, int activityId);

        /// <summary>
        /// 单据提交后回写(目前只有审批详细意见回写后面继续扩展)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="writebackDefine">回写定义</param>
        /// <param name="assign">节点任务</param>
        /// <param name="approvalAssign">审批</param>
        /// <param name="approvalItem">审批单</param>
        void SubmitWriteBack(Context ctx, WfWriteBackDefine writebackDefine,Assign assign, ApprovalAssign approvalAssign, ApprovalItem approvalItem);


        /// <summary>
        /// Checks the approval policy for an item. The outcome is returned through policyResult,
        /// and disposition may be rewritten. By default includeCurrentUser is true, so the current
        /// user is counted unless the caller passes false.
        /// </summary>
        bool CheckApprovalPolicy(Context ctx, ApprovalItem approvalItem, ApprovalAssign approval, out string policyResult, ref string disposition, bool includeCurrentUser = true);

        /// <summary>
        /// 获取用于自动审批的操作人岗位
        /// </summary>
        long GetAutoExecutePostId(Context ctx, long userId, string assignId);
        
        /// <summary>
        /// Returns the post the receiving user acts under for this task.
        /// </summary>
        long GetReceiverPostId(Context ctx, long userId, string assignId);

        /// <summary>
        /// Finds the approval assignment for one activity instance inside one process instance.
        /// </summary>
        ApprovalAssign GetApprovalAssignByAct(Context ctx,string processInstanceId,string activityInstanceId);
    }
}
