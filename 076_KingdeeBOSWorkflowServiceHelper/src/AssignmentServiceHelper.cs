/*
 * Exposes the workflow's assignment (approval task) operations as static calls, and each one
 * passes its arguments unchanged to an IAssignmentService and returns that service's result as is.
 * Every method follows the same three steps: get a service instance from ServiceFactory with the
 * caller's context, make exactly one call on it, then close it in a finally block. The instance is
 * released whether the call returns or throws. The class has no fields, and each call gets and
 * closes its own instance, so callers need no setup and no call order. Validation, error handling
 * and any defaults beyond the optional parameters are left to the service.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Workflow;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.Models.Assignment;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Interface;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Workflow.ServiceHelper
{
    /// <summary>
    /// 审批分配服务工具
	/// </summary>
    public static class AssignmentServiceHelper
    {
        /// <summary>
        /// 获取加签接收人: the receivers added to the assignment by add-sign.
        /// </summary>
        public static List<long> GetAddSignedReceiverIdByAssignId(Context ctx, string assignId)
        {
            // A new service instance is taken for each call. It is fetched before the try, so if
            // GetAssignmentService throws, nothing was obtained, the finally block is never
            // entered and CloseService is not called.
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            // The try covers only the single service call, so the close step below is tied to that
            // one call and nothing else.
            try
            {
                // The receiver id list is the reference the service returns. No filtering or null
                // check happens here, so an empty or null list reaches the caller exactly as the
                // service produced it.
                return svc.GetAddSignedReceiverIdByAssignId(ctx, assignId);
            }
            finally
            {
                // This runs after the return value has been taken from the service call, so the
                // result is already in hand when the instance is closed. It also runs when the
                // call throws, and the exception then reaches the caller after the close.
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据任务内码获取分配记录
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="messageId">任务内码</param>
        /// <returns>分配记录</returns>
        public static string GetAssignIdByMessageId(Context ctx, string messageId)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // messageId is passed through untouched. How a task id maps to its assignment id,
                // and what an unknown id yields, are decided by the service.
                return svc.GetAssignIdByMessageId(ctx, messageId);
            }
            finally
            {
                // The close step is the same in every method: the instance obtained at the top is
                // released here on both the normal and the exceptional path.
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 用于加载审批流分配记录的实体
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="receiverId">指定用户审批</param>
        /// <param name="assignId">分配记录内码</param>
        /// <param name="needLock">是否需要校验锁</param>
        /// <returns>分配记录</returns>
        public static string OpenApprovalItem(Context ctx, long receiverId, string assignId, bool needLock)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // needLock has no default here, unlike the batch overload below, so a single-item
                // caller must decide whether the lock check applies. The flag is only forwarded.
                return svc.OpenApprovalItem(ctx, receiverId, assignId, needLock);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }
        /// <summary>
        /// 用于加载批量审批流分配记录的实体
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="receiverId">指定用户审批</param>
        /// <param name="assignIds">分配记录内码</param>
        /// <param name="needLock">是否需要校验锁</param>
        /// <returns>分配记录</returns>
        public static List<string> OpenApprovalItems(Context ctx, long receiverId, IEnumerable<string> assignIds, bool needLock = true)
        {
            // The same one-instance-per-call pattern applies to batch calls: a whole id sequence
            // is handled within one service instance.
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // needLock defaults to true, so a call that omits it asks the service for the lock
                // check. This helper never enumerates assignIds itself, so any deferred query
                // behind the sequence runs only when the service reads it.
                return svc.OpenApprovalItems(ctx, receiverId, assignIds, needLock);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 获取可批量的分配记录列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="receiverId">人员Id</param>
        /// <param name="assignId">当前分配记录</param>
        /// <returns>可批量的分配记录列表</returns>
        public static List<string> FindBatchAssignIds(Context ctx, long receiverId, string assignId)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // One current assignment id and one receiver go to the service, which returns a
                // list of assignment id strings. No check of the pairing between receiverId and
                // assignId happens on this side.
                return svc.FindBatchAssignIds(ctx, receiverId, assignId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 获取可以批量处理的分配记录
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assginList">分配记录列表</param>
        /// <returns>可以批量处理的分配记录</returns>
        public static List<string> GetBatchDealAssigns(Context ctx, IList<string> assginList)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // Unlike FindBatchAssignIds, this variant takes no receiver id, so only ctx and
                // the id list reach the service. The helper does not check whether the list is
                // null or empty.
                return svc.GetBatchDealAssigns(ctx, assginList);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据可批量的分配记录列表返回当前任务的所有可批量处理的Assign。
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="receiverId">人员Id</param>
        /// <param name="assignIds">可批量的分配记录列表</param>
        /// <returns>GetBatchAssignIdsResult</returns>
        public static GetBatchAssignIdsResult GetBatchAssignIds(Context ctx, long receiverId, IEnumerable<string> assignIds)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // The GetBatchAssignIdsResult object is passed back as the service built it. Here
                // a receiver id is paired with a sequence of ids, whereas FindBatchAssignIds takes
                // a single assignment id.
                return svc.GetBatchAssignIds(ctx, receiverId, assignIds);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据审批项内码批量设置审批项的阅读状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="status">设置状态</param>
        /// <param name="receiverId">接收者Id</param>
        /// <param name="assignIds">审批项内码</param>
        public static void SetApprovalItemReadStatus(Context ctx, ReadStatus status, long receiverId, params string[] assignIds)
        {
            // The instance is acquired even when there is nothing to update, because the helper
            // does not look at the id array first.
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // assignIds is a params array. A call that lists no ids still arrives here as an
                // empty array and still opens and closes a service instance, while an explicit
                // null is passed to the service as null.
                svc.SetApprovalItemReadStatus(ctx, status, receiverId, assignIds);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }
        #region Submit
        /// <summary>
        /// 提交审批项
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignContext">审批上下文</param>
        /// <returns>操作结果</returns>
        public static IOperationResult SubmitApprovalItem(Context ctx, AssignmentContext assignContext)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // The whole AssignmentContext goes to the service in one call. The single
                // IOperationResult it returns is handed back without inspection, and this helper
                // neither checks whether it succeeded nor throws on a failed result.
                return svc.SubmitApprovalItem(ctx, assignContext);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 批量提交审批项
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignContext">审批上下文</param>
        /// <returns>操作结果列表</returns>
        public static List<IOperationResult> SubmitApprovalItems(Context ctx, AssignmentContext assignContext)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // The batch form takes the same AssignmentContext type as the single submit but
                // returns a list of results. The helper does not match list entries to input
                // items, so any such mapping is whatever the service returns.
                return svc.SubmitApprovalItems(ctx, assignContext);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }
        #endregion

        /// <summary>
        /// 根据审批项内码获取审批项信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="receiverItemId">审批项内码</param>
        /// <returns>审批项对象</returns>
        public static ApprovalItem GetApprovalItemById(Context ctx, string receiverItemId)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // receiverItemId identifies an approval item, not an assignment, unlike most
                // lookups in this class, which take assignId. An unknown id yields whatever the
                // service returns.
                return svc.GetApprovalItemById(ctx, receiverItemId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据分配单ID获取审批项信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户ID</param>
        /// <param name="assignIds">分配单ID</param>
        /// <returns>审批项对象列表</returns>
        public static List<ApprovalItem> GetApprovalItemByAssignIds(Context ctx, long userId, IEnumerable<string> assignIds)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // userId and the id sequence are forwarded as given. Duplicate ids or an empty
                // sequence are handled by the service, not filtered here.
                return svc.GetApprovalItemByAssignIds(ctx, userId, assignIds);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据活动实例编号获得审批项对象集合
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="actInstIds">活动实例编号集合</param>
        /// <returns>审批项对象集合</returns>
        public static List<ApprovalItem> GetApprovalItemByActInstIds(Context ctx, IEnumerable<string> actInstIds)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // This lookup uses activity instance ids instead of assignment ids.
                // GetActInstIdByAssignId further down returns that id for a single assignment, so
                // the two can be chained.
                return svc.GetApprovalItemByActInstIds(ctx, actInstIds);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据审批项内码获取批工作流分配记录
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignId">分配记录内码</param>
        /// <returns>批工作流分配记录</returns>
        public static ApprovalAssign GetApprovalAssignByAssignId(Context ctx, string assignId)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // The returned ApprovalAssign is the record object from the service. A missing
                // record comes back as whatever the service yields, with no check here.
                return svc.GetApprovalAssignByAssignId(ctx, assignId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 转授批工作流分配记录
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignmentItems">被转授 批工作流分配记录 内码</param> 
        /// <param name="currReceiverId">原审批人内码</param>
        /// <param name="newReceiverId">转授审批人内码</param>
        /// <returns>转授动作返回结果集</returns>
        public static OperateResultCollection ForwardAssignment(Context ctx, IList<string> assignmentItems, long currReceiverId, long newReceiverId)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // This is the shortest of three ForwardAssignment overloads. Each one calls the
                // service overload with the same argument list instead of delegating to a longer
                // overload in this class, so no disposition or option default is supplied on this
                // side.
                return svc.ForwardAssignment(ctx, assignmentItems, currReceiverId, newReceiverId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }
        /// <summary>
        /// 输出转授结果
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignmentItems">待转授单据集合</param>
        /// <param name="currReceiverId">原审批人内码</param>
        /// <param name="newReceiverId">转授审批人内码</param>
        /// <param name="disposition">转授意见</param>
        /// <returns>转授动作返回结果集</returns>
        public static OperateResultCollection ForwardAssignment(Context ctx, IList<string> assignmentItems, long currReceiverId, long newReceiverId, string disposition)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // This overload adds the disposition text but still passes no OperateOption. The
                // service's own five-argument overload therefore decides how options are handled.
                return svc.ForwardAssignment(ctx, assignmentItems, currReceiverId, newReceiverId, disposition);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }
        /// <summary>
        /// 输出转授结果
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignmentItems">待转授单据集合</param>
        /// <param name="currReceiverId">原审批人内码</param>
        /// <param name="newReceiverId">转授审批人内码</param>
        /// <param name="disposition">转授意见</param>
        /// <param name="option">操作参数</param>
        /// <returns>转授动作返回结果集</returns>
        public static OperateResultCollection ForwardAssignment(Context ctx, IList<string> assignmentItems, long currReceiverId, long newReceiverId, string disposition, OperateOption option)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // The full form passes all six values, including the OperateOption, to the service
                // unchanged. The returned collection is whatever the service assembled for the
                // forwarded ids.
                return svc.ForwardAssignment(ctx, assignmentItems, currReceiverId, newReceiverId, disposition, option);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 解锁批工作流分配记录
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">当前用户ID</param>
        /// <param name="assignmentItems">待解锁的批工作流分配记录 内码</param>
        /// <returns>解锁结果集</returns>
        public static OperateResultCollection UnlockAssignment(Context ctx, long userId, IList<string> assignmentItems)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // This takes the acting user's id along with the ids to unlock.
                // UnlockAssignmentsByAdmin, by contrast, passes no user id and returns a list of
                // LockedAssign instead of an OperateResultCollection.
                return svc.UnlockAssignment(ctx, userId, assignmentItems);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 管理员解锁审批项
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignIds">审批项编号集合</param>
        /// <returns>执行结果</returns>
        public static List<LockedAssign> UnlockAssignmentsByAdmin(Context ctx, IEnumerable<string> assignIds)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // Only ctx and the id sequence are sent. No acting user id is passed, so which
                // user is acting can only come from ctx inside the service.
                return svc.UnlockAssignmentsByAdmin(ctx, assignIds);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据批工作流分配记录内码获取对应的单据FormID与单据主键
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignId">批工作流分配记录内码</param>
        /// <param name="formId">表单标识</param>
        /// <param name="keyValue">单据主键的值</param>
        public static void GetFormIdAndKeyValue(Context ctx, string assignId, out string formId, out string keyValue)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // Both out parameters are assigned only by the service call. If that call throws,
                // the exception leaves this method after the finally block and the caller never
                // reads formId or keyValue.
                svc.GetFormIdAndKeyValue(ctx, assignId, out formId, out keyValue);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据批工作流分配记录内码获取对应的流程版本与流程实例内码
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignId">批工作流分配记录内码</param>
        /// <param name="versionId">流程版本id</param>
        /// <param name="procInstId">流程实例内码</param>
        public static void GetProcInstIdAndVersionId(Context ctx, string assignId, out string versionId, out string procInstId)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // This uses the same out-parameter pattern as GetFormIdAndKeyValue. The order is
                // versionId then procInstId, the reverse of the method name, so positional callers
                // must match this order.
                svc.GetProcInstIdAndVersionId(ctx, assignId, out versionId, out procInstId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 判断分配记录是否可以锁定
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignId">批工作流分配记录 内码</param>
        /// <returns>是否允许锁定</returns>
        public static bool IsAllowLock(Context ctx, string assignId)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // Only the service's boolean is returned. This helper itself changes no lock
                // state; locking is a flag on OpenApprovalItem and OpenApprovalItems.
                return svc.IsAllowLock(ctx, assignId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 是否允许转授批工作流
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">当前用户标识</param>
        /// <param name="assignIds">批工作流分配记录 内码</param>
        /// <returns>转授动作判断结果结果集</returns>
        public static OperateResultCollection IsAllowForward(Context ctx, long userId, IList<string> assignIds)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // This is the check that goes with ForwardAssignment and takes the same id list
                // type. It returns an OperateResultCollection instead of a single boolean.
                return svc.IsAllowForward(ctx, userId, assignIds);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据任务明细获取单据类型与内码
        /// </summary>
        /// <param name="ctx">上下文</param> 
        /// <param name="assignIds">批工作流分配记录 内码</param>
        /// <returns>单据类型与内码集合</returns>
        public static List<Tuple<string, string>> GetBillPKValueByAssignIds(
            Context ctx, IEnumerable<string> assignIds)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // The list of string pairs is built by the service. Which tuple item holds which
                // value, and how ids without a bill are treated, are fixed there rather than here.
                return svc.GetBillPKValueByAssignIds(ctx, assignIds);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 判断该审批项是否可以处理
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">人员标识</param>
        /// <param name="assignId">批工作流分配记录 内码</param>
        /// <param name="isAllowBatch">是否允许批量</param>
        /// <returns>允许处理</returns>
        [Obsolete("Please use IsAllowProecss(Context ctx, long userId, string assignId, bool isAllowBatch, AssignResultApprovalType actionType)")]
        public static OperateResult IsAllowProecss(Context ctx, long userId, string assignId, bool isAllowBatch)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // This overload is kept for callers that give no action type. It forwards to the
                // service overload without actionType rather than supplying a default
                // AssignResultApprovalType itself.
                return svc.IsAllowProecss(ctx, userId, assignId, isAllowBatch);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 判断该审批项是否可以处理
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">人员标识</param>
        /// <param name="assignId">批工作流分配记录 内码</param>
        /// <param name="isAllowBatch">是否允许批量</param>
        /// <param name="actionType">动作类型</param>
        /// <returns>允许处理</returns>
        public static OperateResult IsAllowProecss(
            Context ctx, long userId, string assignId, bool isAllowBatch, AssignResultApprovalType actionType)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // This is the overload named in the Obsolete message above. actionType is
                // forwarded together with the other four values, all untouched.
                return svc.IsAllowProecss(ctx, userId, assignId, isAllowBatch, actionType);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 判断该审批项是否可以处理(批量)
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">人员标识</param>
        /// <param name="assignIds">批工作流分配记录 内码</param>
        /// <returns>返回处理结果集</returns>
        public static OperateResultCollection IsAllowProecssBatch(Context ctx, long userId, IEnumerable<string> assignIds)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // This is the batch check without an action type. It mirrors the older single-item
                // overload, since the service is again called without actionType.
                return svc.IsAllowProecssBatch(ctx, userId, assignIds);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 判断该审批项是否可以处理(批量)
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">人员标识</param>
        /// <param name="assignIds">批工作流分配记录 内码</param>
        /// <param name="actionType">动作类型</param>
        /// <returns>返回处理结果集</returns>
        public static OperateResultCollection IsAllowProecssBatch(
            Context ctx, long userId, IEnumerable<string> assignIds, AssignResultApprovalType actionType)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // actionType is forwarded with the user id and id sequence. The batch result
                // collection is returned as built by the service.
                return svc.IsAllowProecssBatch(ctx, userId, assignIds, actionType);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }


        /// <summary>
        /// 根据批工作流分配记录内码获取对应的活动配置信息
        /// </summary>
        /// <param name="ctx">上下文</param> 
        /// <param name="assignId">批工作流分配记录内码</param>
        /// <param name="tmpDetailId">TmpDetail.Id</param>
        /// <param name="versionId">WFTmpMain.VersionId</param>
        /// <param name="activityId">TmpActivity.Id</param>
        public static void GetActCfgByAssignId(Context ctx, string assignId, out long tmpDetailId, out string versionId, out int activityId)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // Three out values come back from a single service call. activityId is an int, the
                // TmpDetail id a long and the version id a string, matching the service signature.
                svc.GetActCfgByAssignId(ctx, assignId, out tmpDetailId, out versionId, out activityId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据单据获取批工作流内码
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">表单编码</param>
        /// <param name="ids">单据内码</param>
        /// <returns>分配记录标识,KEY为单据内码，Value为分配纪录标识</returns>
        public static Dictionary<string, string> GetApprovalAssignIDByKeyValues(Context ctx, string formId, object[] ids)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // ids is an object array, so bill keys of any type can be passed. Converting them
                // to the string keys of the returned dictionary happens inside the service.
                return svc.GetApprovalAssignIDByKeyValues(ctx, formId, ids);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据单据和当前活动查询批工作流内码
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">单据标识</param>
        /// <param name="billPkId">单据内码</param>
        /// <param name="activityId">活动标识</param>
        /// <returns>分配记录内码</returns>
        public static string GetAssignIdByKeyValues(Context ctx, string formId, object billPkId, int activityId)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // This is the single-bill counterpart of GetApprovalAssignIDByKeyValues, with an
                // activity id added so that one activity's assignment is chosen. billPkId stays an
                // object, just as in the batch form.
                return svc.GetAssignIdByKeyValues(ctx, formId, billPkId, activityId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据接收者人员标识item内码获取人员标识
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="recieverItemID">item表内码</param>
        /// <param name="assignId">当前审批分配记录表标识任务ID</param>
        /// <returns>人员标识</returns>
        public static long GetReceiverByRecieverItemID(Context ctx, string recieverItemID, string assignId)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // This turns a receiver item id into a numeric user id, with assignId forwarded as
                // well. GetReceiverItemIDByAssignID below yields the item id for an assignment, so
                // the two can be chained.
                return svc.GetReceiverByRecieverItemID(ctx, recieverItemID, assignId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据批工作流分配记录获取接收者item内码
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignId">批工作流分配记录内码</param>
        /// <returns>接收者item内码</returns>
        public static string GetReceiverItemIDByAssignID(Context ctx, string assignId)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // It returns the receiver item id as a string, which is the form
                // GetReceiverByRecieverItemID above expects as its first id argument.
                return svc.GetReceiverItemIDByAssignID(ctx, assignId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据分配记录获取当前审批项内码
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignId">分配记录内码</param>
        /// <returns>审批项内码</returns>
        public static string GetFinishApprovalItemIdByAssignId(Context ctx, string assignId)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // assignId is forwarded unchanged. The returned item id string comes directly from
                // the service, with no check for an empty or null value.
                return svc.GetFinishApprovalItemIdByAssignId(ctx, assignId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据分配记录获取活动实例内码
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignId">分配记录内码</param>
        /// <returns>活动实例内码</returns>
        public static string GetActInstIdByAssignId(Context ctx, string assignId)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // The activity instance id returned here is the form accepted by
                // GetApprovalItemByActInstIds.
                return svc.GetActInstIdByAssignId(ctx, assignId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据批工作流分配记录获取活动定义
        /// </summary>
        /// <param name="ctx">上下文</param> 
        /// <param name="assignId">批工作流分配记录内码</param>
        /// <param name="CanReject">是否允许驳回</param>
        /// <returns>活动定义对象</returns>
        public static Activity GetActDefineByAssignId(Context ctx, string assignId, out bool CanReject)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // CanReject is an out value set by the same service call that returns the
                // Activity, so both come from one round trip on one instance.
                return svc.GetActDefineByAssignId(ctx, assignId, out CanReject);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据分配记录获取流程类型
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignId">分配记录内码</param>
        /// <returns>流程类型</returns>
        public static ProcessType GetProcessTypeByAssginId(Context ctx, string assignId)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // It returns only the ProcessType of the assignment's process.
                // GetProcessByAssginId below returns the full Process object for the same id.
                return svc.GetProcessTypeByAssginId(ctx, assignId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据批工作流分配记录ID获取流程定义对象
        /// </summary>
        /// <param name="ctx">上下文</param> 
        /// <param name="assignId">批工作流分配记录ID</param>
        /// <returns>流程定义对象</returns>
        public static Process GetProcessByAssginId(Context ctx, string assignId)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // The Process object is passed back as is, and no caching happens in this class,
                // so each call creates a new service instance and makes a new query.
                return svc.GetProcessByAssginId(ctx, assignId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据分配记录和状态获取流程内码
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignId">分配记录内码</param>
        /// <param name="status">审批项状态</param>
        /// <returns>流程内码</returns>
        public static string GetPrcInstByAssignId(Context ctx, string assignId, ApprovalItemStatus status = ApprovalItemStatus.UnCompleted)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // status defaults to ApprovalItemStatus.UnCompleted, so leaving it out asks about
                // uncompleted items. Any other status must be passed explicitly.
                return svc.GetPrcInstByAssignId(ctx, assignId, status);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据流程实例获取活动名称
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="procInstId">流程实例内码</param>
        /// <returns>活动名称</returns>
        public static string GetActNameByProcinstId(Context ctx, string procInstId)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // procInstId is forwarded unchanged, and the activity name string comes straight
                // from the service.
                return svc.GetActNameByProcinstId(ctx, procInstId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 获取当前流程未办理人信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="procInstId">流程实例内码</param>
        /// <returns>未办理人信息</returns>
        public static DynamicObjectCollection GetUnhandledReceiversByProcInst(Context ctx, IEnumerable<string> procInstId)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // Despite the singular parameter name, procInstId is a sequence of process
                // instance ids. The rows come back as a DynamicObjectCollection whose fields are
                // defined by the service.
                return svc.GetUnhandledReceiversByProcInst(ctx, procInstId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 设置已提醒状态(分配纪录级别)
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignId">分配记录内码</param>
        /// <param name="receiverIds">接收人标识集合</param>
        /// <param name="isReminder">true-已通知；false-取消已通知状态</param>
        public static void SetReminderStatus(Context ctx, string assignId, IEnumerable<long> receiverIds, bool isReminder=true)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // Because isReminder defaults to true, a call that gives only the assignment and
                // receivers sets the reminded mark. Clearing the mark requires an explicit false.
                svc.SetReminderStatus(ctx, assignId, receiverIds, isReminder);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 指定活动获得指定审批记录下待办任务未办理人
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="cancelAssigns">取消审批人参数</param>
        public static void GetCancelAssigns(Context ctx, GetCancelAssignsArgs cancelAssigns)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // The method returns nothing, so any output reaches the caller only through the
                // GetCancelAssignsArgs object it passed in, or through the service's side effects.
                svc.GetCancelAssigns(ctx, cancelAssigns);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 获取我的待办
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>返回我的待办</returns>
        public static IndexAssign[] GetIndexAssign(Context ctx)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // No user id is passed, so the only input the service receives is ctx.
                return svc.GetIndexAssign(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 获取我的待办，快捷工作台使用
        /// </summary>
        /// <param name="ctx">上下文对象</param>
        /// <param name="top">top数量</param>
        /// <returns>我的待办集合</returns>
        public static IndexAssign[] GetIndexAssignTop(Context ctx, int top)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // top is forwarded without any range check, so zero or negative values reach the
                // service unchanged.
                return svc.GetIndexAssignTop(ctx, top);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 获取我的待办数量
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>待办数量</returns>
        public static int GetIndexAssignCount(Context ctx)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // This is a count-only query, which lets a caller show a number without fetching
                // the IndexAssign array that GetIndexAssign returns.
                return svc.GetIndexAssignCount(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 获取我的已办
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>已办集合</returns>
        public static IndexAssign[] GetIndexFinishedAssign(Context ctx)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // Like GetIndexAssign, it takes only ctx, and the array is returned as the service
                // built it.
                return svc.GetIndexFinishedAssign(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 获取工作流布局标识
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">表单标识</param>
        /// <param name="pkId">表单主键</param>
        /// <returns>工作流布局标识</returns>
        public static string GetWorkflowLayoutId(Context ctx, string formId, string pkId)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // pkId is a string here, unlike GetAssignIdByKeyValues, which takes an object key.
                // Both ids are forwarded untouched.
                return svc.GetWorkflowLayoutId(ctx, formId, pkId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 询问是否允许转签
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="currentUserId">当前登录用户</param>
        /// <param name="assignId">分配记录表</param>
        /// <param name="addReceiverList">增加的审批人集合</param>
        /// <returns>操作结果</returns>
        public static OperateResultCollection CheckCannotAddsign(Context ctx, long currentUserId, string assignId, List<long> addReceiverList = null)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // addReceiverList defaults to null and the null is forwarded as is, so the service
                // sees no proposed receivers unless the caller passes a list.
                return svc.CheckCannotAddsign(ctx, currentUserId, assignId, addReceiverList);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 转签
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignId">当前分配记录</param>
        /// <param name="addReceiverList">被转签审批人集合</param>
        /// <param name="strDisposition">转签意见</param>
        /// <param name="addsignType">转签类型（串签、并签）</param>
        /// <returns>操作结果</returns>
        public static OperateResultCollection AddsignAssignment(Context ctx, string assignId, List<long> addReceiverList, AddsignType addsignType, string strDisposition)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // In both this helper and the service call, addsignType comes before
                // strDisposition, which differs from the order of the parameter docs above.
                // Positional callers must follow the signature.
                return svc.AddsignAssignment(ctx, assignId, addReceiverList, addsignType, strDisposition);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据流程模版和单据编号获取分配记录
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="procDefId">流程模版id</param>
        /// <param name="billNumber">单据编号</param>
        /// <returns>分配记录内码</returns>
        public static string GetAssignIdByBill(Context ctx, string procDefId, string billNumber)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // The lookup uses a process definition id and a bill number, not a bill key value,
                // and returns one assignment id string.
                return svc.GetAssignIdByBill(ctx, procDefId, billNumber);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 校验审批人是否已经转签（是转签人或者被转签人）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignId">分配记录表</param>
        /// <param name="receiverId">当前审批人</param>
        /// <returns>校验结果</returns>
        public static bool CheckReceiverIsAddsign(Context ctx, string assignId, long receiverId)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // Argument order here is assignId then receiverId. IsConsignorByAssignId further
                // down takes the user id first.
                return svc.CheckReceiverIsAddsign(ctx, assignId, receiverId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 获取当前单据的审批进度，组装当前审批中的实例模型数据
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="billBusinessInfo">单据业务信息</param>
        /// <param name="approvalAssignId">审批分配</param>
        /// <returns>活动实例模型</returns>
        public static ObjectActivityInstance ConvertActivityModel(Context context, BusinessInfo billBusinessInfo, string approvalAssignId)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(context);
            try
            {
                // This overload has no current approval item, so the service works from the
                // business info and assignment id alone.
                return svc.ConvertActivityModel(context, billBusinessInfo, approvalAssignId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 获取当前单据的审批进度，组装当前审批中的实例模型数据
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="billBusinessInfo">单据业务信息</param>
        /// <param name="approvalAssignId">审批分配</param>
        /// <param name="currentApprovalItem">当前的审批项对象</param>
        /// <returns>活动实例模型</returns>
        public static ObjectActivityInstance ConvertActivityModel(Context context, BusinessInfo billBusinessInfo, string approvalAssignId, ApprovalItem currentApprovalItem)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(context);
            try
            {
                // This overload passes an ApprovalItem the caller already holds, along with the
                // same business info and assignment id as the shorter overload.
                return svc.ConvertActivityModel(context, billBusinessInfo, approvalAssignId, currentApprovalItem);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 取得可跳转的目标活动
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="procInstId">流程实例ID</param>
        /// <returns>可驳回的当前活动和其它活动</returns>
        public static JumpInfoModel GetJumpTargetActivities(Context ctx, string procInstId)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // It returns a single JumpInfoModel, whereas GetJumpInfos below returns an array
                // for the same process instance id.
                return svc.GetJumpTargetActivities(ctx, procInstId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据流程实例内码获取驳回活动信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="procInstId">流程实例内码</param>
        /// <returns>驳回信息集合</returns>
        public static JumpInfoModel[] GetJumpInfos(Context ctx, string procInstId)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // The array is returned as the service built it. An instance with nothing to
                // reject to yields whatever the service returns.
                return svc.GetJumpInfos(ctx, procInstId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 批量审批，审批结果是每条进来审批对应的执行结果集
        /// </summary>
        /// <param name="ctx">用户session对象</param>
        /// <param name="userId">当前用户id</param>
        /// <param name="ids">分配表的id</param>
        /// <param name="approvalType">AssignResultApprovalType</param>
        /// <returns>执行结果集</returns>
        public static List<IOperationResult> QuickAudit(Context ctx, long userId, string[] ids, AssignResultApprovalType approvalType = AssignResultApprovalType.Normal)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // approvalType defaults to AssignResultApprovalType.Normal. ids is forwarded as
                // the same array, and the result list comes back without the helper matching
                // entries to ids.
                return svc.QuickAudit(ctx, userId, ids, approvalType);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 基于单据审批,审批结果是每条进来审批对应的执行结果集
        /// </summary>
        /// <param name="ctx">用户session对象</param>
        /// <param name="userId">当前用户id</param>
        /// <param name="formId">formId</param>
        /// <param name="pkValues">单据内码</param>
        /// <param name="approvalType">AssignResultApprovalType</param>
        /// <returns>执行结果集</returns>
        public static List<IOperationResult> QuickAuditByFormId(Context ctx, long userId, string formId, string[] pkValues, AssignResultApprovalType approvalType = AssignResultApprovalType.Normal)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // This is the bill-based variant: formId plus bill key values replace assignment
                // ids. approvalType has the same Normal default as in QuickAudit.
                return svc.QuickAuditByFormId(ctx, userId, formId, pkValues, approvalType);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 工作流审批数服务调用
        /// </summary>
        /// <param name="ctx">Session</param>
        /// <param name="obj">参数对象</param>
        /// <returns>返回执行结果集合</returns>
        public static List<IOperationResult> WorkflowAudit(Context ctx, Kingdee.BOS.JSON.JSONObject obj)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // The JSONObject is passed untouched. No field of obj is read or checked here;
                // every part of its content is interpreted by the service.
                return svc.WorkflowAudit(ctx, obj);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 工作流加签服务接口
        /// </summary>
        /// <param name="ctx">Session</param>
        /// <param name="obj">参数对象</param>
        /// <returns>返回执行结果集合</returns>
        public static List<IOperationResult> WorkflowAddSign(Context ctx, Kingdee.BOS.JSON.JSONObject obj)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // This uses the same JSONObject-in, result-list-out shape as WorkflowAudit, but
                // calls the service's add-sign entry point.
                return svc.WorkflowAddSign(ctx, obj);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }
        /// <summary>
        /// 用单据类型单据内码判断是存在异常实例
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">单据类型</param>
        /// <param name="keyValue">单据内码</param>
        /// <returns>true表存在异常实例</returns>
        public static bool IsExistsAscProcInst(Context ctx, string formId, string keyValue)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // formId and keyValue go to the service as two strings, and the boolean answer is
                // returned directly.
                return svc.IsExistsAscProcInst(ctx, formId, keyValue);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据流程实例内码预判是否能实现流程终结
        /// </summary>
        /// <param name="ctx">session对象</param>
        /// <param name="procInstId">流程实例内码</param>
        /// <returns>预判结果</returns>
        public static WorkflowPredictionResult GetWorkflowPrediction(Kingdee.BOS.Context ctx, string procInstId, Kingdee.BOS.Workflow.Assignment.WorkflowPrediction.WorkflowPredictionOption option)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // option is forwarded as given, null included. No default option is built on this
                // side.
                return svc.GetWorkflowPrediction(ctx, procInstId, option);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// This overload has no option. It calls the service's two-argument GetWorkflowPrediction
        /// rather than building a default option here, so the behaviour without an option is
        /// decided by the service.
        /// </summary>
        public static WorkflowPredictionResult GetWorkflowPrediction(Kingdee.BOS.Context ctx, string procInstId)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                return svc.GetWorkflowPrediction(ctx, procInstId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 创建短寿命的url token,用于推送消息审批待办钉钉、企业微信等
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户id</param>
        /// <param name="assignId">分配id</param>
        /// <returns>token地址</returns>
        public static string CreateApprovalUrl(Context ctx, string userId, string assignId)
        {
            IAssignmentService svc = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // userId is a string here, unlike the long user ids used elsewhere in this class.
                // The service builds the address and returns it as a string.
                return svc.CreateApprovalUrl(ctx, userId, assignId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>加签接收人检查：提交前要提示的信息（空：无）</summary>
        public static string CheckAddsignReceiveInfo(Context ctx, string assignId, long userId)
        {
            // The same acquire-call-close pattern applies, with the local named service instead of
            // svc.
            IAssignmentService service = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // A non-empty string is a message to show before submitting. The helper returns it
                // without trimming or checking it.
                return service.CheckAddsignReceiveInfo(ctx, assignId, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>提交前校验必录项（null：通过）</summary>
        public static IOperationResult SubmitValidateMustInput(Context ctx, Kingdee.BOS.Workflow.Models.ApprovalAssignment.AssignmentContext assignContext)
        {
            IAssignmentService service = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // It uses the same AssignmentContext type as SubmitApprovalItem. The result is
                // returned as is, so callers test it for null to detect a pass.
                return service.SubmitValidateMustInput(ctx, assignContext);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>用户是否为该任务的委托人</summary>
        public static bool IsConsignorByAssignId(Context ctx, long userId, string assignId)
        {
            IAssignmentService service = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // The user id comes first and the assignment id second, the reverse of
                // CheckReceiverIsAddsign. The boolean comes straight from the service.
                return service.IsConsignorByAssignId(ctx, userId, assignId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>邮件审批是否需要登录认证</summary>
        public static bool GetMailIsLoginAthen(Context ctx)
        {
            IAssignmentService service = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // It takes no assignment or user id; only ctx reaches the service.
                return service.GetMailIsLoginAthen(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>委托人审批时强制转交受托任务（有结果时不再处理当前待办）</summary>
        public static List<IOperationResult> ForceForwardAssignmentWhenConsignorApproval(Context ctx, long userId, List<Kingdee.BOS.Workflow.Assignment.ApprovalItem> approvalItems)
        {
            IAssignmentService service = ServiceFactory.GetAssignmentService(ctx);
            try
            {
                // The approvalItems list is passed as the same list reference. A non-empty result
                // tells the caller to stop handling the current pending task, so callers check the
                // count before continuing.
                return service.ForceForwardAssignmentWhenConsignorApproval(ctx, userId, approvalItems);
            }
            finally
            {
                // As in every method above, closing happens here even if the forced forward
                // throws, so no instance outlives the call.
                ServiceFactory.CloseService(service);
            }
        }
    }
}
