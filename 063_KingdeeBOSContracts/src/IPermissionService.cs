using Kingdee.BOS.Authentication;
using Kingdee.BOS.Core.BusinessChart;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Objects.Permission.Objects;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts
{
    #region PermissionService

    /// <summary>
    /// 系统服务：权限服务
    /// 
    /// 使用场景：
    /// 场景一：获取用户在系统上的组织机构数据、角色数据  【初次登录、角色切换后】
    /// 场景二：获取用户在某个组织下的角色数据  【组织切换后】
    /// 场景三：获取业务实体的字段权限  【单据、报表】
    /// 场景四：判断表单是否支持字段权限控制  【预处理服务判断参数合理性】
    /// 场景五：判断/获取用户在某组织下的功能权限  【列表、归档、单据】
    /// 场景六：判断/获取用户在某组织下对某业务对象的可操作组织  【反审核、删除】
    /// 场景七：判断是否启用权限【 框架单据决定是否允许私有属性】
    /// 场景八：获取业务操作类型数据到客户端【确认移动按钮是否显示】
    /// 场景九：为角色分配单据、组织数据权限的接口
    /// 场景十：列表过滤服务中根据下推规则过滤   
    /// 场景十一：获取某个组织下的基础资料数据规则
    /// </summary>
    public interface IPermissionService
    {
        #region 缓存管理
        /// <summary>
        /// 清除指定角色的权限相关缓存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="roleids">角色ID列表</param>
        void ClearPermissionCache(Context ctx, IEnumerable<string> roleids);

        /// <summary>
        /// 只清除所有角色权限相关的相关缓存
        /// </summary>
        /// <param name="ctx"></param>
        void ClearAllRolesPermissionCache(Context ctx);

        /// <summary>
        /// 清除所有权限相关的缓存
        /// </summary>
        /// <param name="ctx"></param>
        void ClearAllPermissionCache(Context ctx);

        /// <summary>
        /// 清除指定用户的权限相关缓存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="users">用户主键列表</param>
        void ClearUserCache(Context ctx, IEnumerable<string> users);

        /// <summary>
        /// 清除指定组织的权限相关缓存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgIds">组织主键列表</param>
        void ClearOrganizationCache(Context ctx, IEnumerable<string> orgIds);

        /// <summary>
        /// 清除指定角色和其所属用户的所有权限相关缓存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="roleIds"></param>
        void ClearRoleCache(Context ctx, IEnumerable<string> roleIds);
        #endregion

        #region 当前用户相关权限
        /// <summary>
        /// 获取当前用户的所有组织范围【用于组织切换】
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns>返回用户的组织信息列表，如果用户无任何组织，则返回0个元素的列表</returns>
        List<Organization> GetUserOrg(Context ctx);

        /// <summary>
        /// 获取当前用户的所有的组织范围
        /// </summary>
        /// <param name="userId">用户主键</param>
        /// <returns>返回用户的组织信息列表，如果用户无任何组织，则返回0个元素的列表</returns>
        List<Organization> GetUserOrg(Context ctx, long userId);

        /// <summary>
        /// 获取用户拥有组织范围内的管理员
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        List<Organization> GetUserAdminOrg(Context ctx);

        /// <summary>
        /// 获取用户当前组织下的角色列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns>返回当前组织下的角色列表，如果用户无任何角色，则返回0个元素的列表</returns>
        List<Role> GetUserRole(Context ctx, bool bOnlyInCurrOrg = true);

        /// <summary>
        /// 获取角色用户
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="role"></param>
        /// <returns></returns>
        List<User> GetUserInRole(Context ctx, Role role);
        #endregion

        #region 功能类权限匹配
        /// <summary>
        /// 判断该用户在当前组织下是否有权限编辑字段
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="bussinessObject"></param>
        /// <returns></returns>
        List<FieldAuthResult> GetAllowFieldList(Context ctx, BusinessObject bussinessObject, FieldInv fieldInv);

        /// <summary>
        /// 判断该用户在当前组织下是否有权限编辑字段【批量】
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstBizObjects"></param>
        /// <returns></returns>
        Dictionary<string, List<FieldAuthResult>> GetAllowFieldList(Context ctx, IEnumerable<BusinessObject> lstBizObjects, FieldInv fieldInv);

        /// <summary>
        /// 获取不允许访问的字段组【批量】
        /// </summary>
        /// <param name="lstBizObjects"></param>
        /// <returns></returns>
        Dictionary<string, List<string>> GetNotAllowFieldList(Context ctx, IEnumerable<BusinessObject> lstBizObjects, FieldInv fieldInv);

        /// <summary>
        /// 判断是否有权限使用该表单权限项功能
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="bizObject">业务对象</param>
        /// <param name="strPerItemId">权限项子表行id</param>
        /// <returns></returns>
        PermissionAuthResult FuncPermissionAuth(Context ctx, BusinessObject bizObject, string strPerItemId);

        /// <summary>
        /// 判断是否有权限使用该表单权限项功能
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstBizObjects">业务对象</param>
        /// <param name="strPerItemId">权限项子表行id</param>
        /// <returns></returns>
        List<PermissionAuthResult> FuncPermissionAuth(Context ctx, IEnumerable<BusinessObject> lstBizObjects, string strPerItemId);

        /// <summary>
        /// 判断是否有权限使用该业务对象按钮权限
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="objectActions"></param>
        /// <returns></returns>
        List<ObjectPermissionAction> GetAllowFuncList(Context ctx, IEnumerable<ObjectPermissionAction> objectActions, long curOrgId = -99L);

        /// <summary>
        /// 获取用户在该表单有功能权限的组织
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="bizObject"></param>
        /// <param name="strPermissionItemId"></param>
        /// <returns></returns>
        List<long> GetPermissionOrg(Context ctx, BusinessObject bizObject, string strPermissionItemId);

        /// <summary>
        /// 客户端获取业务类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        List<UserType> AbtainUserType(Context ctx);

        /// <summary>
        /// 获取权限枚举数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="isFormCache">true-使用静态缓存数据，false-直接读库</param>
        /// <returns></returns>
        List<UserType> GetUserTypes(Context ctx, bool isFormCache = true);

        /// <summary>
        /// 判断业务对象是否启用权限
        /// 1. 包含租户模式条件过滤
        /// 2. 包含权限是否启用条件过滤
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstObjectType"></param>
        /// <returns></returns>
        HashSet<string> IsJoinFuncPermission(Context ctx, IEnumerable<BusinessObject> lstObjectType);

        /// <summary>
        /// 判断业务对象类型是否启用权限
        /// 1. 包含租户模式条件过滤
        /// 2. 包含权限是否启用条件过滤
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="objectTypes"></param>
        /// <returns></returns>
        HashSet<string> IsJoinFuncPermission(Context ctx, IEnumerable<string> objectTypes);

        /// <summary>
        /// 根据业务查询字段判断业务对象类型是否启用字段权限
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="bussinessObject"></param>
        /// <returns></returns>
        bool IsJoinFieldPermission(Context ctx, BusinessObject bussinessObject);

        /// <summary>
        /// 获取数据规则约束值集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dataRule"></param>
        /// <returns></returns>
        DataRule GetDataRule(Context ctx, DataRule dataRule);

        /// <summary>
        /// 取得数据权限规则
        /// </summary>
        /// <param name="rules"></param>
        /// <returns></returns>
        List<DataRule> GetDataRuleInfo(Context ctx, string strObjectTypeId, IEnumerable<string> rules);
        #endregion

        #region 基础资料数据过滤接口
        /// <summary>
        /// 获取用户【角色下】的数据规则信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="strObjectTypeId">业务对象</param>
        /// <param name="strBaseDataObjectTypeID">基础资料类型</param>
        /// <param name="lngRoles">角色id</param>
        /// <returns>组织Id，数据规则权限</returns>
        HashSet<OrgIdDataRule> GetBaseDataDataRuleInfo(Context ctx, string strObjectTypeId, string strBaseDataObjectTypeID, HashSet<long> lngRoles);
        #endregion

        #region
        /// <summary>
        /// 获取多个业务对象下分配的权限项
        /// </summary>
        /// <param name="objectsIds">业务对象类型ID</param>
        /// <returns></returns>
        List<DynamicObject> GetPremissionItemsByObjectID(Context ctx, IEnumerable<string> objectsIds);
        #endregion

        #region 获取过滤条件(数据权限)

        /// <summary>
        /// 根据传入过滤条件获得数据规则过滤条件对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dataRuleFilterParamenter"></param>
        /// <returns></returns>
        DataRuleFilterObject LoadDataRuleFilter(Context ctx, DataRuleFilterParamenter dataRuleFilterParamenter);

        /// <summary>
        /// 根据上层传入业务对象和组织，取得临时表名或者视图名
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        List<BaseDataTempTable> GetBaseDataTempTable(Context ctx, string formId);

        /// <summary>
        /// 根据上层传入业务对象，组织集合，取得临时表或视图
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="orgIds"></param>
        /// <returns></returns>
        List<BaseDataTempTable> GetBaseDataTempTable(Context ctx, string formId, List<long> orgIds);

        /// <summary>
        /// 通过角色Id，获取用户的角色列表
        /// </summary>
        /// <param name="roles"></param>
        /// <returns></returns>
        List<Role> GetRoleInfo(Context ctx, IEnumerable<Role> roles);

        /// <summary>
        /// 通过传入参数过滤对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="filterObjectByDataRuleParamenter"></param>
        /// <returns></returns>
        List<string> FilterObjectByDataRule(Context ctx, FilterObjectByDataRuleParamenter filterObjectByDataRuleParamenter);

        /// <summary>
        /// 批量获取角色下配置的数据规则。
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="request"></param>      
        /// <returns></returns>
        List<RoleDataRule> GetRoleDataRules(Context ctx, RoleDataRuleRequest request);

        #endregion

        #region 获取权限基础资料来源配置
        /// <summary>
        /// Returns the configuration that tells where base data rules come from.
        /// </summary>
        BaseDataRuleSourceConfig GetBaseDataRuleSourceConfig(Context ctx); 
        #endregion

        #region 工具界面
        /// <summary>
        /// 业务对象是否支持权限控制
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        Tuple<bool, string> BizObjectSupportPermissionControl(Context ctx, string formId);

        /// <summary>
        /// Inserts a permission scope linking a parent role id to a role id, and reports success
        /// through the returned flag.
        /// </summary>
        bool InsertPermissionScope(Context ctx, long ParRoleId, long RoleId);
        /// <summary>
        /// Updates the permission scope for the context alone, since it takes no other argument.
        /// </summary>
        bool UpdatePermissionScope(Context ctx);
        /// <summary>
        /// Resolves a subsystem id into its localized name.
        /// </summary>
        LocaleValue GetSubSystemNameById(Context ctx, string subSystemId);
        #endregion

        #region 动态分组
        /// <summary>
        /// Dynamic grouping members follow. This one loads the data rule filter used by grouping,
        /// taking the same parameter type as the data permission filter loader.
        /// </summary>
        DataRuleFilterObject LoadGroupDataRuleFilter(Context ctx, DataRuleFilterParamenter dataRuleFilterParamenter);
        /// <summary>
        /// Returns the child nodes of a group tree node described by the parameter.
        /// </summary>
        List<GroupTreeNodeInfo> GetGroupTreeChildNodes(Context ctx, GroupTreeParameter gTreeParameter);
        /// <summary>
        /// Returns the group tree nodes that match the query parameter.
        /// </summary>
        List<GroupTreeNodeInfo> GetGroupTreeNodes(Context ctx, GroupTreeQueryParameter gTreeQueryParameter);
        /// <summary>
        /// Returns group tree nodes together with their full path. This overload is driven by the
        /// tree query parameter.
        /// </summary>
        List<GroupTreeNodeInfo> GetGroupTreeFullPathNodes(Context ctx, GroupTreeQueryParameter gTreeQueryParameter);
        /// <summary>
        /// This overload returns the same full-path nodes but takes a dedicated full-path query
        /// parameter instead.
        /// </summary>
        List<GroupTreeNodeInfo> GetGroupTreeFullPathNodes(Context ctx, GroupFullPathQueryParameter gTreeQueryParameter);
        #endregion

        /// <summary>
        /// Returns the roles of the user with the given id. Unlike the user role getter above, it
        /// does not read the user from the context.
        /// </summary>
        List<Role> GetUserRoles(Context ctx, long userId);

        /// <summary>
        /// 租户管理员设置数据权限分配
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="filterObjByDRPara"></param>
        /// <returns></returns>
        ObjectIdDetialRuleAuthedResult AuthDetailDataRule(Context ctx, FilterObjectByDataRuleParamenter filterObjByDRPara);

        /// <summary>
        /// 角色功能权限检查接口
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="lstObjectPermissionAction"></param>
        /// <returns></returns>
        List<BusinessObjectPermissionAction> GetObjectFunActionStatus(Context ctx, long userId, List<BusinessObjectPermissionAction> lstObjectPermissionAction);

        /// <summary>
        /// 基础资料数据过滤
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dataRuleFilterParamenter"></param>
        /// <returns></returns>
        BaseDataObjFilterObjectCollection LoadBaseDataDataRuleFilter(Context ctx, DataRuleFilterParamenter dataRuleFilterParamenter);
    }

    #endregion

    #region PermissionVersionService
    /// <summary>
    /// 权限机制相关服务缓存服务借口
    /// </summary>
    [RpcServiceError]
    [ServiceContract]
    public interface IPermissionVersionCacheService
    {
        /// <summary>
        /// 获取缓存权限版本上下文
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        int GetPermissionVersion(Context ctx, string key);
        
        /// <summary>
        /// 更新权限版本上下文(+1)
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        int UpdatePermissionVersion(Context ctx, string key);
    }
    #endregion PermissionVersionService

    #region PostPermissionService
    /// <summary>
    /// 岗位业务对象服务接口
    /// </summary>
    public interface IPostPermissionService
    {
        /// <summary>
        /// 获取岗位业务控制的配置问题
        /// </summary>
        /// <returns></returns>
        PostPermissionConfig GetPostConfig(Context ctx);

        /// <summary>
        /// 保存岗位业务控制配置
        /// </summary>
        /// <param name="ctx"></param>
        void SavePostConfig(Context ctx, PostPermissionConfig postConfig);

        /// <summary>
        /// 清除岗位业务对象配置缓存
        /// </summary>
        /// <param name="ctx"></param>
        void ClearPostConfigCache(Context ctx);

        /// <summary>
        /// 根据业务对象获取受岗位业务控制的字段集
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="objectTypeId"></param>
        /// <returns></returns>
        List<PostFilterField> GetFilterFields(Context ctx, string objectTypeId);

        /// <summary>
        /// 根据业务对象清除岗位业务控制字段集缓存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="objectTypeId"></param>
        void ClearFilterFieldsCache(Context ctx, string objectTypeId);

        /// <summary>
        /// 获取角色信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="roleId"></param>
        /// <returns></returns>
        DynamicObject GetRolePermission(Context ctx, long roleId);

        /// <summary>
        /// 清除角色信息缓存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="roleId"></param>
        void ClearRolePermissionCache(Context ctx, long roleId);
        /// <summary>
        /// Analyses the permissions of one user under one role for a single object type.
        /// </summary>
        PostAnalysisReult GetUserRolePermission(Context ctx, long userId, long roleId, string objectTypeId);
        /// <summary>
        /// Resolves the position-based permission for the given post filter parameter.
        /// </summary>
        UserPostPermission GetPermission(Context ctx, PostFilterParamenter filter);
        /// <summary>
        /// Merges the position-based data rule filter into the supplied filter object and returns
        /// the merged result.
        /// </summary>
        DataRuleFilterObject MergeDataRuleFilter(Context ctx, DataRuleFilterParamenter dataRuleFilterParamenter, DataRuleFilterObject filterObject);
    }
    #endregion PostPermissionService
}
