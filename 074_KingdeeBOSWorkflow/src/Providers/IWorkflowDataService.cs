/*
 * Workflow service named WorkflowDataService that reads the recorded history of a process for
 * workflow logic. It covers receivers, including history, and cancelled and rejected activity
 * instances. It also covers who executed an activity's approval action, under which post and with
 * what result and disposition, along with the submit opinion, the process name and the
 * originator's organisation and post. Most queries are keyed by an activity or process instance id
 * string. The originator organisation queries take a user id instead.
 */
namespace Kingdee.BOS.Workflow.Providers
{
    using Kingdee.BOS.Core.DependencyRules;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Workflow;
    using System;
    using System.Collections.Generic;

    [WorkflowService("WorkflowDataService")]
    public interface IWorkflowDataService : IWorkflowService
    {
        DynamicObject[] GetAllReceivers(Context ctx, string procInstId);
        DynamicObject[] GetAllReceiversHis(Context ctx, string procInstId);
        List<string> GetCancelActInstId(Context ctx, string procInstId);
        /// <summary>
        /// The array form can carry several executor ids, while the single form returns one.
        /// </summary>
        int[] GetActivityApprovalActionExecutorIds(Context ctx, string actinstId);
        int GetActivityApprovalActionExecutorId(Context ctx, string actinstId);
        string GetActivityApprovalActionExecutorName(Context ctx, string actinstId);
        string GetActivityApprovalActionExecutorNames(Context ctx, string actinstId);
        int GetActivityApprovalActionExecutorPost(Context ctx, string actInstId);
        int[] GetActivityApprovalActionExecutorPosts(Context ctx, string actInstId);
        /// <summary>
        /// Marked obsolete, so callers get a compiler warning pointing them to GetCancelActInstId,
        /// which takes a process instance id instead of an array of activity instance ids.
        /// </summary>
        [Obsolete("该接口废弃，请使用 List<string> GetCancelActInstId(Context ctx, string procInstId)")]
        List<string> FilterActivityApprovalActionCancel(Context ctx, string[] actInstIds);
        string GetActivityApprovalActionExecutorPostName(Context ctx, string actInstId);
        string GetActivityApprovalActionExecutorPostNumber(Context ctx, string actInstId);
        string GetActivityApprovalActionExecutorPostNumber(Context ctx, string actInstId, long currentUserId);
        string GetActivityApprovalActionResult(Context ctx, string actInstId);
        string GetActivityApprovalActionResultName(Context ctx, string actInstId);
        string GetActivityApprovalDisposition(Context ctx, string actInstId);
        string GetProcSubmitOpinion(Context ctx, string procInstId);
        string GetProcessName(Context ctx, string procInstId);
        string GetOriginatorOrgName(Context ctx, long userId);
        string GetOriginatorOrgId(Context ctx, long userId);
        List<string> GetRejectActInstId(Context ctx, string procInstId);
        string GetApprovalAssignItem(Context ctx, string assignId, string acinstId);
        int GetPreviousApproverPost(Context ctx, string acinstId, long userId);
        /// <summary>
        /// Looks up post data by post number; GetPostDataById is the counterpart keyed by post id.
        /// </summary>
        BOSDynamicRow GetPostData(Context ctx, string postNumber);

        /// <summary>岗位数据（按岗位内码）</summary>
        BOSDynamicRow GetPostDataById(Context ctx, int postId);
        int GetOriginatorPost(Context ctx, string procInstId);
        string GetOriginatorPostName(Context ctx, string procInstId);
        string GetOriginatorPostNumber(Context ctx, string procInstId);
        /// <summary>
        /// Test-run counterpart of GetOriginatorPostNumber.
        /// </summary>
        string GetTestOriginatorPostNumber(Context ctx, string procInstId);
        /// <summary>
        /// Takes the user id as int here, whereas the other user ids in this interface are long.
        /// </summary>
        string GetUserNameByUserId(Context ctx, int userId);
    }
}
