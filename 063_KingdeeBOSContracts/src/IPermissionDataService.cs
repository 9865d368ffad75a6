using System.Collections.Generic;

using Kingdee.BOS;
using Kingdee.BOS.Core.Objects.Permission.Objects;
using Kingdee.BOS.BusinessEntity.Permission;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.BusinessEntity;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 权限数据服务接口
    /// </summary>
    public interface IPermissionDataService
    {
        /// <summary>
        /// 获取子系统独立授权项集合
        /// </summary>
        /// <param name="subSystemId"></param>
        DynamicObjectCollection GetSubSystemPermissionGroup(Context ctx, string subSystemId);


        /// <summary>
        /// 获取角色独立子系统组授权结果
        /// </summary>
        /// <param name="strSysPermissionInfoID"></param>
        /// <param name="strRoleId"></param>
        /// <param name="strSubSystemId"></param>
        /// <returns></returns>
        List<SubSysteItemGroupPermissionInfo> GetSubSystemGroupPermissionResultInRole(Context ctx, string strSysPermissionInfoID,
            string strRoleId, string strSubSystemId);


        /// <summary>
        /// Returns the permission objects that the role with roleId is authorized for. Here the
        /// role id is a string, while the clear methods below take it as an int or long.
        /// </summary>
        PermissionObjectCollection GetAuthorizedPermissionObjectCollection(Context ctx, string roleId);

        /// <summary>
        /// 清除单个无效的功能授权信息
        /// </summary>
        /// <param name="strObjectId">功能Id</param>
        /// <param name="roleId">角色Id</param>
        /// <returns></returns>
        ResultInfo ClearInvaildFunItemData(Context ctx, int roleId, string strObjectId);

        /// <summary>
        /// 批量清除无效的功能授权信息
        /// </summary>
        /// <param name="strObjectIds">功能Id</param>
        /// <param name="roleId">角色Id</param>
        /// <returns></returns>
        ResultInfo ClearInvaildFunItemData(Context ctx, int roleId, List<string> strObjectIds);

        /// <summary>
        /// 根据权限查询条件检查数据是否存在。免RPC接口
        /// </summary>
        List<PermissionObjectInfo> GetAuthObjects(Context ctx, PermissionQueryCondtion permissionQueryCondtion);

        /// <summary>
        /// 根据权限查询条件检查数据是否存在。免RPC接口,返回列：FRoleID,FPermissonObjectID,FIsHavePermisson,FPermissionItemID
        /// </summary>
        DynamicObjectCollection GetAuthObjectColleciton(Context ctx, PermissionQueryCondtion permissionQueryCondtion);

        /// <summary>
        /// 根据权限查询条件返回基础资料使用、分配权限列表。免RPC接口
        /// </summary>
        List<BaseDataApplyListObjectInfo> GetBaseDataApplyAuthObjects(Context ctx, PermissionQueryCondtion permissionQueryCondtion, string baseDataObjectTypeId);

        /// <summary>
        /// 根据角色清除功能授权Id
        /// </summary>
        /// <param name="roleIds"></param>
        /// <returns></returns>
        ResultInfo ClearFunPermissonSettingByRoleIds(Context ctx, long[] roleIds);
    }
}
