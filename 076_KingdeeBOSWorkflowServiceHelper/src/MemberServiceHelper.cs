/*
 * Looks up workflow members for users and roles by id, on behalf of the caller's context. Each
 * method gets the member service from ServiceFactory, forwards the context and ids in one call,
 * and closes the service in a finally block. The service is therefore released whether the call
 * returns or throws. The methods share no state and can be called in any order.
 */
using Kingdee.BOS;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.WorkflowMember;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.ServiceHelper
{
    /// <summary>
    /// 成员服务帮助类
    /// </summary>
    public class MemberServiceHelper
    {
        /// <summary>
        /// 通过用户ID获取用户成员
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static UserMember GetUserMember(Context ctx, string userId)
        {
            // The service is obtained before the try, so if GetMemberService itself throws there
            // is nothing to close and the exception goes straight to the caller.
            var svc = ServiceFactory.GetMemberService(ctx);
            try
            {
                return svc.GetUserMember(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 通过用户ID获取用户成员
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userIds"></param>
        /// <returns></returns>
        public static List<UserMember> GetUserMembers(Context ctx, List<string> userIds)
        {
            var svc = ServiceFactory.GetMemberService(ctx);
            try
            {
                // The list comes back exactly as the service builds it, and this helper does no
                // filtering or null check on userIds.
                return svc.GetUserMemebers(ctx, userIds);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 批量获取集合角色成员
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="roleIds"></param>
        /// <returns></returns>
        public static List<RoleMember> GetRoleMembers(Context ctx, List<string> roleIds)
        {
            var svc = ServiceFactory.GetMemberService(ctx);
            try
            {
                return svc.GetRoleMemebers(ctx, roleIds);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }
    }
}
