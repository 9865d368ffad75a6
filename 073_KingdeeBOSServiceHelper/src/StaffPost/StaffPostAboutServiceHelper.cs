/*
 * Exposes staff-post, role, user and organization lookups as static calls, each of which borrows
 * an IStaffPostAboutService from ServiceFactory for a single operation and then hands it back.
 * Every method takes the same path: resolve the service for the given context, forward its
 * arguments unchanged to the service method of the same name, and release the service in a finally
 * block so it is returned even if the call throws. No state is kept between calls, so the methods
 * can be called in any order. Several signatures chain together: the person IDs from
 * GetPersonByPostId (List<int>) match the input of GetUserIdByPersonId, GetUserInfoBypersonID and
 * GetPersonInfoByPersonId. The role IDs from GetRoleIdByPostId (List<long>) match
 * GetFiltRoleIdByOrgId and GetGroupAppByRoleId.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.StaffPost;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Objects.Post;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper.StaffPost
{
    /// <summary>
    /// 岗位绩效相关功能服务类
    /// </summary>
    public class StaffPostAboutServiceHelper
    {
        /// <summary>
        /// 获取直接上级员工
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="postNumber"></param>
        /// <param name="userOrgId"></param>
        /// <returns></returns>
        public static List<StaffSuperior> GetStaffSuperior(Context ctx, string postNumber, int userOrgId)
        {
            // The service is obtained before the try, so if GetService itself throws there is
            // nothing to close and the finally block is never entered.
            IStaffPostAboutService r = ServiceFactory.GetService<IStaffPostAboutService>(ctx);
            try
            {
                // The service method receives the same context the service was resolved with.
                // postNumber is a string and userOrgId an int, unlike the long organization IDs
                // taken by later methods in this class.
                return r.GetStaffSuperior(ctx, postNumber, userOrgId);
            }
            finally
            {
                // This runs after the return value has been computed but before it reaches the
                // caller, so the result is already in hand when the service is released.
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 获取角色集成配置
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static PostRoleConfig GetPostRoleIntegrationConfig(Context ctx)
        {
            IStaffPostAboutService r = ServiceFactory.GetService<IStaffPostAboutService>(ctx);
            try
            {
                // Only the context is passed, and the returned PostRoleConfig is handed back as
                // is. Nothing is cached here, so each call goes to the service again.
                return r.GetPostRoleIntegrationConfig(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 获取下属用户ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static List<long> GetExtUesrId(Context ctx)
        {
            IStaffPostAboutService r = ServiceFactory.GetService<IStaffPostAboutService>(ctx);
            try
            {
                // The list of IDs comes straight from the service; the helper neither sorts it nor
                // removes duplicates.
                return r.GetExtUesrId(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 添加切换身份日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="operateName"></param>
        /// <param name="regUserName"></param>
        /// <param name="operateResult"></param>
        /// <param name="description"></param>
        public static void SaveUpdateLog(Context ctx, string operateName, string regUserName, string operateResult, string description)
        {
            IStaffPostAboutService r = ServiceFactory.GetService<IStaffPostAboutService>(ctx);
            try
            {
                // With a void result, a failure can reach the caller only as an exception from the
                // service, which propagates after the finally block has closed it.
                r.SaveUpdateLog(ctx, operateName, regUserName, operateResult, description);
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 根据岗位ID获取人员ID
        /// </summary>
        /// <param name="ctx">当前登录上下文</param>
        /// <param name="postId">岗位ID</param>
        /// <returns>ResultInfo</returns>
        public static ResultInfo<List<int>> GetPersonByPostId(Context ctx, long postId)
        {
            // postId is a long here, while GetUserRoleByPostId and GetAllUserRoleByPostId take an
            // int post ID, so a caller holding a long must narrow it for those two.
            IStaffPostAboutService r = ServiceFactory.GetService<IStaffPostAboutService>(ctx);
            try
            {
                // The resulting List<int> of person IDs has the element type that
                // GetUserIdByPersonId, GetUserInfoBypersonID and GetPersonInfoByPersonId expect.
                return r.GetPersonByPostId(ctx, postId);
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 根据人员ID获取用户ID
        /// </summary>
        /// <param name="ctx">当前登录上下文</param>
        /// <param name="StaffId">人员ID列表</param>
        /// <returns>ResultInfo</returns>
        public static ResultInfo<List<long>> GetUserIdByPersonId(Context ctx, List<int> StaffId)
        {
            IStaffPostAboutService r = ServiceFactory.GetService<IStaffPostAboutService>(ctx);
            try
            {
                // StaffId is not checked for null or emptiness, so whatever the caller passes
                // reaches the service untouched. The ResultInfo that comes back is not inspected
                // here.
                return r.GetUserIdByPersonId(ctx, StaffId);
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 根据岗位ID获取用户
        /// </summary>
        /// <param name="ctx">当前登录上下文</param>
        /// <param name="postId">岗位ID</param>
        /// <returns>ResultInfo</returns>
        public static ResultInfo<List<UserRoleLink>> GetUserRoleByPostId(Context ctx, int postId)
        {
            IStaffPostAboutService r = ServiceFactory.GetService<IStaffPostAboutService>(ctx);
            try
            {
                // This takes the same int post ID and returns the same type as
                // GetAllUserRoleByPostId; the two differ only in which service method they call.
                return r.GetUserRoleByPostId(ctx, postId);
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 根据岗位ID获取用户全部信息
        /// </summary>
        /// <param name="ctx">当前登录上下文</param>
        /// <param name="postId">岗位ID</param>
        /// <returns>ResultInfo</returns>
        public static ResultInfo<List<UserRoleLink>> GetAllUserRoleByPostId(Context ctx, int postId)
        {
            IStaffPostAboutService r = ServiceFactory.GetService<IStaffPostAboutService>(ctx);
            try
            {
                return r.GetAllUserRoleByPostId(ctx, postId);
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 根据角色Id获取应用ID
        /// </summary>
        /// <param name="ctx">当前登录上下文</param>
        /// <param name="roles">角色Id</param>
        /// <returns>ResultInfo</returns>
        public static ResultInfo<List<RoleAppGroupLink>> GetGroupAppByRoleId(Context ctx, List<long> roles)
        {
            IStaffPostAboutService r = ServiceFactory.GetService<IStaffPostAboutService>(ctx);
            try
            {
                // roles is a list of long role IDs, the same shape that GetRoleIdByPostId and
                // GetFiltRoleIdByOrgId return, so their results can be passed in directly.
                return r.GetGroupAppByRoleId(ctx, roles);
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 根据用户ID获取应用ID
        /// </summary>
        /// <param name="ctx">当前登录上下文</param>
        /// <param name="userId">用户ID</param>
        /// <returns>ResultInfo</returns>
        public static ResultInfo<List<string>> GetGroupAppByUserId(Context ctx, long userId)
        {
            IStaffPostAboutService r = ServiceFactory.GetService<IStaffPostAboutService>(ctx);
            try
            {
                // Application IDs come back as strings, the same type GetUserInfoByGroupId expects
                // for its GroupApp argument.
                return r.GetGroupAppByUserId(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 根据角色Id获取用户ID
        /// </summary>
        /// <param name="ctx">当前登录上下文</param>
        /// <param name="roleId">角色Id</param>
        /// <returns>ResultInfo</returns>
        public static ResultInfo<List<long>> GetUserInfoByRoleId(Context ctx, long roleId)
        {
            IStaffPostAboutService r = ServiceFactory.GetService<IStaffPostAboutService>(ctx);
            try
            {
                // This takes a single role ID rather than a list, so looking up users for several
                // roles means one call, and one service acquisition, per role.
                return r.GetUserInfoByRoleId(ctx, roleId);
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 获取应用下的用户ID
        /// </summary>
        /// <param name="ctx">当前登录上下文</param>
        /// <param name="RoleId">角色ID</param>
        /// <param name="GroupApp">应用ID</param>
        /// <returns>ResultInfo</returns>
        public static ResultInfo<List<long>> GetUserInfoByGroupId(Context ctx, long RoleId, string GroupApp)
        {
            IStaffPostAboutService r = ServiceFactory.GetService<IStaffPostAboutService>(ctx);
            try
            {
                // RoleId and GroupApp are forwarded in this order, and the helper does not check
                // that GroupApp is non-empty.
                return r.GetUserInfoByGroupId(ctx, RoleId, GroupApp);
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 根据岗位ID和组织ID获取角色
        /// </summary>
        /// <param name="ctx">当前登录上下文</param>
        /// <param name="postId">岗位ID</param>
        /// <param name="orgId">orgId</param>
        /// <returns>ResultInfo</returns>
        public static ResultInfo<List<long>> GetRoleIdByPostId(Context ctx, long postId, long orgId)
        {
            IStaffPostAboutService r = ServiceFactory.GetService<IStaffPostAboutService>(ctx);
            try
            {
                // postId and orgId are both longs, so swapping them would still compile; the
                // caller has to keep the argument order right.
                return r.GetRoleIdByPostId(ctx, postId, orgId);
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 根据组织ID筛选角色
        /// </summary>
        /// <param name="ctx">当前登录上下文</param>
        /// <param name="roleList">角色ID</param>
        /// <param name="orgId">orgId</param>
        /// <returns>ResultInfo</returns>
        public static ResultInfo<List<long>> GetFiltRoleIdByOrgId(Context ctx, List<long> roleList, long orgId)
        {
            IStaffPostAboutService r = ServiceFactory.GetService<IStaffPostAboutService>(ctx);
            try
            {
                // The caller's roleList is handed over by reference together with orgId, so the
                // helper itself makes no copy of it.
                return r.GetFiltRoleIdByOrgId(ctx, roleList, orgId);
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 需要新增的岗位角色ID
        /// </summary>
        /// <param name="ctx">当前登录上下文</param>
        /// <param name="personId">人员Id</param>
        /// <param name="postId">岗位Id</param>
        /// <returns></returns>
        public static ResultInfo<List<long>> GetAddRoleIdByPersonId(Context ctx, long personId, long postId)
        {
            IStaffPostAboutService r = ServiceFactory.GetService<IStaffPostAboutService>(ctx);
            try
            {
                // personId and postId are both longs and are passed in that order.
                return r.GetAddRoleIdByPersonId(ctx, personId, postId);
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 需要删除组织权限的角色
        /// </summary>
        /// <param name="ctx">当前登录上下文</param>
        /// <param name="personId">人员Id</param>
        /// <param name="PostId">岗位Id</param>
        /// <param name="OrgId">OrgId</param>
        /// <returns>ResultInfo</returns>
        public static ResultInfo<List<long>> GetDelOrgRoleIdByPersonId(Context ctx, long personId, long PostId, long OrgId)
        {
            IStaffPostAboutService r = ServiceFactory.GetService<IStaffPostAboutService>(ctx);
            try
            {
                // This has the same parameter list as GetDelRoleIdByPersonId (person, post and
                // organization IDs, all long); the two differ only in which service method
                // computes the role IDs.
                return r.GetDelOrgRoleIdByPersonId(ctx, personId, PostId, OrgId);
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 获取需要删除岗位角色的权限的角色
        /// </summary>
        /// <param name="ctx">当前登录上下文</param>
        /// <param name="personId">人员Id</param>
        /// <param name="PostId">岗位Id</param>
        /// <param name="OrgId">OrgId</param>
        /// <returns>ResultInfo</returns>
        public static ResultInfo<List<long>> GetDelRoleIdByPersonId(Context ctx, long personId, long PostId, long OrgId)
        {
            IStaffPostAboutService r = ServiceFactory.GetService<IStaffPostAboutService>(ctx);
            try
            {
                return r.GetDelRoleIdByPersonId(ctx, personId, PostId, OrgId);
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 根据人员ID获取用户信息
        /// </summary>
        /// <param name="ctx">当前登录上下文</param>
        /// <param name="personIds">人员id</param>
        /// <returns>ResultInfo</returns>
        public static ResultInfo<List<UserRoleLink>> GetUserInfoBypersonID(Context ctx, List<int> personIds)
        {
            IStaffPostAboutService r = ServiceFactory.GetService<IStaffPostAboutService>(ctx);
            try
            {
                // personIds has int elements, matching GetPersonByPostId's output rather than the
                // long IDs used by most other lookups here.
                return r.GetUserInfoBypersonID(ctx, personIds);
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 根据人员ID获取人员角色信息
        /// </summary>
        /// <param name="ctx">当前登录上下文</param>
        /// <param name="personids">人员Id</param>
        /// <returns>ResultInfo</returns>
        public static ResultInfo<List<PostRoleLink>> GetPersonInfoByPersonId(Context ctx, List<int> personids)
        {
            IStaffPostAboutService r = ServiceFactory.GetService<IStaffPostAboutService>(ctx);
            try
            {
                // This returns PostRoleLink entries rather than the UserRoleLink entries that
                // GetUserInfoBypersonID produces for the same kind of input.
                return r.GetPersonInfoByPersonId(ctx, personids);
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 获取用户岗位，角色，组织信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userid">userid</param>
        /// <returns>ResultInfo</returns>
        public static ResultInfo<List<UserRoleLink>> GetUserInfobyUserid(Context ctx, long userid)
        {
            IStaffPostAboutService r = ServiceFactory.GetService<IStaffPostAboutService>(ctx);
            try
            {
                // userid is a long, matching the user ID lists returned by GetUserIdByPersonId and
                // GetUserInfoByRoleId.
                return r.GetUserInfobyUserid(ctx, userid);
            }
            finally
            {
                // As elsewhere in this class, the service is closed in finally, so an exception
                // from the lookup still releases it.
                ServiceFactory.CloseService(r);
            }
        }
    }
}
