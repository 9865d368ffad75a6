using Kingdee.BOS.Authentication;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessChart;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SensitiveField;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace Kingdee.BOS.Contracts {
    #region PermissionService

    /// <summary>
    /// 内部服务：面向前端Portal，提供权限管理的相关功能
    /// </summary>
    public interface IPermissionInnerService {
        #region 权限锚定
        /// <summary>
        /// 获取权限锚定
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>权限锚定, 0:租户权限锚定，1:账套权限锚定，2:组织权限锚定</returns>
        PermissionScope TakePermissionScope(Context ctx);
        #endregion

        #region 数据权限
        /// <summary>
        /// 保存数据权限
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dataRule"></param>
        void SaveDataRule(Context ctx, DataRule dataRule);

        /// <summary>
        /// 保存数据规则（数据权限和图表数据权限共用）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessChartCondition"></param>
        void SaveDataRule(Context ctx, BusinessChartCondition businessChartCondition);
        #endregion

        #region 计算权限集
        /// <summary>
        /// 修改权限类型或变更业务对象的业务功能时计算权限集
        /// </summary>
        /// <returns></returns>
        void CalculatePermissionCollection(Context ctx, PermissionType type);
        #endregion

        #region 角色权限复制
        /// <summary>
        /// 角色权限复制
        /// </summary>
        /// <param name="SourceRoleID">需要复制的角色id</param>
        /// <param name="CurrentlyRoleID">目标角色id</param>
        /// <returns></returns>
        bool CopyRolePermission(Context ctx, int SourceRoleID, int CurrentlyRoleID);

        /// <summary>
        /// Clears the permissions held by every role in the list. The result reports whether the
        /// clearing succeeded, and the signature gives no defined behaviour for an empty list.
        /// </summary>
        bool ClearRolePermission(Context ctx, List<long> roleList);
        #endregion

        #region 业务对象查询
        /// <summary>
        /// 根据业务功能id获取业务对象类型，对象描述，约束字段，要求控制的字段
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="topClassIds">业务功能ID，多个用分号分隔</param>
        /// <returns></returns>
        List<DynamicObject> GetPermissionItemsByTopClassID(Context ctx, string topClassIds);

        /// <summary>
        /// 根据子系统id获取业务对象类型，对象描述，约束字段，要求控制的字段
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="subSysIds">子系统ID，多个用分号分隔</param>
        /// <returns></returns>
        List<DynamicObject> GetPermissionItemsBySubSysID(Context ctx, string subSysIds);

        /// <summary>
        /// 获取启用权限控制的实体
        /// 多租户模式下：筛选租户启用的子系统/业务功能
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="filter">SQLuery检索条件，查询字段远程所有字段如下：子系统(SubsystemID#),功能(TopclassID#),业务对象类型(ObjectTypeID),表单ID(FormID#),表单名(FormName),建模主键FieldKey),模型主键类型(FieldKeyType#),业务对象名(ObjectNmae*),业务对象英文名(ObjectEname#),基础资料分类(BaseClass#),组织(OrgControl#)</param>
        /// <returns></returns>
        List<BusinessObject> GetAllPermissionControledBizObjects(Context ctx, string filter = "");
        #endregion

        #region 给角色分配权限
        /// <summary>
        /// 给角色分配权限
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="roleIds">角色ID数组</param>
        /// <param name="allocateStatus">分配的操作权限类型</param>
        /// <returns>true-分配成功</returns>
        bool AllocatePermissionByRole(Context ctx, long[] roleIds, PermissionActionType allocateStatus);

        /// <summary>
        /// 给角色分配权限
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="roleIds">角色</param>
        /// <param name="permissionGroupStatus">分配的权限状态键值对(权限类型ID:权限状态)</param>
        /// <returns>true-分配成功</returns>
        bool AllocatePermissionByRole(Context ctx, long[] roleIds, Dictionary<string, PermissionActionType> permissionGroupStatus, Dictionary<string, PermissionActionType> permissionStatus = null);
        #endregion

        #region 按业务对象分配权限

        /// <summary>
        /// 按业务对象分配权限
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="roleIds">角色ID数组</param>
        /// <param name="objectStatus">分配的业务对象状态(业务对象ID,+/-权限状态)</param>
        /// <returns></returns>
        bool AllocatePermissionByObject(Context ctx, long[] roleIds, Dictionary<string, PermissionActionType> objectStatus);

        /// <summary>
        /// 按业务对象分配权限
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="roleIds"></param>
        /// <param name="objects"></param>
        /// <param name="permissionGroupStatus">分配的权限状态键值对(权限类型ID,权限状态)</param>
        /// <returns></returns>
        bool AllocatePermissionByObject(Context ctx, long[] roleIds, List<BusinessObject> objects, Dictionary<string, PermissionActionType> permissionGroupStatus, Dictionary<string, PermissionActionType> permissionStatus = null, bool bAsynchronous = true);
        #endregion

        #region 认证授权新增取消对象过滤结构分配权限
        /// <summary>
        /// 查询子系统数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        IEnumerable<DynamicObject> TakeSubSystemData(Context ctx);

        /// <summary>
        /// 查询业务功能数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        IEnumerable<DynamicObject> TakeTopClassData(Context ctx);

        /// <summary>
        /// 按子系统获取权限分配状态（不受统计权限集管控）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstRoleIds"></param>
        /// <param name="subSystemIds"></param>
        /// <returns></returns>
        Dictionary<string, PermissionActionType> TakePermissionGroupStatusBySubSystem(Context ctx, IEnumerable<long> lstRoleIds, IEnumerable<string> subSystemIds);

        /// <summary>
        /// 按业务功能获取权限分配状态（根据用户所控权限集取并集后返回）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstRoleIds"></param>
        /// <param name="topClassIds"></param>
        /// <returns></returns>
        Dictionary<string, PermissionActionType> TakePermissionGroupStatusByTopClass(Context ctx, IEnumerable<long> lstRoleIds, IEnumerable<string> topClassIds);

        /// <summary>
        /// 获取所有业务功能的权限分列分配状态（根据用户所控权限集取并集后返回）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstRoleIds"></param>
        /// <returns></returns>
        Dictionary<string, PermissionActionType> TakePermissionGroupStatusByAllTopClass(Context ctx, IEnumerable<long> lstRoleIds);

        /// <summary>
        /// 按业务对象类型获取其所属业务功能的权限分配状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstRoleIds"></param>
        /// <param name="objectTypeIds"></param>
        /// <returns></returns>
        Dictionary<string, PermissionActionType> TakePermissionGroupStatusByObjectType(Context ctx, IEnumerable<long> lstRoleIds, IEnumerable<string> objectTypeIds);

        /// <summary>
        /// 按子系统获取权限项权限分配状态（不受统计权限集管控）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstRoleIds"></param>
        /// <param name="subSystemIds"></param>
        /// <returns></returns>
        Dictionary<string, PermissionActionType> TakePermissionItemStatusBySubSystem(Context ctx, IEnumerable<long> lstRoleIds, IEnumerable<string> subSystemIds);

        /// <summary>
        /// 按业务功能获取权限分配状态（根据用户所控权限集取并集后返回）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstRoleIds"></param>
        /// <param name="topClassIds"></param>
        /// <returns></returns>
        Dictionary<string, PermissionActionType> TakePermissionItemStatusByTopClass(Context ctx, IEnumerable<long> lstRoleIds, IEnumerable<string> topClassIds);

        /// <summary>
        /// 获取所有业务功能权限项的权限分列分配状态（根据用户所控权限集取并集后返回）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstRoleIds"></param>
        /// <returns></returns>
        Dictionary<string, PermissionActionType> TakePermissionItemStatusByAllTopClass(Context ctx, IEnumerable<long> lstRoleIds);

        /// <summary>
        /// 按业务对象类型获取其所属权限项的权限分配状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstRoleIds"></param>
        /// <param name="objectTypeIds"></param>
        /// <returns></returns>
        Dictionary<string, PermissionActionType> TakePermissionItemStatusByObjectType(Context ctx, IEnumerable<long> lstRoleIds, IEnumerable<string> objectTypeIds);

        /// <summary>
        /// Returns the permission actions matching the filter. The default empty filter string is
        /// passed through unchanged, so what it selects is decided by the implementation rather
        /// than by this contract.
        /// </summary>
        List<PermissionAction> GetPermissionActions(Context ctx, string strFilter = "");

        /// <summary>
        /// 获取权限分配的数据
        /// </summary>
        DynamicObject[] LoadPermissionItemData(Context ctx, string strFilter = "");

        /// <summary>
        /// Refreshes the system permission of one role for a single business object type. Callers
        /// should check the returned flag rather than assume the update always succeeded.
        /// </summary>
        bool UpdateSystemPermission(Context ctx, long roleID, string objectTypeID);

        /// <summary>
        /// Refreshes all system permissions of a role within one subsystem. The optional business
        /// info may be left null, in which case the implementation must obtain it on its own.
        /// </summary>
        bool UpdateSystemAllPermission(Context ctx, long roleID, string subSystemId, BusinessInfo systemBusinessInfo = null);

        /// <summary>
        /// This overload takes several subsystems at once. It is otherwise the same as the
        /// single-subsystem overload and keeps the same optional business info parameter.
        /// </summary>
        bool UpdateSystemAllPermission(Context ctx, long roleID, string[] subSystemIds, BusinessInfo systemBusinessInfo = null);

        /// <summary>
        /// Imports function permission states for one role and one object type. Role and object
        /// type arrive as strings, and the status dictionary maps a permission key to a status
        /// value, both held as text.
        /// </summary>
        void ImportFuncPermissionData(Context ctx, string strRoleId, string strObjectTypeId, Dictionary<string, string> dctPermissionStatus);

        /// <summary>
        /// Lists object types under the given permission scope. Setting the field control flag
        /// narrows the request toward field-level control; it is false by default.
        /// </summary>
        IEnumerable<DynamicObject> GetObjectType(Context ctx, PermissionScope permissionScope, bool bFieldControl = false);

        /// <summary>
        /// This overload also restricts the result to the given model type ids. The scope and field
        /// control flag act as in the overload above.
        /// </summary>
        IEnumerable<DynamicObject> GetObjectType(Context ctx, string[] modelTypeId, PermissionScope permissionScope, bool bFieldControl = false);

        /// <summary>
        /// Returns the permission items authorised to the listed roles. Role ids are passed as
        /// strings here, while most other members take them as long values.
        /// </summary>
        IEnumerable<DynamicObject> GetAuthorizePermissionItems(Context ctx, List<string> roleids);

        /// <summary>
        /// 获取权限项授权的业务对象类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strPerItemId"></param>
        /// <returns></returns>
        List<BusinessObject> GetAuthorisedObjectTypes(Context ctx, string strPerItemId);
        #endregion

        /// <summary>
        /// 同步权限项
        /// </summary>
        void SyncPermissionItem(Context ctx);

        /// <summary>
        /// Parses the filter strings of the supplied data rules against the bill's business info.
        /// It returns nothing, so any result can only be written back into the listed rule objects.
        /// </summary>
        void ParseDataRuleFilterString(Context ctx, BusinessInfo billBusinessInfo, List<DataRule> listDataRule);

        #region 权限运维工具接口
        /// <summary>
        /// This and the members below form the permission maintenance tool. This one reads a role's
        /// system permission rows, and showAll defaults to false, which limits what is returned.
        /// </summary>
        DynamicObjectCollection GetSysPermissionInfo(Context ctx, long roleId, bool showAll = false);

        /// <summary>
        /// Saves the permissions of one subsystem for a single role, with both the role and the
        /// subsystem given by id.
        /// </summary>
        void SaveSubSystemPermission(Context ctx, long lngRoleId, string strSubSystemId);

        /// <summary>
        /// Returns a script text describing a permission object, looked up by its id.
        /// </summary>
        string GetPermissionObjectScript(Context ctx, string strPermissionObjectId);

        /// <summary>
        /// Returns a script text describing a permission item, looked up by its id.
        /// </summary>
        string GetPermissionItemScript(Context ctx, string strPermissionItemId);
        #endregion

        #region 基础资料数据规则相关接口
        /// <summary>
        /// 获取基础资料的字段信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strObjectTypeId"></param>
        /// <returns>字段Id,字段名称</returns>
        Dictionary<string, string> GetFieldBaseDataInfo(Context ctx, string strObjectTypeId);

        /// <summary>
        /// Applies one base data rule to every combination of the listed roles and object types,
        /// for the given base data object type.
        /// </summary>
        void UpdateBaseDataRule(Context ctx, List<long> roles, List<string> objectTypes, string baseDataObjectTypeId, string dataRuleId);
        #endregion

        #region 访问授权

        /// <summary>
        /// Produces a byte certificate from a simple passport. The matching getter below reads such
        /// bytes back into a passport, so the two calls form a pair.
        /// </summary>
        byte[] GenerateSimplePassportCertificate(Context ctx, SimplePassport simplePassport);

        /// <summary>
        /// Reverses the certificate generation above, turning the certificate bytes back into a
        /// simple passport.
        /// </summary>
        SimplePassport GetSimplePassportCertificate(Context ctx, byte[] certificate);
        #endregion

        #region 加强版组织权限
        /// <summary>
        /// 获取权限架构中被延伸的组织
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgtName">表对应的架构中的名称</param>
        string GetForbiddenOrgFilter(Context ctx, string orgtName);

        /// <summary>
        /// Returns the organizations of the given user. It sits in the enhanced organization
        /// permission region.
        /// </summary>
        List<Organization> GetUserOrgForSpaceName(Context ctx, long userId);
        #endregion

        #region 敏感字段
        /// <summary>
        /// 获取敏感字段信息
        /// </summary>
        /// <returns></returns>
        List<SensitiveFieldInfo> GetSensitiveFieldInfo(Context ctx);
        #endregion

        /// <summary>
        /// Returns field permission actions grouped by role id. Every entry in the result is keyed
        /// by one of the requested roles.
        /// </summary>
        Dictionary<long, List<PermissionAction>> GetRoleFiledPermission(Context ctx, IEnumerable<long> roleIds);
    }

    #endregion
}
