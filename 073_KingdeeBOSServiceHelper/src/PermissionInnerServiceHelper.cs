/*
 * Gives static entry points for licence checks and for permission administration. Each licence
 * method asks DataCenterService whether the form is licence-controlled. If it is, the method
 * builds a LinkedFormId, runs the demo record-count check and registers the user against the
 * business object; LicControl adds organisation-feature and report-language checks. The other
 * methods get a service from ServiceFactory, forward their arguments and close it in a finally
 * block, so it is released even when the call throws. GetPermissionItemGroup instead queries the
 * database directly, and GetPremissionItemsByObjectID uses IPermissionService rather than
 * IPermissionInnerService.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.BusinessChart;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.ProductModel.KDElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SensitiveField;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 权限服务Helper
    /// </summary>
    public static class PermissionInnerServiceHelper
    {
        #region 授权

        /// <summary>
        /// （Web Server）WebService的功能按钮授权校验
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="info"></param>
        public static void LicenseValidate4WebService(Context ctx, BusinessInfo info)
        {
            // The form id alone decides whether any check applies; all the steps below run only
            // for licence-controlled forms.
            var formId = info.GetForm().Id;
            if (!DataCenterService.IsLicControl(ctx, formId))
            {//不需要授权校验
                return;
            }
            //业务对象用户授权检查
            var linkedFormId = new LinkedFormId(formId, info.GetForm().SubsysId, FormMetaDataCache.GetFromIdById, FormMetaDataCache.GetFormInfoByFormId);
            // Both checks use the same LinkedFormId, which is built from the form's own sub-system
            // id and the FormMetaDataCache lookup delegates. The demo record-count check comes
            // before the user registration.
            DataCenterService.DemoLicControl(ctx, linkedFormId, FormMetaDataCache.GetFormRecordsCount);
            BusinessObjectUsers.ApplyNewUser(ctx, linkedFormId);
        }


        /// <summary>
        /// 供WebService调用的功能按钮授权校验:因为子系统可能是功能包方式授权，以subSystemId为准
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="info"></param>
        public static void LicenseValidate4WebService(Context ctx, BusinessInfo info, string subSystemId)
        {
            // A null, empty or whitespace subSystemId falls back to the form's own SubsysId. For
            // example, passing " " gives info.GetForm().SubsysId, while any non-blank value
            // replaces it.
            var ss = string.IsNullOrWhiteSpace(subSystemId) ? info.GetForm().SubsysId : subSystemId;
            var formId = info.GetForm().Id;
            // This is the same gate as in the two-argument overload. The chosen sub-system id
            // changes only the LinkedFormId, not whether any checking happens.
            if (!DataCenterService.IsLicControl(ctx, formId))
            {//无需授权校验
                return;
            }

            //业务对象用户授权检查
            var linkedFormId = new LinkedFormId(formId, ss, FormMetaDataCache.GetFromIdById, FormMetaDataCache.GetFormInfoByFormId);
            // From here the steps match the two-argument overload, using the possibly overridden
            // sub-system id.
            DataCenterService.DemoLicControl(ctx, linkedFormId, FormMetaDataCache.GetFormRecordsCount);
            BusinessObjectUsers.ApplyNewUser(ctx, linkedFormId);
        }


        /// <summary>
        /// 进行UI界面的授权校验
        /// </summary>
        /// <param name="context"></param>
        /// <param name="param"></param>
        public static void LicControl(Context context, DynamicFormOpenParameter param)
        {
            // A null parameter or a filter dialog skips every licence check, and so does a WN
            // report whose report type is BIRT.
            if (param == null) return;
            if (param is FilterOpenParameter) return;
            // A WNReportOpenParameter of any other report type falls through to the checks below.
            if (param is Core.WNReport.WNReportOpenParameter &&
                ((Core.WNReport.WNReportOpenParameter)param).ReporType == Core.Enums.BOSEnums.Enu_DevReportType.BIRT) return;

            // The parameter's own context is used when it is set, and the caller's context is only
            // a fallback. Every later check uses the context chosen here.
            var ctx = param.Context == null ? context : param.Context;
            if (!DataCenterService.IsLicControl(ctx, param.FormId))
            {//不需要授权校验
                return;
            }
            // Unlike the web-service path, this LinkedFormId also carries the page id of the form
            // being opened, along with the parameter's sub-system id.
            var linkedFormId = new LinkedFormId(param.FormId, param.SubSystemId, FormMetaDataCache.GetFromIdById, FormMetaDataCache.GetFormInfoByFormId, param.PageId);

            // The organisation feature check runs for every licence-controlled open, including
            // look-up lists that return just below it.
            OrganizationFeatureVerifier.CheckOrganizationFeature(ctx, linkedFormId);

            //如果是弹出列表功能,则进行用户数验证，否则弹出列表界面会提示“请购买**个功能点”
            var listOpenParam = param as Core.List.ListOpenParameter;
            // A list opened for look-up returns here, so it skips the record-count, user and
            // language checks.
            if (listOpenParam != null && listOpenParam.IsLookUp) return;

            // 功能、批量管理功能点不管限制记录数
            if (!(param is Core.List.ListOpenParameter))
            {
                // Only opens that are not lists get the demo record-count check; any
                // ListOpenParameter skips it.
                DataCenterService.DemoLicControl(ctx, linkedFormId, FormMetaDataCache.GetFormRecordsCount);
            }
            //SysReport、SQLReport、Complex不要管用户数 业务对象授权检查 
            if (!(param is Core.List.ListOpenParameter) ||
                param.SubSystemId != "5465932eb6f196")
            {
                // ApplyNewUser is skipped only when the parameter is a list open and its
                // SubSystemId equals the literal id. For example, a non-list open in that
                // sub-system still registers the user, and so does a list open in any other
                // sub-system.
                BusinessObjectUsers.ApplyNewUser(ctx, linkedFormId);
            }



            //语言验证
            if (ctx.UserLocale.LCID == 1033 || ctx.UserLocale.LCID == 3076)
            {
                //报表模块需要多语言特性的License验证来控制

                if (param is Core.Report.SysReportOpenParameter || param is Core.Report.SQLReportOpenParameter ||
                    param is Core.WNReport.WNReportOpenParameter)
                {
                    // This check runs only when the user locale's LCID is one of the two listed
                    // values and the open is a system, SQL or WN report. Other forms and locales
                    // skip it.
                    FeatureVerifier.CheckFeature(ctx, "MLSimplifiedTraditional");
                }
            }
        }

        #endregion

        #region 授权

        /// <summary>
        /// 获取用户所属组织及组织包含的子组织
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户Id</param>
        /// <returns></returns>
        public static List<Organization> GetUserOrgForSpaceName(Context ctx, long userId)
        {
            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // The user id is forwarded together with the context, and the returned list is
                // handed back as the service built it. An exception from the call propagates once
                // the finally block has closed the service.
                return _service.GetUserOrgForSpaceName(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }

        #endregion

        #region

        /// <summary>
        /// 提取权限管理类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns>权限管理类型</returns>
        public static PermissionScope TakePermissionScope(Context ctx)
        {
            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // Only the context is passed. The PermissionScope returned here has the same type
                // that both GetObjectType overloads take as their permissionScope argument.
                return _service.TakePermissionScope(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }

        /// <summary>
        /// 获取敏感字段信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static List<SensitiveFieldInfo> GetSensitiveFieldInfo(Context ctx)
        {
            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // No filtering or caching happens here. Each call gets and closes its own service,
                // so repeated calls each go back to the service.
                return _service.GetSensitiveFieldInfo(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }
        /// <summary>
        /// 获取角色的权限
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="roleIds">角色。格式为,1001,1002,</param>
        /// <returns>权限集合</returns>
        public static Dictionary<long, List<PermissionAction>> GetRoleFiledPermission(Context ctx, IEnumerable<long> roleIds)
        {
            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // The role ids are forwarded as an IEnumerable of long. The result maps each long
                // key to a list of PermissionAction values, as built by the service.
                return _service.GetRoleFiledPermission(ctx, roleIds);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }

        /// <summary>
        /// 保存新的本业务对象范围
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dataRule"></param>
        public static void SaveDataRule(Context ctx, DataRule dataRule)
        {
            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // Two overloads share this name. The argument type, DataRule or
                // BusinessChartCondition, selects which same-named service method receives the
                // call.
                _service.SaveDataRule(ctx, dataRule);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }


        /// <summary>
        /// 保存图表数据权限条件
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessChartCondition"></param>
        public static void SaveDataRule(Context ctx, BusinessChartCondition businessChartCondition)
        {
            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // This is the chart-condition overload. Like the DataRule one it returns nothing,
                // so a failure can surface only as an exception.
                _service.SaveDataRule(ctx, businessChartCondition);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }


        /// <summary>
        /// 保存基础资料范围
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="roles">本次取消的角色列表</param>
        /// <param name="objectTypes">表单Id列表</param>
        /// <param name="baseDataObjectTypeId">科目ID</param>
        /// <param name="dataRuleId">规则Id列表</param>
        public static void UpdateBaseDataRule(Context ctx, List<long> roles, List<string> objectTypes, string baseDataObjectTypeId, string dataRuleId)
        {
            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // The four arguments after the context go through unchanged and in the same order.
                // Nothing is returned, so a failure can surface only as an exception.
                _service.UpdateBaseDataRule(ctx, roles, objectTypes, baseDataObjectTypeId, dataRuleId);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }

        /// <summary>
        ///  计算并且保存角色权限
        /// </summary>
        /// <param name="ctx">当前上下文 </param>
        /// <param name="type">创建权限类型，全部，组织间，CRM</param>
        public static void CalculatePermissionCollection(Context ctx, PermissionType type)
        {
            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // The PermissionType value is forwarded to the service. The call returns nothing,
                // so the method simply returning is the only sign that it has finished.
                _service.CalculatePermissionCollection(ctx, type);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }

        /// <summary>
        /// 复制角色权限
        /// </summary>
        /// <param name="ctx">当前上下文 </param>
        /// <param name="SourceRoleID">原始角色ID</param>
        /// <param name="CurrentlyRoleID">当前角色ID</param>
        /// <returns>成功/失败</returns>
        public static bool CopyRolePermission(Context ctx, int SourceRoleID, int CurrentlyRoleID)
        {
            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // The role ids here are int, not the long used by the other role methods in this
                // class. They are passed source first, then current, and the service's bool is
                // returned unchanged.
                return _service.CopyRolePermission(ctx, SourceRoleID, CurrentlyRoleID);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }

        /// <summary>
        /// 获取权限动作类别
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strFilter"></param>
        /// <returns>权限动作集合</returns>
        public static List<PermissionAction> GetPermissionActions(Context ctx, string strFilter = "")
        {
            IPermissionInnerService service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // strFilter defaults to an empty string and is forwarded unchanged, so a caller
                // that omits it passes "" rather than null.
                return service.GetPermissionActions(ctx, strFilter);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 加载权限项数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strFilter"></param>
        /// <returns>权限项数据 类型为FPERMISSIONITEM的数据包</returns>
        public static DynamicObject[] LoadPermissionItemData(Context ctx, string strFilter = "")
        {
            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // This has the same optional-filter shape as GetPermissionActions, but it returns
                // raw DynamicObject records instead of typed PermissionAction objects.
                return _service.LoadPermissionItemData(ctx, strFilter);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }

        /// <summary>
        /// 根据角色id更新权限设置信息，此方法应用于对角色进行功能权限分配
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="roleID">角色id</param>
        /// <param name="objectTypeID">单据form.id</param>
        /// <returns>成功/失败</returns>
        public static bool UpdateSystemPermission(Context ctx, long roleID, string objectTypeID)
        {
            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // This works on one form id for one role; UpdateSystemAllPermission below takes a
                // whole sub-system id instead.
                return _service.UpdateSystemPermission(ctx, roleID, objectTypeID);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }

        /// <summary>
        /// 根据角色id更新权限设置信息，此方法应用于对角色进行功能权限分配（以子系统为单位，全部授权）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="roleID">角色id</param>
        /// <param name="subsystemId">子系统编码</param>
        /// <returns>成功/失败</returns>
        public static bool UpdateSystemAllPermission(Context ctx, long roleID, string subsystemId)
        {
            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // The service method takes a fourth argument that this method always passes as
                // null, so callers of this helper cannot supply it.
                return _service.UpdateSystemAllPermission(ctx, roleID, subsystemId, null);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }

        /// <summary>
        /// 获取权限项-分组数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static DynamicObjectCollection GetPermissionItemGroup(Context ctx)
        {
            // The user's locale LCID is formatted into the join so that the caption rows match the
            // user's language. The fixed FID in the where clause selects a single enumeration, and
            // the rows come back ordered by FSeq.
            string sql =
                string.Format(@"select FID,FValue,FCaption,FSeq from  T_META_FORMENUMITEM e1  
                                            inner join T_META_FORMENUMITEM_l e2 on e2.fenumid=e1.fenumid and e2.FLOCALEID={0} --枚举多语言
                                            where e1.fid='af6f30ae-8ad4-45d5-9fa9-6da06a690e2c' --枚举值表 权限项分组
                                            order by FSeq ", ctx.UserLocale.LCID);
            // No service is obtained or closed on this path, and nothing is cached, so each call
            // runs the query again through DBServiceHelper.
            return DBServiceHelper.ExecuteDynamicObject(ctx, sql);
        }

        /// <summary>
        /// 获取子系统数据信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static IEnumerable<DynamicObject> TakeSubSystemData(Context ctx)
        {
            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // The enumerable from the service is returned as it is, with no argument beyond
                // the context.
                return _service.TakeSubSystemData(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }

        /// <summary>
        /// 获取权限项中分组数据，前置子系统，权限项类别，权限项
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static IEnumerable<DynamicObject> TakeTopClassData(Context ctx)
        {
            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // This parallels TakeSubSystemData: only the context is passed, and the service's
                // enumerable is returned unchanged.
                return _service.TakeTopClassData(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }

        /// <summary>
        /// 根据子系统id获取权限项信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="subSysIds"></param>
        /// <returns></returns>
        public static List<DynamicObject> GetPermissionItemsBySubSysID(Context ctx, string subSysIds)
        {
            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // subSysIds is a single string, so several ids must be packed into it in whatever
                // form the service parses. It is not split or checked here.
                return _service.GetPermissionItemsBySubSysID(ctx, subSysIds);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }

        /// <summary>
        /// 根据类别id取得权限项信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="topClassIds"></param>
        /// <returns></returns>
        public static List<DynamicObject> GetPermissionItemsByTopClassID(Context ctx, string topClassIds)
        {
            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // This follows the same single-string convention as GetPermissionItemsBySubSysID,
                // but takes class ids instead of sub-system ids.
                return _service.GetPermissionItemsByTopClassID(ctx, topClassIds);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }

        /// <summary>
        /// 根据对象标识，获取相应的权限项目
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="objectsIds"></param>
        /// <returns></returns>
        public static List<DynamicObject> GetPremissionItemsByObjectID(Context ctx, IEnumerable<string> objectsIds)
        {
            IPermissionService _service =
                ServiceFactory.GetPermissionService(ctx);
            try
            {
                // This is the only method here that goes through IPermissionService. It still
                // closes the service in finally, and it takes the object ids as an IEnumerable of
                // strings rather than one packed string.
                return _service.GetPremissionItemsByObjectID(ctx, objectsIds);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }

        /// <summary>
        /// 获取权限控制的所有业务对象列表
        /// </summary>
        /// <returns></returns>
        public static List<BusinessObject> GetAllPermissionControledBizObjects(Context ctx, string filter = "")
        {
            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // filter defaults to an empty string and is passed through unchanged, as in
                // GetPermissionActions.
                return _service.GetAllPermissionControledBizObjects(ctx, filter);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }

        /// <summary>
        /// 通过角色分配或取消权限:当系统设置--安全管理--分配权限，启用表单验证时，会调用下列方法
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="roleIds"></param>
        /// <param name="allocateStatus"></param>
        /// <returns></returns>
        public static bool AllocatePermissionByRole(Context ctx, long[] roleIds, PermissionActionType allocateStatus)
        {
            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // This overload applies one action type to every role in roleIds. The overload
                // below takes separate per-group and per-permission statuses instead.
                return _service.AllocatePermissionByRole(ctx, roleIds, allocateStatus);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }

        /// <summary>
        /// 通过角色按类别（查看视权限、新建、查看授权、修改、修改权限、删除）分配或撤回权限信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="roleIds">角色ids</param>
        /// <param name="permissionGroupStatus">权限Group的增加和撤销状态</param>
        /// <param name="permissionStatus">权限的增加和撤销状态</param>
        /// <returns>成功：true 失败：false</returns>
        public static bool AllocatePermissionByRole(Context ctx, long[] roleIds, Dictionary<string, PermissionActionType> permissionGroupStatus, Dictionary<string, PermissionActionType> permissionStatus = null)
        {
            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // permissionStatus defaults to null and is forwarded as null when it is omitted;
                // permissionGroupStatus has no default and must be supplied.
                return _service.AllocatePermissionByRole(ctx, roleIds, permissionGroupStatus, permissionStatus);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }

        /// <summary>
        /// 将权限信息分配给对应的授权对象
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="roleIds">需要分配的角色信息列表</param>
        /// <param name="objectStatus">对象和授权状态</param>
        /// <returns>成功：true   失败：false</returns>
        public static bool AllocatePermissionByObject(Context ctx, long[] roleIds, Dictionary<string, PermissionActionType> objectStatus)
        {
            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // objectStatus maps each object key to its own action type, which is applied for
                // all of the given roles in a single service call.
                return _service.AllocatePermissionByObject(ctx, roleIds, objectStatus);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }

        /// <summary>
        /// 将权限信息分配给对应的授权对象
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="roleIds">需要分配的角色信息列表</param>
        /// <param name="objects">business objects 列表</param>
        /// <param name="permissionGroupStatus">permission group与授权状态匹配 (查看授权，修改授权，新建授权)</param>
        /// <param name="permissionStatus">权限名称与授权状态匹配 (可使用权限)</param>
        /// <param name="bAsynchronous">是否异步执行</param>
        /// <returns>成功：true   失败：false</returns>
        public static bool AllocatePermissionByObject(Context ctx, long[] roleIds, List<BusinessObject> objects, Dictionary<string, PermissionActionType> permissionGroupStatus, Dictionary<string, PermissionActionType> permissionStatus = null, bool bAsynchronous = true)
        {
            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // bAsynchronous defaults to true, so the request asks the service for asynchronous
                // execution unless the caller passes false. permissionStatus defaults to null as
                // in the role-based overload.
                return _service.AllocatePermissionByObject(ctx, roleIds, objects, permissionGroupStatus, permissionStatus, bAsynchronous);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }
        /// <summary>
        /// 导入功能权限表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strRoleId"></param>
        /// <param name="strObjectTypeId"></param>
        /// <param name="dctPermissionStatus"></param>
        public static void ImportFuncPermissionData(Context ctx, string strRoleId, string strObjectTypeId, Dictionary<string, string> dctPermissionStatus)
        {
            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // Here the role and object type ids arrive as strings, and the statuses as
                // string-to-string pairs, unlike the typed allocation methods above. Nothing is
                // returned.
                _service.ImportFuncPermissionData(ctx, strRoleId, strObjectTypeId, dctPermissionStatus);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }

        /// <summary>
        /// 获取可供权限分配的对象类型标识列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="permissionScope"></param>
        /// <param name="bFieldControl">是否需要权限主体授权范围</param>
        /// <returns></returns>
        public static IEnumerable<DynamicObject> GetObjectType(Context ctx, PermissionScope permissionScope, bool bFieldControl = false)
        {
            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // bFieldControl defaults to false. The overload below adds an array of model type
                // ids, which is forwarded ahead of the scope.
                return _service.GetObjectType(ctx, permissionScope, bFieldControl);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }
        /// <summary>
        /// 获取可供权限分配的对象类型标识列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="modelTypeId"></param>
        /// <param name="permissionScope"></param>
        /// <param name="bFieldControl">是否需要权限主体授权范围</param>
        /// <returns></returns>
        public static IEnumerable<DynamicObject> GetObjectType(Context ctx, string[] modelTypeId, PermissionScope permissionScope, bool bFieldControl = false)
        {
            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // The model type id array goes first, then the scope and the flag, in the order
                // the service overload expects.
                return _service.GetObjectType(ctx, modelTypeId, permissionScope, bFieldControl);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }

        /// <summary>
        /// 根据用户id或角色id获取已授权的权限项
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="roleids"></param>
        public static IEnumerable<DynamicObject> GetAuthorizePermissionItems(Context ctx, List<string> roleids)
        {
            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // roleids is a list of strings, not the long arrays used by the allocation methods
                // above.
                return _service.GetAuthorizePermissionItems(ctx, roleids);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }
        /// <summary>
        /// 查询授权对象类型列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strPerItemId"></param>
        /// <returns></returns>
        public static List<BusinessObject> GetAuthorisedObjectTypes(Context ctx, string strPerItemId)
        {
            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // Takes one permission item id and returns the business objects that the service
                // lists for it.
                return _service.GetAuthorisedObjectTypes(ctx, strPerItemId);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }
        /// <summary>
        /// 同步权限项-增加，修改，批量，字段，数据规则，流程操作
        /// </summary>
        /// <param name="ctx"></param>
        public static void SyncPermissionItem(Context ctx)
        {
            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // Takes only the context and returns nothing, so callers learn of a failure only
                // through an exception.
                _service.SyncPermissionItem(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }

        /// <summary>
        /// 获取单据界面的用户权限信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="roleId"></param>
        /// <param name="showAll">是否获取所有的权限项,包括不在树中的类型。为了兼容采用默认false</param>
        /// <returns></returns>
        public static DynamicObjectCollection GetSysPermissionInfo(Context ctx, long roleId, bool showAll = false)
        {

            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // showAll defaults to false and is forwarded exactly as given.
                return _service.GetSysPermissionInfo(ctx, roleId, showAll);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }

        /// <summary>
        /// 根据授权对象id获取授权脚本
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strPermissionObjectId"></param>
        /// <returns></returns>
        public static string GetPermissionObjectScript(Context ctx, string strPermissionObjectId)
        {
            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // Returns the service's script string for one permission object id;
                // GetPermissionItemScript below does the same for a permission item id.
                return _service.GetPermissionObjectScript(ctx, strPermissionObjectId);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }

        /// <summary>
        /// 根据权限项id解析脚本
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strPermissionItemId"></param>
        /// <returns></returns>
        public static string GetPermissionItemScript(Context ctx, string strPermissionItemId)
        {
            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // This is keyed by permission item id rather than by permission object id as
                // above; the string from the service is returned unchanged.
                return _service.GetPermissionItemScript(ctx, strPermissionItemId);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }
        /// <summary>
        ///  权限管理:权限子系统授权
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lngRoleId"></param>
        /// <param name="strSubSystemId"></param>
        public static void SaveSubSystemPermission(Context ctx, long lngRoleId, string strSubSystemId)
        {
            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // The role id is a long and the sub-system id a string, and nothing is returned.
                _service.SaveSubSystemPermission(ctx, lngRoleId, strSubSystemId);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }
        /// <summary>
        /// 获取对象类型-基础资料授权准备数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strObjectTypeId"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetFieldBaseDataInfo(Context ctx, string strObjectTypeId)
        {
            IPermissionInnerService _service =
                ServiceFactory.GetPermissionInnerService(ctx);
            try
            {
                // The dictionary is returned as the service builds it for the one object type id.
                return _service.GetFieldBaseDataInfo(ctx, strObjectTypeId);
            }
            finally
            {
                ServiceFactory.CloseService(_service);
            }
        }

        #endregion
    }
}
