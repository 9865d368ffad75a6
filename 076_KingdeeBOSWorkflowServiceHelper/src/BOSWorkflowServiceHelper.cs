/*
 * Forwards workflow operations to an IBOSWorkflowService: submitting bills or lists into a
 * process, asking for next states and next handlers, jumping process instances between activities,
 * running member and workflow tests, reversing multi-level approvals, and listing the participants
 * of current or history instances. Every method follows one pattern. It asks ServiceFactory for a
 * service bound to the given Context, makes exactly one call with its arguments passed through
 * unchanged, and returns that call's result as is. The finally block hands the service to
 * ServiceFactory.CloseService whether the call returns or throws. The class keeps no state between
 * calls, so its methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models.Template;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;
using Kingdee.BOS.Workflow.Models.Assignment;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
namespace Kingdee.BOS.Workflow.ServiceHelper
{
    public static class BOSWorkflowServiceHelper
    {
        /// <summary>
        /// Ids, prcList and option are forwarded as given. Nothing here checks that Ids and prcList
        /// line up or are non-empty, so empty or null input reaches the service unchanged.
        /// originatorPostId may be null and is passed on as null.
        /// </summary>
        public static IOperationResult ListSubmit(Context ctx, BusinessInfo businessInfo, Nullable<int> originatorPostId, Object[] Ids, List<FindPrcResult> prcList, OperateOption option)
        {
            // The service is obtained outside the try, so if GetBOSWorkflowService itself throws
            // there is nothing to close and CloseService is not reached.
            IBOSWorkflowService service = ServiceFactory.GetBOSWorkflowService(ctx);
            try
            {
                return service.ListSubmit(  ctx, businessInfo, originatorPostId, Ids, prcList,option);
            }
            finally
            {
                // CloseService runs on both the normal and the exceptional path. If it throws
                // during the exceptional path, its exception replaces the one from the service
                // call.
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Unlike the other methods, this one takes the bill's data entity obj before ctx. The
        /// forwarded call keeps that same order, so callers must not swap the first two arguments.
        /// </summary>
        public static IOperationResult BillSubmit(DynamicObject obj, Context ctx, TemplateVer PrcTemplate, Nullable<int> originatorPostId, BusinessInfo businessInfo, OperateOption option)
        {
            IBOSWorkflowService service = ServiceFactory.GetBOSWorkflowService(ctx);
            try
            {
                return service.BillSubmit(obj, ctx, PrcTemplate, originatorPostId, businessInfo, option);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// One of two GetNextState overloads. This one sends an activity instance id and a
        /// variables dictionary and gets back a bare collection of Activity. The other sends a
        /// single GetNextStateArgs and returns a GetNextStateResult.
        /// </summary>
        public static ICollection<Activity> GetNextState(Context ctx, string actInstId, IDictionary<string, Object> variables)
        {
            IBOSWorkflowService service = ServiceFactory.GetBOSWorkflowService(ctx);
            try
            {
                return service.GetNextState(ctx, actInstId, variables);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static GetNextStateResult GetNextState(Context ctx, GetNextStateArgs paramObj)
        {
            IBOSWorkflowService service = ServiceFactory.GetBOSWorkflowService(ctx);
            try
            {
                var result = service.GetNextState(ctx, paramObj);
                return result;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// When omitted, variables and nextHandler default to null and are forwarded as null.
        /// nextHandler maps int keys to lists of UserMember. targetKey is passed through without
        /// checks.
        /// </summary>
        public static void JumpFromIdleInst(Context ctx, string idleActivetyInstanceId, int targetKey, IDictionary<string, object> variables = null, Dictionary<int, IList<UserMember>> nextHandler = null)
        {
            IBOSWorkflowService service = ServiceFactory.GetBOSWorkflowService(ctx);
            try
            {
                service.JumpFromIdleInst(ctx, idleActivetyInstanceId, targetKey, variables, nextHandler);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// StartMemberTest and StartWFTest take the same WorkFlowTestArgs and differ only in the
        /// service method they call. Neither returns a value, so a caller sees the outcome only
        /// through side effects or an exception.
        /// </summary>
        public static void StartMemberTest(Context ctx, WorkFlowTestArgs paramObj)
        {
            IBOSWorkflowService service = ServiceFactory.GetBOSWorkflowService(ctx);
            try
            {
                service.StartMemberTest(ctx, paramObj);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static void StartWFTest(Context ctx, WorkFlowTestArgs paramObj)
        {
            IBOSWorkflowService service = ServiceFactory.GetBOSWorkflowService(ctx);
            try
            {
                service.StartWFTest(ctx, paramObj);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The attribute makes the compiler warn every caller of this overload. It passes variables
        /// and nextHandler as separate optional parameters, while the overload below carries its
        /// inputs in one GetPreNextHandlerArgs.
        /// </summary>
        [Obsolete("该函数已弃用。因为无法传参数CustomerVariables。")]
        public static List<ActualParticipants> GetPreNextHandler(Context ctx,
            Activity activity,
            string activityInstanceId,
            int targetStateKey,
            int postId,
            IDictionary<string, Object> variables = null,
            Dictionary<int, IList<UserMember>> nextHandler = null)
        {
            IBOSWorkflowService service = ServiceFactory.GetBOSWorkflowService(ctx);
            try
            {
                return service.GetPreNextHandler(ctx, activity, activityInstanceId, targetStateKey, postId, variables, nextHandler);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static List<ActualParticipants> GetPreNextHandler(Context ctx, GetPreNextHandlerArgs args)
        {
            IBOSWorkflowService service = ServiceFactory.GetBOSWorkflowService(ctx);
            try
            {
                return service.GetPreNextHandler(ctx, args);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>
        /// 多级审核单据发起反审核
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="pkIds"></param>
        public static void UnAuditMultiApproval(Context ctx, string formId, List<object> pkIds)
        {
            IBOSWorkflowService service = ServiceFactory.GetBOSWorkflowService(ctx);
            try
            {
                // pkIds is forwarded as the same List reference, so any change the service makes
                // to the list is visible to the caller.
                service.UnAuditMultiApproval(ctx, formId, pkIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 执行一次流程的跳转(管理员处理选择跳转)
        /// 执行完此方法之后，流程必须是还在运行的
        /// 跳转去1个非完成的状态
        /// </summary>    
        /// <param name="ctx"></param>
        /// <param name="procInstIds"></param>
        /// <param name="sourceInstId"></param>
        /// <param name="targetActivityId"></param>
        public static void JumpToNextActivity(Context ctx, string[] procInstIds, List<string> sourceInstId, int targetActivityId)
        {
            IBOSWorkflowService service = ServiceFactory.GetBOSWorkflowService(ctx);
            try
            {
                // procInstIds and sourceInstId are forwarded unchanged. This wrapper makes no
                // check of the summary's requirement that the target be a non-completed activity.
                service.JumpToNextActivity(ctx, procInstIds, sourceInstId, targetActivityId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>流程实例的全部参与人</summary>
        public static DynamicObject[] GetAllReceivers(Context ctx, string procInstId)
        {
            IBOSWorkflowService service = ServiceFactory.GetBOSWorkflowService(ctx);
            try
            {
                return service.GetAllReceivers(ctx, procInstId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>历史流程实例的全部参与人</summary>
        public static DynamicObject[] GetAllReceiversHis(Context ctx, string procInstId)
        {
            IBOSWorkflowService service = ServiceFactory.GetBOSWorkflowService(ctx);
            try
            {
                // Differs from GetAllReceivers only in the service method called. Both return the
                // service's DynamicObject array as received.
                return service.GetAllReceiversHis(ctx, procInstId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
