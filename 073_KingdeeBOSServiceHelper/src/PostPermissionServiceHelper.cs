/*
 * Wraps post permission operations as static methods. Each method obtains an
 * IPostPermissionService through ServiceFactory.GetPostPermissionService, forwards its arguments,
 * and closes the service in finally. The reads cover the deployment config, the filter fields of
 * an object type, the current user's post permission for a filter, a user's role permission, and
 * raw role permission data. The remaining calls save the config and clear the config, filter
 * field, and role permission caches. SavePostConfig does not clear any cache itself; that takes a
 * separate ClearPostConfigCache call.
 */
using System.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// <para>功能描述: 岗位权限控制帮助类</para>
    /// </summary>
    public class PostPermissionServiceHelper
    {
        /// <summary>
        /// 获取岗位权限部署配置
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static PostPermissionConfig GetPostConfig(Context ctx)
        {
            // The service comes from the dedicated GetPostPermissionService factory method and is
            // obtained before the try, so a failing lookup leaves nothing for the finally block to
            // close.
            IPostPermissionService service = ServiceFactory.GetPostPermissionService(ctx);
            try
            {
                return service.GetPostConfig(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 保存岗位权限部署配置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="postConfig"></param>
        public static void SavePostConfig(Context ctx, PostPermissionConfig postConfig)
        {
            IPostPermissionService service = ServiceFactory.GetPostPermissionService(ctx);
            try
            {
                // Saving returns nothing, and this method does not call ClearPostConfigCache
                // afterwards.
                service.SavePostConfig(ctx, postConfig);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Returns the filter field list for one object type id, which is forwarded as given;
        /// ClearFilterFieldsCache takes the same key.
        /// </summary>
        public static List<PostFilterField> GetFilterFields(Context ctx, string objectTypeId)
        {
            IPostPermissionService service = ServiceFactory.GetPostPermissionService(ctx);
            try
            {
                return service.GetFilterFields(ctx, objectTypeId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 岗位权限过滤器，获取当前用户的岗位权限规则
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public static UserPostPermission GetPermission(Context ctx, PostFilterParamenter filter)
        {
            IPostPermissionService service = ServiceFactory.GetPostPermissionService(ctx);
            try
            {
                // The filter parameter object is passed through unchanged; all rule matching for
                // the current user happens in the service.
                return service.GetPermission(ctx, filter);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取用户所属角色组的岗位权限配置数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="roleId"></param>
        /// <param name="objectTypeId"></param>
        /// <returns></returns>
        public static PostAnalysisReult GetUserRolePermission(Context ctx, long userId, long roleId, string objectTypeId)
        {
            IPostPermissionService service = ServiceFactory.GetPostPermissionService(ctx);
            try
            {
                // userId, roleId and objectTypeId are forwarded in that order to the service
                // method of the same name, and the analysis result is returned untouched.
                return service.GetUserRolePermission(ctx, userId, roleId, objectTypeId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 清理岗位部署权限的缓存
        /// </summary>
        public static void ClearPostConfigCache(Context ctx)
        {
            IPostPermissionService service = ServiceFactory.GetPostPermissionService(ctx);
            try
            {
                service.ClearPostConfigCache(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>
        /// 清理限制字段缓存
        /// </summary>
        public static void ClearFilterFieldsCache(Context ctx, string objectTypeId)
        {
            IPostPermissionService service = ServiceFactory.GetPostPermissionService(ctx);
            try
            {
                // The cache is cleared for a single objectTypeId only, not for all object types.
                service.ClearFilterFieldsCache(ctx, objectTypeId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 清理角色岗位权限缓存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="roleId"></param>
        public static void ClearRolePermissionCache(Context ctx, long roleId)
        {
            IPostPermissionService service = ServiceFactory.GetPostPermissionService(ctx);
            try
            {
                // roleId is a long here, while GetPostPermissionData below takes its roleId as an
                // int.
                service.ClearRolePermissionCache(ctx, roleId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Reads role data through the service's GetRolePermission under a different public name
        /// and returns it as an untyped DynamicObject.
        /// </summary>
        public static DynamicObject GetPostPermissionData(Context ctx, int roleId)
        {
            IPostPermissionService service = ServiceFactory.GetPostPermissionService(ctx);
            try
            {
                return service.GetRolePermission(ctx, roleId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
