/*
 * Wraps the workflow participant service in static calls that resolve users, posts, departments
 * and participant types for workflow tasks. Each method gets an IWorkflowParticipantService for
 * the Context from ServiceFactory, forwards its arguments unchanged, and closes the service in a
 * finally block, so the service is released even when the call throws. Nothing is cached or shared
 * between calls.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.WorkflowMember;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.ServiceHelper
{
    public static class WorkflowParticipantServiceHelper
    {
        #region IWorkflowParticipantService

        /// <summary>
        /// 获取用户岗位列表
        /// </summary>
        public static DynamicObjectCollection GetUserPostList(Context ctx, List<long> userIds)
        {
            IWorkflowParticipantService service = ServiceFactory.GetWorkflowParticipantService(ctx);
            try
            {
                // Batch form taking many user ids and returning a DynamicObjectCollection. The
                // single-user overload below returns int–string pairs, so the two results have
                // different shapes.
                return service.GetUserPostList(ctx, userIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 取用户岗位列表
        /// </summary>
        public static IEnumerable<KeyValuePair<int, string>> GetUserPostList(Context ctx, long userId)
        {
            IWorkflowParticipantService service = ServiceFactory.GetWorkflowParticipantService(ctx);
            try
            {
                // The sequence is returned as the service built it. If it is lazily evaluated,
                // enumeration happens after CloseService in the finally block has run.
                return service.GetUserPostList(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 取用户岗位列表
        /// </summary>
        public static IEnumerable<KeyValuePair<int, string>> GetUserPostListByOrg(Context ctx, long userId, long orgId)
        {
            IWorkflowParticipantService service = ServiceFactory.GetWorkflowParticipantService(ctx);
            try
            {
                // Same result shape as the overload above, with orgId added to narrow the posts to
                // one organisation.
                return service.GetUserPostListByOrg(ctx, userId, orgId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取用户列表
        /// </summary>
        public static IList<UserMember> GetUserList(Context ctx, IEnumerable<IMember> memberList)
        {
            IWorkflowParticipantService service = ServiceFactory.GetWorkflowParticipantService(ctx);
            try
            {
                // Turns a sequence of IMember values into UserMember entries. The conversion is
                // done by the service, and an empty memberList is passed on as is.
                return service.GetUserList(ctx, memberList);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据任务取用户取职务Id
        /// </summary>
        public static int[] GetReceiverPostId(Context ctx, string assignId, long receiverId)
        {
            IWorkflowParticipantService service = ServiceFactory.GetWorkflowParticipantService(ctx);
            try
            {
                // assignId is a string task id, while receiverId is a long user id. The result is
                // an int array, unlike GetPostsByDepartment, which returns long ids.
                return service.GetReceiverPostId(ctx, assignId, receiverId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取员工的岗位
        /// </summary>
        public static IEnumerable<long> GetPostByStaff(Context ctx, IEnumerable<long> staffIds)
        {
            IWorkflowParticipantService service = ServiceFactory.GetWorkflowParticipantService(ctx);
            try
            {
                return service.GetPostByStaff(ctx, staffIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取参与者类型
        /// </summary>
        public static Dictionary<string, string> GetParticipantType(Context ctx)
        {
            IWorkflowParticipantService service = ServiceFactory.GetWorkflowParticipantService(ctx);
            try
            {
                // Returns a string-to-string dictionary built by the service. Callers should not
                // assume any particular set of keys.
                return service.GetParticipantType(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 根据用户仅且所在组织载入第一岗位
        /// </summary>
        public static IEnumerable<KeyValuePair<int, string>> GetFirstPost(Context ctx, long userId, long orgId)
        {
            IWorkflowParticipantService service = ServiceFactory.GetWorkflowParticipantService(ctx);
            try
            {
                // The two GetFirstPost overloads differ only in orgId. The one without it leaves
                // the choice of organisation to the service.
                return service.GetFirstPost(ctx, userId, orgId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据用户载入第一岗位
        /// </summary>
        public static IEnumerable<KeyValuePair<int, string>> GetFirstPost(Context ctx, long userId)
        {
            IWorkflowParticipantService service = ServiceFactory.GetWorkflowParticipantService(ctx);
            try
            {
                return service.GetFirstPost(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取部门下的岗位
        /// </summary>
        public static long[] GetPostsByDepartment(Context ctx, long deptId, bool includeChildDept)
        {
            IWorkflowParticipantService service = ServiceFactory.GetWorkflowParticipantService(ctx);
            try
            {
                // includeChildDept is passed through. Extending the search to child departments is
                // done by the service.
                return service.GetPostsByDepartment(ctx, deptId, includeChildDept);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 显示审批岗位选择
        /// </summary>
        public static bool IsShowApprovalPostSelect(Context ctx, String assignId)
        {
            IWorkflowParticipantService service = ServiceFactory.GetWorkflowParticipantService(ctx);
            try
            {
                // Returns only a bool for the caller to decide whether to show the post choice.
                // The helper has no UI logic of its own.
                return service.IsShowApprovalPostSelect(ctx, assignId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取岗位列表 By 组织
        /// </summary>
        public static IEnumerable<long> GetPostListByOrg(Context ctx, long orgId)
        {
            IWorkflowParticipantService service = ServiceFactory.GetWorkflowParticipantService(ctx);
            try
            {
                // Gives post ids for an organisation as IEnumerable<long>, without the names that
                // GetUserPostListByOrg pairs with each id.
                return service.GetPostListByOrg(ctx, orgId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        #endregion
    }
}
