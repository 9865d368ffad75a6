/*
 * Exposes permission data operations as static calls: security-domain permission groups, role
 * permission results, authorized objects, clearing function permission items and base-data apply
 * lists. Each method obtains an IPermissionDataService from ServiceFactory for the context,
 * forwards its arguments unchanged and returns the service's result. It closes the service in
 * finally, so a throwing call still releases it. The helper keeps no state between calls, and
 * results and exceptions come straight from the service.
 */
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.Permission;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Objects.Permission.Objects;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Permission;

namespace Kingdee.BOS.ServiceHelper
{
    public static class PermissionDataServiceHelper
    {
        /// <summary>
        /// 获取默认的安全域权限组
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="subSystemId"></param>
        /// <returns></returns>
        public static DynamicObjectCollection GetSubSystemPermissionGroup(Context ctx, string subSystemId)
        {
            // The service is fetched on every call; nothing is cached in this class.
            var svr = ServiceFactory.GetService<IPermissionDataService>(ctx);
            try
            {
                return svr.GetSubSystemPermissionGroup(ctx, subSystemId);
            }
            finally
            {
                // Runs after the return expression is evaluated, so the result is already taken
                // before the service is closed.
                ServiceFactory.CloseService(svr);
            }
        }

        /// <summary>
        /// 获取用户在角色与安全域组下的权限详细结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strSysPermissionInfoID"></param>
        /// <param name="strRoleId"></param>
        /// <param name="strSubSystemId"></param>
        /// <returns></returns>
        public static List<SubSysteItemGroupPermissionInfo> GetSubSystemGroupPermissionResultInRole(Context ctx, string strSysPermissionInfoID, string strRoleId, string strSubSystemId)
        {
            var svr = ServiceFactory.GetService<IPermissionDataService>(ctx);
            try
            {
                // The three id strings are passed in the order permission info, role, subsystem;
                // swapping them still compiles because all are strings.
                return svr.GetSubSystemGroupPermissionResultInRole(ctx, strSysPermissionInfoID, strRoleId, strSubSystemId);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }

        /// <summary>
        /// 根据角色获取授权的主体对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="roleId"></param>
        /// <returns></returns>
        public static PermissionObjectCollection GetAuthorizedPermissionObjectCollection(Context ctx, string roleId)
        {
            var svr = ServiceFactory.GetService<IPermissionDataService>(ctx);
            try
            {
                // The role id is a string here, while the clearing methods below take an int role
                // id and ClearFunPermissonSettingByRoleIds takes long ids.
                return svr.GetAuthorizedPermissionObjectCollection(ctx, roleId);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }

        /// <summary>
        /// 清除角色下无效的功能权限项数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="roleId"></param>
        /// <param name="strObjectId"></param>
        /// <returns></returns>
        public static ResultInfo ClearInvaildFunItemData(Context ctx, int roleId, string strObjectId)
        {
            var svr = ServiceFactory.GetService<IPermissionDataService>(ctx);
            try
            {
                // Overload for one object id; the next overload takes a list and forwards it as it
                // is.
                return svr.ClearInvaildFunItemData(ctx, roleId, strObjectId);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }
        /// <summary>
        /// 清除角色下无效的功能权限项数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="roleId"></param>
        /// <param name="strObjectIds"></param>
        /// <returns></returns>
        public static ResultInfo ClearInvaildFunItemData(Context ctx, int roleId, List<string> strObjectIds)
        {
            var svr = ServiceFactory.GetService<IPermissionDataService>(ctx);
            try
            {
                // This helper neither checks nor copies the list; null or empty input goes to the
                // service unchanged.
                return svr.ClearInvaildFunItemData(ctx, roleId, strObjectIds);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }

        /// <summary>
        /// 获取权限控制下的主体对象列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="permissionQueryCondtion"></param>
        /// <returns></returns>
        public static List<PermissionObjectInfo> GetAuthObjects(Context ctx, PermissionQueryCondtion permissionQueryCondtion)
        {
            var svr = ServiceFactory.GetService<IPermissionDataService>(ctx);
            try
            {
                // Takes the same query condition type as GetAuthObjectColleciton; this one returns
                // typed PermissionObjectInfo items, that one a DynamicObjectCollection.
                return svr.GetAuthObjects(ctx, permissionQueryCondtion);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }

        /// <summary>
        /// Untyped counterpart of GetAuthObjects, returning DynamicObjectCollection rows for the
        /// same PermissionQueryCondtion.
        /// </summary>
        public static DynamicObjectCollection GetAuthObjectColleciton(Context ctx, PermissionQueryCondtion permissionQueryCondtion)
        {
            var svr = ServiceFactory.GetService<IPermissionDataService>(ctx);
            try
            {
                return svr.GetAuthObjectColleciton(ctx, permissionQueryCondtion);
            }
            finally
            {
                // Same acquire, call, close pattern; the collection is returned to the caller as
                // received from the service.
                ServiceFactory.CloseService(svr);
            }
        }

        /// <summary>
        ///获取基础资料数据申请权限列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="permissionQueryCondtion"></param>
        /// <returns></returns>
        public static List<BaseDataApplyListObjectInfo> GetBaseDataApplyAuthObjects(Context ctx, PermissionQueryCondtion permissionQueryCondtion, string baseDataObjectTypeId)
        {
            var svr = ServiceFactory.GetService<IPermissionDataService>(ctx);
            try
            {
                // baseDataObjectTypeId is passed alongside the query condition as a separate
                // argument.
                return svr.GetBaseDataApplyAuthObjects(ctx, permissionQueryCondtion, baseDataObjectTypeId);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }

        /// <summary>
        /// 根据传入的角色集合清除功能权限设置，可传递一个或多个角色列表集。
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="roleIds">角色列表集（角色内码列表集）</param>
        /// <returns></returns>
        public static ResultInfo ClearFunPermissonSettingByRoleIds(Context ctx, long[] roleIds)
        {
            var svr = ServiceFactory.GetService<IPermissionDataService>(ctx);
            try
            {
                // The whole roleIds array is sent in one service call, so one role or many go
                // through a single call.
                return svr.ClearFunPermissonSettingByRoleIds(ctx, roleIds);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }
    }
}
