/*
 * Gives callers static entry points that clear permission caches and read a user's organizations,
 * roles and user types. They also reach field, function, data-rule, row-isolation, group-tree and
 * passport services. Every method obtains a service from ServiceFactory with the caller's context,
 * forwards its arguments, returns the result, and closes the service in finally even when the call
 * throws. The class keeps no state, so methods need no set order and each call pays its own open
 * and close. GetDataRuleInfo alone changes its input before forwarding, and only the two passport
 * methods use GetPermissionInnerService.
 */
using Kingdee.BOS.Authentication;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Objects.Permission.Objects;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Permission.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    ///	用户权限类,提供角色，功能，字段等权限处理
    /// </summary>
    public static class PermissionServiceHelper
    {
        /// <summary>
        ///	清理角色权限缓存
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="roleIds">角色Id</param>
        public static void ClearPermissionCache(Context ctx, IEnumerable<string> roleIds)
        {
            // GetPermissionService runs before the try, so if obtaining the service throws, the
            // finally is never entered and nothing is closed. The same holds for every method
            // below.
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // roleIds is forwarded without being enumerated here; if it is a lazy sequence,
                // the service enumerates it, still inside this try.
                svc.ClearPermissionCache(ctx, roleIds);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///	清理所有角色权限缓存
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        public static void ClearAllRolesPermissionCache(Context ctx)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // Unlike ClearPermissionCache, no role list is passed, so which roles are cleared
                // is left entirely to the service.
                svc.ClearAllRolesPermissionCache(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 清理功能授权缓存，调用该方法后必须重启应用才有效
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        public static void ClearAllPermissionCache(Context ctx)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // This and ClearAllRolesPermissionCache reach separate service members. Neither
                // helper calls the other, so clearing both caches takes two calls.
                svc.ClearAllPermissionCache(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///	获取用户的授权组织
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <returns>对象实例</returns>
        public static List<Organization> GetUserOrg(Context ctx)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // The return value is computed before the finally runs, so the service is closed
                // after res is obtained and before the caller receives it.
                var res = svc.GetUserOrg(ctx);

                return res;
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 指定方式获取用户授权组织（不使用当前上下文中的数据库连接，orm层创建新的连接进行数据查询，避免事务中使用时，获取到未提交的数据问题）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userid">用户ID</param>
        /// <returns></returns>
        public static List<Organization> GetUserOrgByUserID(Context ctx, long userid)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // Reaches the two-argument GetUserOrg overload on the service, not a member named
                // GetUserOrgByUserID; userid is passed unchecked.
                var result = svc.GetUserOrg(ctx, userid);

                return result;
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///	获取当前用户具有管理员角色的组织
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <returns></returns>
        public static List<Organization> GetUserAdminOrg(Context ctx)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // Same shape as GetUserOrg but reaches the service's GetUserAdminOrg; the two
                // lists are fetched separately, not derived from one another here.
                var res = svc.GetUserAdminOrg(ctx);

                return res;
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///	获取用户的角色
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="bOnlyInCurrOrg">只获取当前组织中，用户具有的角色</param>
        /// <returns></returns>
        public static List<Role> GetUserRole(Context ctx, bool bOnlyInCurrOrg = true)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // bOnlyInCurrOrg defaults to true, so a call with only a context gets the
                // current-organization answer. Pass false explicitly for roles across
                // organizations.
                var res = svc.GetUserRole(ctx, bOnlyInCurrOrg);

                return res;
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///	获取全部用户类型
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <returns></returns>
        public static List<UserType> AbtainUserType(Context ctx)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // Reaches the service member AbtainUserType, which is distinct from the
                // GetUserTypes member used further down; the two helpers do not call each other.
                return svc.AbtainUserType(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///	获取指定角色的用户列表
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="role">角色</param>
        /// <returns></returns>
        public static List<User> GetUserInRole(Context ctx, Role role)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // role is passed as given; a null role is not rejected here.
                return svc.GetUserInRole(ctx, role);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///	字段控制
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="bussinessObject">业务对象范围</param>
        /// <param name="fieldInv">权限标识</param>
        /// <returns>返回有权限的字段集合</returns>
        public static List<FieldAuthResult> GetAllowFieldList(Context ctx, BusinessObject bussinessObject, FieldInv fieldInv)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // This single-object overload opens and closes a service per call. The overload
                // below takes several business objects and returns their lists in one dictionary,
                // with one open and close for the whole batch.
                return svc.GetAllowFieldList(ctx, bussinessObject, fieldInv);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 获取当前用户的所有字段控制授权信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstBizObjects"></param>
        /// <param name="fieldInv"></param>
        /// <returns></returns>   
        public static Dictionary<string, List<FieldAuthResult>> GetAllowFieldList(Context ctx, IEnumerable<BusinessObject> lstBizObjects, FieldInv fieldInv)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // The dictionary's string keys are produced by the service; the helper neither
                // builds nor checks them, and lstBizObjects is not enumerated here.
                return svc.GetAllowFieldList(ctx, lstBizObjects, fieldInv);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// Takes the same arguments as the batch GetAllowFieldList and reaches the service's
        /// GetNotAllowFieldList. It returns plain strings per key instead of FieldAuthResult
        /// objects.
        /// </summary>
        public static Dictionary<string, List<string>> GetNotAllowFieldList(Context ctx, IEnumerable<BusinessObject> lstBizObjects, FieldInv fieldInv)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                return svc.GetNotAllowFieldList(ctx, lstBizObjects, fieldInv);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }
        /// <summary>
        ///	判断当前业务对象是否应该加入字段权限
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="bussinessObject">业务对象范围</param>
        /// <returns></returns>
        public static bool IsJoinFieldPermission(Context ctx, BusinessObject bussinessObject)
        {       
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // The bool comes straight from the service. There is no default or fallback here;
                // if the service throws, the exception propagates after the finally.
                var res = svc.IsJoinFieldPermission(ctx, bussinessObject);

                return res;
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// Forwards one business object and one permission-item id and returns one
        /// PermissionAuthResult. The overload below sends many objects for the same item and
        /// returns a list.
        /// </summary>
        public static PermissionAuthResult FuncPermissionAuth(Context ctx, BusinessObject bizObject, string strPerItemId)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                return svc.FuncPermissionAuth(ctx, bizObject, strPerItemId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        public static List<PermissionAuthResult> FuncPermissionAuth(Context ctx, IEnumerable<BusinessObject> lstBizObjects, string strPerItemId)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // Every object in lstBizObjects goes with the same strPerItemId; different items
                // need separate calls.
                return svc.FuncPermissionAuth(ctx, lstBizObjects, strPerItemId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }
        /// <summary>
        /// 获取指定对象实体和权限项的有权限的组织
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="bizObject">对象实体</param>
        /// <param name="strPerItemId">权限项ID</param>
        /// <returns></returns>
        public static List<long> GetPermissionOrg(Context ctx, BusinessObject bizObject, string strPerItemId)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // Returns organization ids as longs rather than Organization objects, unlike
                // GetUserOrg.
                return svc.GetPermissionOrg(ctx, bizObject, strPerItemId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///	获取当前组织有权限的功能列表
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="objectActions">当前对象的操作列表</param>
        /// <param name="curOrgId">当前组织，默认当前组织</param>
        /// <returns></returns>
        public static List<ObjectPermissionAction> GetAllowFuncList(Context ctx, IEnumerable<ObjectPermissionAction> objectActions, long curOrgId = -99L)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // curOrgId defaults to -99L when omitted. The helper passes that value through
                // untouched and leaves its handling to the service, so a caller meaning a
                // particular organization must pass its id.
                return svc.GetAllowFuncList(ctx, objectActions, curOrgId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///	判断业务对象是否适用权限功能
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="lstObjectType">对象实体集合</param>
        public static HashSet<string> IsJoinFuncPermission(Context ctx, IEnumerable<BusinessObject> lstObjectType)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // Returns a HashSet<string>, not a bool, despite the Is prefix. The overload below
                // takes the object types as strings when no BusinessObject instances are at hand.
                return svc.IsJoinFuncPermission(ctx, lstObjectType);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        public static HashSet<string> IsJoinFuncPermission(Context ctx, IEnumerable<string> objecttypes)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // Chosen over the BusinessObject overload by the compile-time type of the second
                // argument; both reach same-named service overloads.
                return svc.IsJoinFuncPermission(ctx, objecttypes);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///	获取当前角色的数据规则
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="dataRule">数据规则实体</param>
        /// <returns>返回当前角色的数据规则</returns>
        public static DataRule GetDataRule(Context ctx, DataRule dataRule)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // dataRule goes in and a DataRule comes back; the helper itself neither modifies
                // nor copies the argument.
                return svc.GetDataRule(ctx, dataRule);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///	功能控制
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="strObjectTypeId">表单标识</param>
        /// <param name="rules">规则标识</param>
        /// <returns>用户属于的角色的对规则适用的列表</returns>
        public static List<DataRule> GetDataRuleInfo(Context ctx, string strObjectTypeId, List<string> rules)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // Copies rules into a set so each identifier reaches the service once. For
                // example, rules A, B, A becomes a two-element list holding A and B.
                HashSet<string> set = new HashSet<string>();
                // A null rules throws NullReferenceException here, inside the try, so the finally
                // still closes the service. An empty rules sends an empty list.
                foreach (string item in rules)
                {
                    // Add uses the default string comparer, which is case-sensitive, so "A" and
                    // "a" both survive. A repeat makes Add return false and is dropped.
                    set.Add(item);
                }
                // ToList builds a new list, so the caller's rules is neither shortened nor
                // reordered by the deduplication.
                return svc.GetDataRuleInfo(ctx, strObjectTypeId, set.ToList<string>());
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///	基础资料控制
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="strObjectTypeId">表单标识</param>
        /// <returns>用户属于的角色的对规则适用的列表</returns>
        public static HashSet<OrgIdDataRule> GetBaseDataDataRuleInfo(Context ctx, string strObjectTypeId, string strBaseDataObjectTypeID, HashSet<long> lngRoles)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // The role ids come from the caller as lngRoles; the helper adds nothing beyond
                // forwarding them with both form ids.
                return svc.GetBaseDataDataRuleInfo(ctx, strObjectTypeId, strBaseDataObjectTypeID, lngRoles);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///	基础资料控制过滤单据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="filterObjectByDataRuleParamenter">过滤参数</param>
        /// <returns>用户属于的角色的对规则适用的列表</returns>
        public static List<string> FilterObjectByDataRule(Context ctx, FilterObjectByDataRuleParamenter filterObjectByDataRuleParamenter)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // Returns a list of strings from the service. FilterObjectByDataRuleParamenter is
                // also the input of AuthDetailDataRule further down, which returns a different
                // result type.
                return svc.FilterObjectByDataRule(ctx, filterObjectByDataRuleParamenter);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///	清除缓存中的权限信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="users">用户列表</param>
        public static void ClearUserCache(Context ctx, IEnumerable<string> users)
        {
            // This, ClearOrganizationCache and ClearRoleCache share one shape: string ids in,
            // nothing out, one service opened and closed per call. Clearing users, organizations
            // and roles together therefore takes three calls.
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                svc.ClearUserCache(ctx, users);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }

        }

        /// <summary>
        ///	清除缓存中的权限信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgs">组织列表</param>
        public static void ClearOrganizationCache(Context ctx, IEnumerable<string> orgs)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // orgs is forwarded without enumeration; the identifiers are strings even though
                // GetPermissionOrg returns organization ids as longs.
                svc.ClearOrganizationCache(ctx, orgs);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///	清除缓存中的权限信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="roles">角色列表</param>
        public static void ClearRoleCache(Context ctx, IEnumerable<string> roles)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // ClearPermissionCache at the top also takes role ids as strings but reaches a
                // different service member, and neither helper calls the other.
                svc.ClearRoleCache(ctx, roles);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///	权限过滤。列表权限过滤需要调用此方法，返回满足权限的数据对象信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dataRuleFilterParamenter">过滤参数</param>
        public static DataRuleFilterObject LoadDataRuleFilter(Context ctx, DataRuleFilterParamenter dataRuleFilterParamenter)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // Both this and LoadGroupDataRuleFilter take a DataRuleFilterParamenter and return
                // a DataRuleFilterObject, but they reach different service members.
                return svc.LoadDataRuleFilter(ctx, dataRuleFilterParamenter);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// Overload without organizations; the next one adds an explicit orgIds list and reaches
        /// the matching service overload.
        /// </summary>
        public static List<BaseDataTempTable> GetBaseDataTempTable(Context ctx, string formId)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                return svc.GetBaseDataTempTable(ctx, formId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        public static List<BaseDataTempTable> GetBaseDataTempTable(Context ctx, string formId, List<long> orgIds)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // orgIds is passed as given; an empty or null list is not redirected to the
                // overload without organizations.
                return svc.GetBaseDataTempTable(ctx, formId, orgIds);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// roles goes in as a sequence and comes back as a List&lt;Role&gt; built by the service;
        /// the input is not enumerated here.
        /// </summary>
        public static List<Role> GetRoleInfo(Context ctx, IEnumerable<Role> roles)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                return svc.GetRoleInfo(ctx, roles);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }


        /// <summary>
        /// All inputs travel in the single RoleDataRuleRequest object, which is passed as given.
        /// </summary>
        public static List<RoleDataRule> GetRoleDataRules(Context ctx, RoleDataRuleRequest request)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                return svc.GetRoleDataRules(ctx, request);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 外部系统开发，检查业务实体是否支持权限控制
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">业务对象标识</param>
        /// <returns>返回元组。Item1成功与否，Item2返回错误消息</returns>
        public static Tuple<bool, string> BizObjectSupportPermissionControl(Context ctx, string formId)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // A failure reported in the tuple is a normal return, so it does not throw and the
                // service is closed on the ordinary path.
                return svc.BizObjectSupportPermissionControl(ctx, formId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// ParRoleId comes before RoleId and both are long, so swapped arguments still compile; the
        /// helper forwards them in the same positions.
        /// </summary>
        public static bool InsertPermissionScope(Context ctx, long ParRoleId, long RoleId)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                return svc.InsertPermissionScope(ctx, ParRoleId, RoleId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// Takes only the context, so what is updated is decided wholly by the service; the bool
        /// comes back unchanged.
        /// </summary>
        public static bool UpdatePermissionScope(Context ctx)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                return svc.UpdatePermissionScope(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///	获取全部用户类型
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <returns></returns>
        public static List<UserType> GetUserTypes(Context ctx, bool isFormCache = true)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // isFormCache defaults to true and is forwarded unchanged; the service decides
                // what that flag does.
                return svc.GetUserTypes(ctx, isFormCache);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///	生成SimplePassport证书的内部方法。为了与原先的授权方式兼容。
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="passport">证书</param>
        /// <returns>证书二进制</returns>
        public static byte[] GenerateSimplePassportCertificate(Context ctx, SimplePassport passport)
        {
            // This and GetSimplePassportCertificate are the only methods here that go through
            // GetPermissionInnerService instead of GetPermissionService.
            var svc = ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                return svc.GenerateSimplePassportCertificate(ctx, passport);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///	从证书中获取SimplePassport的内部方法。为了与原先的授权方式兼容。
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="certificate">证书二进制</param>
        /// <returns>证书</returns>
        public static SimplePassport GetSimplePassportCertificate(Context ctx, byte[] certificate)
        {
            var svc = ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // certificate is passed as given; a null or empty array is not rejected here.
                return svc.GetSimplePassportCertificate(ctx, certificate);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        #region 按组控制

        /// <summary>
        /// 根据行隔离规则获取用户有权限的组织
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dataRuleFilterParamenter"></param>
        /// <returns></returns>
        public static DataRuleFilterObject LoadGroupDataRuleFilter(Context ctx, DataRuleFilterParamenter dataRuleFilterParamenter)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // Like LoadDataRuleFilter, returns the filter object from the service without
                // inspecting it.
                return svc.LoadGroupDataRuleFilter(ctx, dataRuleFilterParamenter);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 获取树形下一级节点
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="gTreeParameter">查询参数</param>
        /// <returns></returns>
        public static List<GroupTreeNodeInfo> GetGroupTreeChildNodes(Context ctx, GroupTreeParameter gTreeParameter)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // Takes a GroupTreeParameter, whereas GetGroupTreeNodes and the first
                // GetGroupTreeFullPathNodes take a GroupTreeQueryParameter; each reaches its own
                // service member.
                return svc.GetGroupTreeChildNodes(ctx, gTreeParameter);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据自定义节点参数数据创建节点数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gTreeQueryParameter"></param>
        /// <returns></returns>
        public static List<GroupTreeNodeInfo> GetGroupTreeNodes(Context ctx, GroupTreeQueryParameter gTreeQueryParameter)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // gTreeQueryParameter is forwarded unchanged; any custom node data it carries is
                // interpreted by the service.
                return svc.GetGroupTreeNodes(ctx, gTreeQueryParameter);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 获取数据指定字段路径树形结构
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gTreeQueryParameter"></param>
        /// <returns></returns>
        public static List<GroupTreeNodeInfo> GetGroupTreeFullPathNodes(Context ctx, GroupTreeQueryParameter gTreeQueryParameter)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // The two GetGroupTreeFullPathNodes overloads are picked at compile time by the
                // argument's static type: GroupTreeQueryParameter here and
                // GroupFullPathQueryParameter below. Each forwards to the matching service
                // overload.
                return svc.GetGroupTreeFullPathNodes(ctx, gTreeQueryParameter);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据自定义节点参数数据创建节点数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gTreeQueryParameter"></param>
        /// <returns></returns>
        public static List<GroupTreeNodeInfo> GetGroupTreeFullPathNodes(Context ctx, GroupFullPathQueryParameter gTreeQueryParameter)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                return svc.GetGroupTreeFullPathNodes(ctx, gTreeQueryParameter);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }


        /// <summary>
        /// 获取系统行隔离配置参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static BaseDataRuleSourceConfig GetBaseDataRuleSourceConfig(Context ctx)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // Takes only the context; the config object is returned as the service builds it.
                return svc.GetBaseDataRuleSourceConfig(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }


        #region 单据体行隔离

        /// <summary>
        /// 获取单据体行隔离结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="filterObjByDRPara"></param>
        /// <returns></returns>
        public static ObjectIdDetialRuleAuthedResult AuthDetailDataRule(Context ctx, FilterObjectByDataRuleParamenter filterObjByDRPara)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // Returns the service's ObjectIdDetialRuleAuthedResult unchanged;
                // filterObjByDRPara is not inspected here.
                return svc.AuthDetailDataRule(ctx, filterObjByDRPara);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        #endregion

        /// <summary>
        /// 获取指定用户的具有权限功能的按钮的状态（是否可用）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户内码</param>
        /// <param name="lstObjectPermissionAction">单据与功能集合</param>
        /// <returns></returns>
        public static List<BusinessObjectPermissionAction> GetObjectFunActionStatus(Context ctx, long userId, List<BusinessObjectPermissionAction> lstObjectPermissionAction)
        {
            var svc = ServiceFactory.GetPermissionService(ctx);
            try
            {
                // userId is passed explicitly alongside ctx, and the result has the same element
                // type as the input list; whether it is the same instance is up to the service.
                return svc.GetObjectFunActionStatus(ctx, userId, lstObjectPermissionAction);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }
        #endregion



    }
}
