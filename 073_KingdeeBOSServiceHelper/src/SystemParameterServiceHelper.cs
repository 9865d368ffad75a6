/*
 * Wraps the system parameter service for callers so that no one has to manage service instances.
 * Each pass-through method gets an ISystemParameterService from ServiceFactory, makes one call and
 * closes the service in a finally block, so the close happens whether the call returns or throws.
 * Most of the remaining methods are typed getters that read one named value through the
 * single-organization GetParamter overload and convert it to a bool, int, enum or string. Nearly
 * all of them read from LOG_SystemParameter or the platform configuration form. Most getters catch
 * every exception and return a fallback for that setting. That fallback can differ from what an
 * unset value produces, because Convert.ToBoolean and Convert.ToInt32 turn null into false and 0.
 * The only shared state is the platform form-name constant and the read-only map from document
 * status codes to parameter names, which links GetOperStatusByDocStatus and
 * GetDocStatusOperStatusMappings.
 */
using Kingdee.BOS.BusinessEntity.Organizations;
using Kingdee.BOS.BusinessEntity.UserManager;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// The getters further down pass fixed organization and account book ids (0 and 0, or -1 and -1
    /// in the tax-mix check) instead of taking them from the caller. Their results therefore do not
    /// depend on any organization the caller is working in.
    /// </summary>
    public class SystemParameterServiceHelper
    {
        #region 系统参数定义

        /// <summary>
        /// Parameter form id read by every platform-level getter below, covering permissions, list,
        /// report, client, file and import settings. Changing it redirects all of those reads at
        /// once, while the log getters keep using LOG_SystemParameter.
        /// </summary>
        const string DefaultPlatformFormName = "BOS_PlatformConfig";

        /// <summary>
        /// 文档状态的编码与系统参数名称的映射
        /// </summary>
        static readonly Dictionary<string, string> DocStatusPropNameDic = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) {
            {"Z", "TempStorageStatus"},
            {"A", "CreateStatus"},
            {"B", "AuditingStatus"},
            {"C", "AuditedStatus"},
            {"D", "ReAuditStatus"}
        };
        #endregion

        #region ISystemParameterService
        /// <summary>
        /// 保存系统参数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="info">业务实体定义</param>
        /// <param name="obj">业务实体数据包</param>
        /// <param name="orgId">保存参数的组织Id</param>
        /// <param name="acctBookId">保存参数的账号Id</param>
        /// <param name="ignoreWarning">是否忽略警告</param>
        /// <param name="acctpolicyID">保存参数的会计政策ID</param>
        /// <param name="operationNumber">操作编码</param>
        /// <returns></returns>
        public static IOperationResult Save(Context ctx, BusinessInfo info,
            DynamicObject obj, long orgId, long acctBookId, bool ignoreWarning, long acctpolicyID = 0, string operationNumber = "")
        {
            // The service instance is local to this call and is always handed to CloseService in
            // the finally block, even when Save throws. The same acquire, call and close shape
            // repeats in every pass-through method in this region.
            ISystemParameterService service = ServiceFactory.GetService<ISystemParameterService>(ctx);
            try
            {
                // acctpolicyID and operationNumber default to 0 and an empty string when the
                // caller omits them. The last argument is a fixed false that callers of this
                // overload cannot change.
                return service.Save(ctx, info, obj, orgId, acctBookId, ignoreWarning, acctpolicyID, operationNumber, false);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 保存自定义的系统参数，目前用于个性化的系统参数，如数据档案，“其他”页签中类型为“参数包”的自定义参数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="parameterObjId">页面表单Id</param>
        /// <param name="obj">业务实体数据包</param>
        /// <param name="orgId">保存参数的组织Id</param>
        /// <param name="acctBookId">保存参数的账号Id</param>
        /// <param name="acctpolicyID">保存参数的会计政策ID</param>
        /// <returns></returns>
        public static IOperationResult Save(Context ctx, string parameterObjId,
            DynamicObject obj, long orgId, long acctBookId, long acctpolicyID = 0)
        {
            ISystemParameterService service = ServiceFactory.GetService<ISystemParameterService>(ctx);
            try
            {
                // This overload identifies the parameter form by its id string instead of a
                // BusinessInfo. It passes no warning flag or operation number to the service.
                return service.Save(ctx, parameterObjId, obj, orgId, acctBookId, acctpolicyID);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 复制系统参数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="sourceOrgId">源组织</param>
        /// <param name="targetOrgIds">目标组织列表</param>
        /// <returns></returns>
        public static void CopyTo(Context ctx, long sourceOrgId, List<long> targetOrgIds)
        {
            ISystemParameterService service = ServiceFactory.GetService<ISystemParameterService>(ctx);
            try
            {
                // Returns nothing, so a failed copy reaches the caller only as an exception. The
                // finally block still closes the service before that exception leaves the method.
                service.CopyTo(ctx, sourceOrgId, targetOrgIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 加载系统参数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgId">要加载参数的组织Id（TopOrgId）</param>
        /// <param name="acctBookId">要加载参数的账号Id</param>
        /// <param name="parameterObjId">参数表单Id</param>
        /// <param name="acctpolicyID">会计政策ID</param>
        /// <param name="bIsRunTime">加载的业务实体（是否运行时）</param>
        /// <returns></returns>
        public static DynamicObject Load(Context ctx, long orgId,
            long acctBookId, string parameterObjId, long acctpolicyID = 0, bool bIsRunTime = true)
        {
            ISystemParameterService service = ServiceFactory.GetService<ISystemParameterService>(ctx);
            try
            {
                // The service result is returned unchanged, null included.
                // GetFilePreviewServiceType below calls this with org and account book 0 and
                // treats a null result as nothing stored. bIsRunTime defaults to true.
                return service.Load(ctx, orgId, acctBookId, parameterObjId, acctpolicyID, bIsRunTime);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据组织ID和账簿ID 判断系统参数是否存在
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgId"></param>
        /// <param name="acctBookId"></param>
        /// <param name="parameterObjId"></param>
        /// <param name="acctpolicyID"></param>
        /// <returns></returns>
        public static bool IsParamterXMLExist(Context ctx, long orgId, long acctBookId, string parameterObjId, long acctpolicyID)
        {
            ISystemParameterService service = ServiceFactory.GetService<ISystemParameterService>(ctx);
            try
            {
                // Unlike Load and GetParamter, acctpolicyID has no default here, so every caller
                // must supply the account policy id explicitly.
                return service.IsParamterXMLExist(ctx, orgId, acctBookId, parameterObjId, acctpolicyID);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取系统参数的值
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgId">要加载参数的组织Id（TopOrgId）</param>
        /// <param name="acctBookId">要加载参数的账号Id</param>
        /// <param name="parameterObjId">参数表单Id</param>
        /// <param name="parameterName">参数名称</param>
        /// <param name="acctpolicyID">会计政策ID</param>
        /// <returns></returns>
        public static object GetParamter(Context ctx, long orgId, long acctBookId, string parameterObjId, string parameterName, long acctpolicyID = 0)
        {
            ISystemParameterService service = ServiceFactory.GetService<ISystemParameterService>(ctx);
            try
            {
                // Every typed getter in this class goes through this overload, and each call
                // acquires and closes its own service. A method that reads several values
                // therefore makes one service call per value. For example,
                // GetDocStatusOperStatusMappings makes five.
                return service.GetParamter(ctx, orgId, acctBookId, parameterObjId, parameterName, acctpolicyID);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Multi-organization form that returns one value per organization id, keyed by that id. It
        /// has no account policy parameter, so it cannot select a policy the way the
        /// single-organization overload can.
        /// </summary>
        public static Dictionary<long, object> GetParamter(Context ctx, List<long> orgIds, long acctBookId, string parameterObjId, string parameterName)
        {
            ISystemParameterService service = ServiceFactory.GetService<ISystemParameterService>(ctx);
            try
            {
                return service.GetParamter(ctx, orgIds, acctBookId, parameterObjId, parameterName);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据配置的信息，返回相关参数构成的字典
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgId"></param>
        /// <param name="acctBookId"></param>
        /// <param name="parameterObjId"></param>
        /// <param name="paramNameConfigKeyMapList"></param>
        /// <param name="acctpolicyID"></param>
        /// <returns></returns>
        public static Dictionary<string, object> GetParamterWithConfig(Context ctx, long orgId, long acctBookId, string parameterObjId, Dictionary<string, string> paramNameConfigKeyMapList, long acctpolicyID = 0)
        {
            var service = ServiceFactory.GetService<ISystemParameterService>(ctx);
            try
            {

                // paramNameConfigKeyMapList is forwarded untouched, and the dictionary the service
                // builds is returned as-is without any conversion here.
                return service.GetParamterWithConfig(ctx, orgId, acctBookId, parameterObjId, paramNameConfigKeyMapList, acctpolicyID);

            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据表单的参数信息，过滤出此表单允许使用主数据的组织列表。
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formid">表单Id</param>
        /// <param name="IsAcctBook">是否是账簿Id,true表示现在当前指定的组织信息列表实际为账簿的信息，目前虽然入参传组织，但实际为账簿</param>
        /// <param name="strOrgFilter">组织的列表条件，过滤条件，为组织Id之间使用逗号分隔的列表</param>
        /// <returns>组织信息列表</returns>
        public static List<Organization> GetAllowUseOrgList(Context ctx, string formid, bool IsAcctBook, string strOrgFilter = null)
        {
            // This method gets the service through ServiceFactory.GetSystemParameterService
            // instead of the generic GetService used elsewhere, but closes it the same way.
            // strOrgFilter is a comma-separated list of organization ids and may be left null.
            ISystemParameterService oService = ServiceFactory.GetSystemParameterService(ctx);
            try
            {
                return oService.GetAllowUseOrgList(ctx, formid, IsAcctBook, strOrgFilter);
            }
            finally
            {
                ServiceFactory.CloseService(oService);
            }
        }

        /// <summary>
        /// 获取是否启用合并税组合多行模式
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool IsUseTaxCombination(Context ctx)
        {
            bool isUseTax = false;
            // Uses -1 for both organization and account book, where the other getters use 0. There
            // is no try/catch, so a failed lookup reaches the caller.
            object oValue = SystemParameterServiceHelper.GetParamter(ctx, -1, -1, "EnalbeTaxMixSystemParameter", "ENABLEDTAXMIX");
            // Only a null value is screened out. A stored string that is not True or False, such
            // as "1", makes Convert.ToBoolean throw FormatException to the caller instead of
            // returning false.
            if (oValue != null)
            {
                isUseTax = Convert.ToBoolean(oValue);
            }
            return isUseTax;
        }

        /// <summary>
        /// 获取企业移动办公的系统参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static EnterpriseMB GetEnterpriseMBPara(Context ctx)
        {
            ISystemParameterService service = ServiceFactory.GetService<ISystemParameterService>(ctx);
            try
            {
                // Pass-through with no conversion. The caller receives whatever EnterpriseMB the
                // service builds.
                return service.GetEnterpriseMBPara(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 删除系统参数
        /// </summary>
        /// <param name="ctx">系统参数所属的上下文对象</param>
        /// <param name="orgId">组织的ID</param>
        /// <returns>删除成功与否</returns>
        public static bool DeleteParametersByOrg(Context ctx, long orgId)
        {
            ISystemParameterService oService = ServiceFactory.GetService<ISystemParameterService>(ctx);
            try
            {
                // The bool is the service's own result. This wrapper adds no check of its own
                // before or after the delete.
                return oService.DeleteParametersByOrg(ctx, orgId);
            }
            finally
            {
                ServiceFactory.CloseService(oService);
            }
        }

        /// <summary>
        /// 删除系统参数
        /// </summary>
        /// <param name="ctx">系统参数所属的上下文对象</param>
        /// <param name="acctBookId">账簿ID</param>
        /// <returns>删除成功与否</returns>
        public bool DeleteParametersByAcctBook(Context ctx, long acctBookId)
        {
            // This member is an instance method, unlike every other member of the class, so
            // callers need a SystemParameterServiceHelper object to reach it.
            ISystemParameterService oService = ServiceFactory.GetService<ISystemParameterService>(ctx);
            try
            {
                return oService.DeleteParametersByAcctBook(ctx, acctBookId);
            }
            finally
            {
                ServiceFactory.CloseService(oService);
            }
        }

        public static bool InitParametersByAcctBook(Context ctx, long orgId, long acctBookId)
        {
            var service = ServiceFactory.GetService<ISystemParameterService>(ctx);
            try
            {
                // Both the organization and the account book id are forwarded. The bool comes
                // straight from the service.
                return service.InitParametersByAcctBook(ctx, orgId, acctBookId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static DynamicObject[] LoadBillGlobalParameter(Context ctx, string[] formIds)
        {
            var service = ServiceFactory.GetService<ISystemParameterService>(ctx);
            try
            {
                // Calls the service's cached variant. ClearCacheOfBillGlobalParameter below takes
                // the same array of form ids, so a caller that changes these parameters can clear
                // the cache with that method before loading again.
                return service.LoadBillGlobalParameterWithCache(ctx, formIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static void ClearCacheOfBillGlobalParameter(Context ctx, string[] formIds)
        {
            var service = ServiceFactory.GetService<ISystemParameterService>(ctx);
            try
            {
                // Counterpart of LoadBillGlobalParameter. It passes the form ids through and
                // returns nothing, so failures surface only as exceptions.
                service.ClearCacheOfBillGlobalParameter(ctx, formIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }

        }

        public static string[] GetCloudContactsBaseField(Context ctx, string MetaDataId)
        {
            var service = ServiceFactory.GetService<ISystemParameterService>(ctx);
            try
            {
                // Pass-through that returns the service's string array for the given metadata id
                // unchanged.
                return service.GetCloudContactsBaseField(ctx, MetaDataId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion


        #region 日志参数
        /// <summary>
        /// 获取WebApi服务的日志记录开关
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool GetWebApiLogEnabled(Context ctx)
        {
            try
            {
                // Reads LOG_SystemParameter with organization and account book fixed at 0.
                // Convert.ToBoolean(null) is false, so an unset switch reports off. A string other
                // than True or False (case-insensitive), such as "1", throws FormatException, and
                // the catch also returns false.
                object value = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "WebApiLogEnabled");
                return Convert.ToBoolean(value);
            }
            catch { return false; }
        }

        /// <summary>
        /// 获取定时任务服务的日志记录开关
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool GetScheduleLogEnabled(Context ctx)
        {
            try
            {
                // Same pattern as the WebApi switch. Unset, unreadable and non-boolean values all
                // end up as false.
                object value = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "ScheduleLogEnabled");
                return Convert.ToBoolean(value);
            }
            catch { return false; }
        }

        /// <summary>
        /// 获取插件服务的日志记录开关
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool GetPlugInLogEnabled(Context ctx)
        {
            try
            {
                // Same pattern. Only a stored true or "True" turns plug-in logging on.
                object value = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "PlugInLogEnabled");
                return Convert.ToBoolean(value);
            }
            catch { return false; }
        }

        /// <summary>
        /// 获取布局高级的日志记录开关
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool GetLayoutLogEnabled(Context ctx)
        {
            try
            {
                // The key is FLayoutLogEnabled, with an F prefix that the other log keys lack. The
                // key string must match the stored name exactly, or the switch always reads as
                // off.
                object value = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "FLayoutLogEnabled");
                return Convert.ToBoolean(value);
            }
            catch { return false; }
        }

        public static bool GetIsLogBasicInfo(Context ctx)
        {
            try
            {
                // Same conversion as the other log switches. Both null and a failed conversion
                // give false.
                object value = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "IsLogBasicInfo");
                return Convert.ToBoolean(value);
            }
            catch { return false; }
        }
        #endregion

        #region WebAPI日志
        /// <summary>
        /// 获取WebApi服务的错误日志记录开关
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool GetWebApiErrorLogEnabled(Context ctx)
        {
            try
            {
                // The fallback differs between the two failure paths. An unset value converts to
                // false, but an exception or an unconvertible value such as "yes" lands in the
                // catch and returns true. Error logging therefore stays on when the parameter
                // cannot be read.
                object value = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "WebApiErrorLogEnabled");
                return Convert.ToBoolean(value);
            }
            catch { return true; }
        }
        /// <summary>
        /// 获取WebApi服务的调试日志记录开关
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool GetWebApiDebugLogEnabled(Context ctx)
        {
            try
            {
                // Debug logging falls back to false on both paths: unset converts to false, and a
                // failure is caught as false.
                object value = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "WebApiDebugLogEnabled");
                return Convert.ToBoolean(value);
            }
            catch { return false; }
        }
        /// <summary>
        /// 获取WebApi服务的APM日志记录开关
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool GetWebApiAPMLogEnabled(Context ctx)
        {
            try
            {
                // APM logging falls back to false on both paths.
                object value = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "WebApiAPMLogEnabled");
                return Convert.ToBoolean(value);
            }
            catch { return false; }
        }
        /// <summary>
        /// 获取WebApi服务的业务日志记录开关
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool GetWebApiBusinessLogEnabled(Context ctx)
        {
            try
            {
                // Like the error-log switch, this returns true when reading or converting fails,
                // but false when the value is simply unset.
                object value = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "WebApiBusinessLogEnabled");
                return Convert.ToBoolean(value);
            }
            catch { return true; }
        }
        /// <summary>
        /// 获取记录WebApi写入数据库参数的开关
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool GetWebApiReqDataLogEnabled(Context ctx)
        {
            try
            {
                // Off unless explicitly stored as true. Any failure also gives false.
                object value = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "WebApiReqDataLogEnabled");
                return Convert.ToBoolean(value);
            }
            catch { return false; }
        }
        #endregion

        #region 任务调度服务日志

        /// <summary>
        /// 获取调度服务的错误日志记录开关
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool GetScheduleErrorLogEnabled(Context ctx)
        {
            try
            {
                // Returns true only through the catch. For example, a stored "abc" throws and
                // yields true, while a null value converts to false.
                object value = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "ScheduleErrorLogEnabled");
                return Convert.ToBoolean(value);
            }
            catch { return true; }
        }
        /// <summary>
        /// 获取调度服务的调试日志记录开关
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool GetScheduleDebugLogEnabled(Context ctx)
        {
            try
            {
                // Debug logging for scheduling is off on unset, non-boolean and unreadable values
                // alike.
                object value = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "ScheduleDebugLogEnabled");
                return Convert.ToBoolean(value);
            }
            catch { return false; }
        }

        /// <summary>
        /// 获取调度服务的业务日志记录开关
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool GetScheduleBusinessLogEnabled(Context ctx)
        {
            try
            {
                // Business logging for scheduling follows the error-log rule: true on an
                // exception, false on null.
                object value = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "ScheduleBusinessLogEnabled");
                return Convert.ToBoolean(value);
            }
            catch { return true; }
        }

        /// <summary>
        /// 获取调度服务的监控日志记录开关
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool GetScheduleMonitorLogEnabled(Context ctx)
        {
            try
            {
                // Monitor logging is false on every failure path.
                object value = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "ScheduleMonitorLogEnabled");
                return Convert.ToBoolean(value);
            }
            catch { return false; }
        }

        /// <summary>
        /// 获取是否所有对象类型都需要记录WebApi日志
        /// </summary>
        public static bool GetWebApiLogAllObjectType(Context ctx)
        {
            // 默认为只记录指定日志
            try
            {
                // Only the exact string "1" selects every object type. Values such as "01", " 1"
                // or "2" return false. A null value throws NullReferenceException on ToString, and
                // the catch turns that into false.
                object value = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "WebApiLogObjectTypeRang");
                return value.ToString() == "1";
            }
            catch { return false; }
        }

        /// <summary>
        /// 当前定时调度任务是否记录日志
        /// </summary>
        public static bool GetScheduleLogAllTask(Context ctx)
        {
            // 默认为只记录指定日志
            try
            {
                // Same rule as the WebApi range check. Only the exact string "1" means all tasks,
                // and a null value is caught as false.
                object value = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "ScheduleLogTaskRang");
                return value.ToString() == "1";
            }
            catch { return false; }
        }

        /// <summary>
        /// 获取此次需要关注的对象类型列表
        /// </summary>
        public static List<string> GetWebApiLogTraceObjectTypes(Context ctx)
        {
            var list = new List<string>();
            try
            {
                // The "as" cast yields null when the stored value is not a
                // DynamicObjectCollection. A value of another type therefore produces an empty
                // list rather than an exception.
                var objs = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "WebApiLogEntity") as DynamicObjectCollection;
                if (objs != null && objs.Count > 0)
                {
                    // Each row's WebApiLogObjectType reference is cast to DynamicObject, and its
                    // first value ([0]) is taken as the id. A row with an empty reference throws
                    // while AddRange enumerates. The catch then returns the list with whatever ids
                    // were added before that row.
                    var objectTypeIds = objs.Select(o => ((DynamicObject)o["WebApiLogObjectType"])[0].ToString());
                    list.AddRange(objectTypeIds);
                }
            }
            catch { return list; }
            // Duplicate ids are not removed. Two rows referencing the same object type put that id
            // in the list twice.
            return list;
        }

        /// <summary>
        /// 获取此次需要关注的定时调度任务
        /// </summary>
        public static List<string> GetScheduleLogTraceTasks(Context ctx)
        {
            var list = new List<string>();
            try
            {
                var objs = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "ScheduleLogEntity") as DynamicObjectCollection;
                if (objs != null && objs.Count > 0)
                {
                    // Same extraction as for WebApi object types, using the ScheduleTask reference
                    // of each row. A failing row again leaves the earlier ids in the returned
                    // list.
                    var taskIds = objs.Select(o => ((DynamicObject)o["ScheduleTask"])[0].ToString());
                    list.AddRange(taskIds);
                }
            }
            catch { return list; }
            return list;
        }

        /// <summary>
        /// 获取指定对象需要关注的字段
        /// </summary>
        /// <param name="objectTypeId">对象Id</param>
        public static List<string> GetPlugInLogTraceFields(Context ctx, string objectTypeId)
        {
            var list = new List<string>();
            try
            {
                var objs = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "PlugInLogEntity") as DynamicObjectCollection;
                if (objs != null && objs.Count > 0)
                {
                    // The comparison with == is ordinal and case-sensitive. Only the first
                    // matching row is used, so a later row for the same object type is ignored.
                    DynamicObject obj = objs.FirstOrDefault(o => ((DynamicObject)o["PlugInLogObjectType"])[0].ToString() == objectTypeId);
                    if (obj != null)
                    {
                        // The "as string" cast gives null for a non-string Fields value, and the
                        // whitespace check below then leaves the list empty.
                        string fields = obj["Fields"] as string;
                        if (!string.IsNullOrWhiteSpace(fields))
                        {
                            // Entries are split on commas without trimming, so "FNumber, FName"
                            // yields "FNumber" and " FName". "A,,B" yields three entries, with an
                            // empty string in the middle.
                            list.AddRange(fields.Split(','));
                        }
                    }
                }
            }
            catch { return list; }
            return list;
        }
        /// <summary>
        /// 指定对象是否需要关注布局高级
        /// </summary>
        /// <param name="objectTypeId">对象Id</param>
        public static bool GetIsLayoutLogWatchObject(Context ctx, string objectTypeId)
        {
            var list = new List<string>();
            try
            {
                var objs = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "FLayoutLogEntity") as DynamicObjectCollection;
                if (objs != null && objs.Count > 0)
                {
                    // A row matches only when both its user id and its object type id equal the
                    // current user and the given object, compared as strings. For example,
                    // ctx.UserId 100 matches a stored user id whose ToString is "100". A row with
                    // a null field throws, and the catch returns false.
                    return objs.Any(o => o["FLayoutLogUser_Id"].ToString() == ctx.UserId.ToString() && o["FObjectType_Id"].ToString() == objectTypeId);
                }
            }
            catch { return false; }
            // Reached when the parameter is missing, is not a collection or has no rows. Each of
            // these reports the object as not watched.
            return false;
        }

        #endregion

        #region 日志自动清理
        /// <summary>
        /// 获取插件服务的日志自动清理开关
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool GetPlugInLogAutoClearEnabled(Context ctx)
        {
            try
            {
                // Auto clear is off when unset (null converts to false) and also when reading
                // fails.
                var value = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "PlugInLogAutoClear");
                return Convert.ToBoolean(value);
            }
            catch { return false; }
        }
        /// <summary>
        /// 获取任务调度服务的日志自动清理开关
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool GetScheduleLogAutoClearEnabled(Context ctx)
        {
            try
            {
                // Same rule for scheduled-task log clearing: only a stored true enables it.
                var value = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "ScheduleLogAutoClear");
                return Convert.ToBoolean(value);
            }
            catch { return false; }
        }
        /// <summary>
        /// 获取WebApi服务的日志自动清理开关
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool GetWebApiLogAutoClearEnabled(Context ctx)
        {
            try
            {
                // Same rule for WebApi log clearing.
                var value = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "WebApiLogAutoClear");
                return Convert.ToBoolean(value);
            }
            catch { return false; }
        }

        /// <summary>
        /// 获取布局高级的日志自动清理开关
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool GetLayoutLogAutoClearEnabled(Context ctx)
        {
            try
            {
                // The key carries the F prefix, as the other layout-log keys do. Unset or
                // unreadable values give false.
                var value = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "FLayoutLogAutoClear");
                return Convert.ToBoolean(value);
            }
            catch { return false; }
        }

        /// <summary>
        /// 获取WebApi日志保留天数
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static int GetWebApiLogKeepDays(Context ctx)
        {
            try
            {
                var value = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "WebApiLogKeepDays");
                // Convert.ToInt32(null) is 0, so an unset value returns 0 days, not the fallback
                // of 3. The 3 comes only from the catch. For example, "7" gives 7, while "abc" or
                // "7.5" as a string throw FormatException and give 3. Negative numbers pass
                // through unchanged.
                return Convert.ToInt32(value);
            }
            catch { return 3; }
        }

        /// <summary>
        /// 获取定时任务日志保留天数
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static int GetScheduleLogKeepDays(Context ctx)
        {
            try
            {
                var value = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "ScheduleLogKeepDays");
                // Same rules as the WebApi retention: null gives 0, a parse failure gives 3.
                return Convert.ToInt32(value);
            }
            catch { return 3; }
        }

        /// <summary>
        /// 获取插件日志保留天数
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static int GetPlugInLogKeepDays(Context ctx)
        {
            try
            {
                var value = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "PlugInLogKeepDays");
                // Same rules: null gives 0, a failure gives 3.
                return Convert.ToInt32(value);
            }
            catch { return 3; }
        }

        /// <summary>
        /// 获取布局高级日志保留天数
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static int GetLayoutLogKeepDays(Context ctx)
        {
            try
            {
                var value = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "FLayoutLogKeepDays");
                // Layout logs fall back to 15 days instead of 3, but only on an exception. An
                // unset value still gives 0.
                return Convert.ToInt32(value);
            }
            catch { return 15; }
        }

        /// <summary>
        /// 清理后保留WebApi的错误日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool GetKeepWebApiErrorLog(Context ctx)
        {
            try
            {
                // Keeping WebApi error logs defaults to true when the value cannot be read or
                // converted. An unset value converts to false.
                var value = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "KeepWebApiErrorLog");
                return Convert.ToBoolean(value);
            }
            catch { return true; }
        }
        /// <summary>
        /// 清理后保留WebApi的业务日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [Obsolete("此参数弃用，清理此选项日志")]
        public static bool GetKeepWebApiBusinessLog(Context ctx)
        {
            try
            {
                // The Obsolete attribute makes any compiled caller get a warning, but the method
                // still reads and converts the stored value like the others.
                var value = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "KeepWebApiBusinessLog");
                return Convert.ToBoolean(value);
            }
            catch { return false; }
        }

        /// <summary>
        /// 清理后保留WebApi的调试日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [Obsolete("此参数弃用，清理此选项日志")]
        public static bool GetKeepWebApiDebugLog(Context ctx)
        {
            try
            {
                // Same as the other obsolete keep switches: it reads KeepWebApiDebugLog and
                // returns false on failure.
                var value = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "KeepWebApiDebugLog");
                return Convert.ToBoolean(value);
            }
            catch { return false; }
        }

        /// <summary>
        /// 清理后保留定时任务的错误日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool GetKeepScheduleErrorLog(Context ctx)
        {
            try
            {
                // Falls back to true on an exception, matching GetKeepWebApiErrorLog. An unset
                // value is still false.
                var value = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "KeepScheduleErrorLog");
                return Convert.ToBoolean(value);
            }
            catch { return true; }
        }

        /// <summary>
        /// 清理后保留定时任务的业务日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [Obsolete("此参数弃用，清理此选项日志")]
        public static bool GetKeepScheduleBusinessLog(Context ctx)
        {
            try
            {
                // Marked obsolete. The stored value is still read, and any failure gives false.
                var value = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "KeepScheduleBusinessLog");
                return Convert.ToBoolean(value);
            }
            catch { return false; }
        }

        /// <summary>
        /// 清理后保留定时任务的调试日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [Obsolete("此参数弃用，清理此选项日志")]
        public static bool GetKeepScheduleDebugLog(Context ctx)
        {
            try
            {
                // Marked obsolete. Same read and fallback as the business variant.
                var value = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "KeepScheduleDebugLog");
                return Convert.ToBoolean(value);
            }
            catch { return false; }
        }

        /// <summary>
        /// 清理后保留定时任务的监控日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool GetKeepScheduleMonitorLog(Context ctx)
        {
            try
            {
                // Monitor logs are not kept after clearing unless the value is stored as true. A
                // failure also gives false.
                var value = GetParamter(ctx, 0, 0, "LOG_SystemParameter", "KeepScheduleMonitorLog");
                return Convert.ToBoolean(value);
            }
            catch { return false; }
        }

        #endregion

        #region 平台服务接口权限参数
        /// <summary>
        /// 获取是否启用平台服务接口权限
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool IsEnableWebApiPermission(Context ctx)
        {
            try
            {
                // An unset value converts to false, so WebApi permission checks report disabled
                // until the parameter is saved as true.
                var value = GetParamter(ctx, 0, 0, DefaultPlatformFormName, "FEnableWebApiPerm");
                return Convert.ToBoolean(value);
            }
            catch { return false; }
        }
        /// <summary>
        /// 获取是否开启接口字段权限
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool IsEnableWebApiFieldPermission(Context ctx)
        {
            try
            {
                // Field permissions follow the same rule: off unless stored as true.
                var value = GetParamter(ctx, 0, 0, DefaultPlatformFormName, "FEnableWebApiFieldPerm");
                return Convert.ToBoolean(value);
            }
            catch { return false; }
        }
        /// <summary>
        /// 获取是否开启接口数据权限
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool IsEnableWebApiDataPermission(Context ctx)
        {
            try
            {
                // Data permissions follow the same rule: off unless stored as true.
                var value = GetParamter(ctx, 0, 0, DefaultPlatformFormName, "FEnableWebApiDataPerm");
                return Convert.ToBoolean(value);
            }
            catch { return false; }
        }
        /// <summary>
        /// 获取接口传入辅助资料的值，是否进行内容校验
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool IsWebAPIVerifyFlexValue(Context ctx)
        {
            try
            {
                // The stored key records the opposite setting (no verification), so the result is
                // inverted. A stored true returns false and a stored false returns true.
                var value = GetParamter(ctx, 0, 0, DefaultPlatformFormName, "FIsWebAPINoVerifyFlex");
                // An empty value means verify. The explicit check is needed because
                // Convert.ToBoolean(null) would give false, which the negation below would turn
                // into true anyway, but an empty string would throw.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(value)) return true;
                return !Convert.ToBoolean(value);
            }
            catch { return true; }
        }
        #endregion

        #region 列表参数
        /// <summary>
        /// 启用空格分词查询
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool IsEnableBlankSplitQuery(Context ctx)
        {
            try
            {
                // Off unless stored as true. An empty string throws in Convert.ToBoolean and is
                // caught as false.
                var value = GetParamter(ctx, 0, 0, DefaultPlatformFormName, "FBlankSplitQueryEnabled");
                return Convert.ToBoolean(value);
            }
            catch { return false; }
        }

        /// <summary>
        /// 启用列表查询控制设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool IsEnableListQueryControl(Context ctx)
        {
            try
            {
                var value = GetParamter(ctx, 0, 0, DefaultPlatformFormName, "FEnableListQueryControl");
                // The empty check keeps Convert.ToBoolean away from "" and whitespace, which would
                // throw. Both paths give false anyway.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
                    return Convert.ToBoolean(value);
                return false;
            }
            catch { return false; }
        }

        /// <summary>
        /// 获取限制查询天数
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static int GetQueryDays(Context ctx)
        {
            try
            {
                // Default is 365 days when the value is empty or cannot be read. "30" gives 30,
                // and "abc" throws FormatException and gives 365. A stored 0 or negative number is
                // returned as-is.
                var value = GetParamter(ctx, 0, 0, DefaultPlatformFormName, "FQueryDays");
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
                    return Convert.ToInt32(value);
                return 365;
            }
            catch { return 365; }
        }

        /// <summary>
        /// 获取限制类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static BOSEnums.Enu_LimitType GetLimitType(Context ctx)
        {
            try
            {
                var value = GetParamter(ctx, 0, 0, DefaultPlatformFormName, "FLimitType");
                BOSEnums.Enu_LimitType limitType;
                // Enum.TryParse accepts member names and numeric strings. A numeric string outside
                // the defined members still parses and is returned as that number cast to the
                // enum. Only an empty or unparsable value falls back to BillDate.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(value) && Enum.TryParse(value.ToString(), out limitType))
                    return limitType;
                return BOSEnums.Enu_LimitType.BillDate;
            }
            catch { return BOSEnums.Enu_LimitType.BillDate; }
        }
        /// <summary>
        /// 获取是否列表界面启用“查询时过滤条件为空时不允许”
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool IsEmptyQueryFilterNotAllowed(Context ctx)
        {
            try
            {
                // The empty check runs before conversion. Unset, empty and unreadable values all
                // give false.
                var value = GetParamter(ctx, 0, 0, DefaultPlatformFormName, "FIsEmptyQueryFilterNotAllowed");
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
                    return Convert.ToBoolean(value);
                return false;
            }
            catch { return false; }
        }

        /// <summary>
        /// 获取验证用于有分享权限人员查询的方案是否允许分享
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool IsValidateShareFilterScheme(Context ctx)
        {
            try
            {
                // No empty check here, so an empty string throws in Convert.ToBoolean and the
                // catch returns false.
                var value = GetParamter(ctx, 0, 0, DefaultPlatformFormName, "ISVALIDATESHAREFILTERSCHEME");
                return Convert.ToBoolean(value);
            }
            catch { return false; }
        }

        #endregion

        #region 报表参数

        /// <summary>
        /// 获取允许系统报表分享查询方案
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool AllowSysRptShareFilterScheme(Context ctx)
        {
            try
            {
                // Off unless stored as true. Both failure paths give false.
                var value = GetParamter(ctx, 0, 0, DefaultPlatformFormName, "SysRptShareFilterScheme");
                return Convert.ToBoolean(value);
            }
            catch { return false; }
        }

        /// <summary>
        /// 获取取消报表查询方案查询范围
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool HideShareFsToAllUser(Context ctx)
        {
            try
            {
                // Off unless stored as true. Both failure paths give false.
                var value = GetParamter(ctx, 0, 0, DefaultPlatformFormName, "HideShareFsToAllUser");
                return Convert.ToBoolean(value);
            }
            catch { return false; }
        }
        #endregion

        #region 质量管理系统参数
        /// <summary>
        /// 启用质检权限
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool IsEnableBFPermission(Context ctx)
        {
            try
            {
                // Reads BF_SystemParameter rather than the platform form, still with organization
                // and account book 0.
                var value = GetParamter(ctx, 0, 0, "BF_SystemParameter", "FBFPermission");
                return Convert.ToBoolean(value);
            }
            catch { return false; }
        }
        #endregion

        #region 客户端表单参数
        /// <summary>
        /// 设置客户端界面背景色
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool IsSettingColorDiff(Context ctx)
        {
            try
            {
                // Off unless stored as true. Both failure paths give false.
                var value = GetParamter(ctx, 0, 0, DefaultPlatformFormName, "FIsSettingColorDiff");
                return Convert.ToBoolean(value);
            }
            catch { return false; }
        }
        /// <summary>
        /// 获取客户端界面背景色，未设置时返回null
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static string GetSettingColorDiff(Context ctx)
        {
            try
            {
                var value = GetParamter(ctx, 0, 0, DefaultPlatformFormName, "FColorDiff");
                // The value is converted to a string before testing, so a non-string stored value
                // is tested through its string form.
                var colorString = ObjectUtils.Object2String(value);
                // "#00000000" is treated the same as unset and returns null. Callers therefore
                // never receive that particular value as a color.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(colorString) || colorString == "#00000000")
                    return null;
                return colorString;
            }
            catch { return null; }
        }

        #endregion

        #region 文件服务客户端参数

        /// <summary>
        /// 获取是否文件内容与文件扩展名相同时执行相应的打开操作
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool GetIsSameFileContentAndExtName(Context ctx)
        {
            try
            {
                var value = GetParamter(ctx, 0, 0, DefaultPlatformFormName, "IsSameFileContentAndExtName");
                bool result = false;
                // bool.TryParse accepts only True or False, case-insensitive and ignoring
                // surrounding whitespace. It sets result to false on any other input, such as "1"
                // or "yes", so the initializer and the catch give the same answer.
                bool.TryParse(ObjectUtils.GetString(value), out result);
                return result;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 获取是否启用WPS兼容
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool GetIsEnableWps(Context ctx)
        {
            try
            {
                var value = GetParamter(ctx, 0, 0, DefaultPlatformFormName, "ExcelPrintCompatible");
                bool result = false;
                // Same TryParse rule: only a True string enables WPS compatibility, and everything
                // else reads as false.
                bool.TryParse(ObjectUtils.GetString(value), out result);
                return result;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 获取是否启用单据整单排序
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool GetIsWholeBillSort(Context ctx)
        {
            try
            {
                var value = GetParamter(ctx, 0, 0, DefaultPlatformFormName, "WholeBillSort");
                bool isWholeBillSort;
                // The out variable needs no initializer because TryParse always assigns it, false
                // when parsing fails.
                bool.TryParse(ObjectUtils.GetString(value), out isWholeBillSort);
                return isWholeBillSort;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 获取是否启用关闭是弹窗提示用户保存自定义模板
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool GetIsSaveCustScheme(Context ctx)
        {
            try
            {
                var value = GetParamter(ctx, 0, 0, DefaultPlatformFormName, "IsSaveCustScheme");
                bool isSaveCustScheme;
                // Same TryParse rule. A non-boolean value silently reads as false without reaching
                // the catch.
                bool.TryParse(ObjectUtils.GetString(value), out isSaveCustScheme);
                return isSaveCustScheme;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 获取是否启用方案记忆功能
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool NoSaveScheme(Context ctx)
        {
            try
            {
                var value = GetParamter(ctx, 0, 0, DefaultPlatformFormName, "NoSaveScheme");
                bool nosavescheme;
                // Returns the parsed NoSaveScheme value as stored, without inverting it, unlike
                // IsWebAPIVerifyFlexValue.
                bool.TryParse(ObjectUtils.GetString(value), out nosavescheme);
                return nosavescheme;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 获取是否启用隐藏F8选单列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool IsHideF8SelList(Context ctx)
        {
            try
            {
                var value = GetParamter(ctx, 0, 0, DefaultPlatformFormName, "HideF8SelList");
                bool isHidef8selList;
                // Same TryParse rule. Unset or non-boolean values hide nothing.
                bool.TryParse(ObjectUtils.GetString(value), out isHidef8selList);
                return isHidef8selList;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 输出批次条数
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static int GetOutputBatchCount(Context ctx)
        {
            // The configured export page size is the fallback. The initial value is overwritten by
            // TryParse, which sets 0 on failure, and the check below then restores the fallback.
            int outputBatckCount = KDConfiguration.Current.ExportPageSize;
            try
            {
                var value = GetParamter(ctx, 0, 0, DefaultPlatformFormName, "OutputBatchCount");
                int.TryParse(ObjectUtils.GetString(value), out outputBatckCount);
                // Covers both non-numeric input and explicit non-positive settings. For example,
                // "abc" parses to 0 and "-5" parses to -5, and both return ExportPageSize, while
                // "500" returns 500.
                if (outputBatckCount <= 0)
                {
                    return KDConfiguration.Current.ExportPageSize;
                }
                else
                {
                    return outputBatckCount;
                }
            }
            catch
            {
                return KDConfiguration.Current.ExportPageSize;
            }
        }

        /// <summary>
        /// 是否显示界面左下角数据行统计
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool IsShowRowsCount(Context ctx)
        {
            try
            {
                var value = GetParamter(ctx, 0, 0, DefaultPlatformFormName, "ShowRowsCount");
                bool showRowsCount;
                // Same TryParse rule. Only a True string shows the row count.
                bool.TryParse(ObjectUtils.GetString(value), out showRowsCount);
                return showRowsCount;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 是否启用报表中心全屏模式
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool IsDevReportFullMode(Context ctx)
        {
            try
            {
                var value = GetParamter(ctx, 0, 0, DefaultPlatformFormName, "DevReportFullMode");
                bool reportFullMode;
                // Same TryParse rule for the report full-screen switch.
                bool.TryParse(ObjectUtils.GetString(value), out reportFullMode);
                return reportFullMode;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 启用无过滤行导入
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool IgnoreRowFilterWhenImport(Context ctx)
        {
            try
            {
                var value = GetParamter(ctx, 0, 0, DefaultPlatformFormName, "IgnoreRowFilterWhenImport");
                // When the parameter is unset, the configuration file decides. Once any value is
                // stored, only the codes below apply.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
                    return KDConfiguration.Current.ImportEff_IgnoreRowFilter;
                // The parameter is a coded choice, not a boolean. "1" enables import without row
                // filters, while "2" and any other code, including "true", disable it.
                switch (ObjectUtils.GetString(value))
                {
                    case "1":
                        return true;
                    case "2":
                        return false;
                    default:
                        return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 获取是否列表打开单据时，单据状态并加载
        /// </summary>
        public static bool GetIsListOpenBillStatus(Context ctx)
        {
            try
            {
                var value = GetParamter(ctx, 0, 0, DefaultPlatformFormName, "ListOpenBillStatus");
                bool listOpenBillStatus;
                // Same TryParse rule. Only a True string enables loading the bill status from the
                // list.
                bool.TryParse(ObjectUtils.GetString(value), out listOpenBillStatus);
                return listOpenBillStatus;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 根据单据状态码获取该单据状态对应的操作状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="docStatus">单据状态码</param>
        /// <returns></returns>
        public static OperationStatus GetOperStatusByDocStatus(Context ctx, string docStatus)
        {
            try
            {
                string configItemName;
                // The status map ignores case, so "c" finds the same item as "C". An empty or
                // unknown code returns EDIT without any service call.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(docStatus) ||
                    !DocStatusPropNameDic.TryGetValue(docStatus, out configItemName))
                    return OperationStatus.EDIT;

                // For example, docStatus "C" reads AuditedStatus. A stored "view" or "VIEW"
                // matches the enum name case-insensitively and gives VIEW, and any other value
                // gives EDIT.
                var value = ObjectUtils.GetString(GetParamter(ctx, 0, 0, DefaultPlatformFormName, configItemName));
                return StringUtils.EqualsIgnoreCase(value, OperationStatus.VIEW.ToString()) ? OperationStatus.VIEW : OperationStatus.EDIT;
            }
            catch
            {
                return OperationStatus.EDIT;
            }
        }
        /// <summary>
        /// 获取单据各单据状态的状态映射
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static Dictionary<string, OperationStatus> GetDocStatusOperStatusMappings(Context ctx)
        {
            // Makes five separate parameter reads, one per code. Its keys must match
            // DocStatusPropNameDic, because a code missing from that map would always map to EDIT.
            Dictionary<string, OperationStatus> statusDic = new Dictionary<string, OperationStatus>(StringComparer.OrdinalIgnoreCase)
            {
                { "Z",GetOperStatusByDocStatus(ctx, "Z") },
                { "A",GetOperStatusByDocStatus(ctx, "A") },
                { "B",GetOperStatusByDocStatus(ctx, "B") },
                { "C",GetOperStatusByDocStatus(ctx, "C") },
                { "D",GetOperStatusByDocStatus(ctx, "D") }
            };

            return statusDic;
        }

        /// <summary>
        /// 获取文件服务的预览方式
        /// 定义来源：Kingdee.BOS.Core.Enums.BOSEnums
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static BOSEnums.FilePreviewServiceType GetFilePreviewServiceType(Context ctx)
        {
            // Reads the whole platform parameter object once instead of making four separate
            // calls. If nothing is stored, PDF preview is used.
            var platformConfigData = Load(ctx, 0, 0, DefaultPlatformFormName);
            // Unlike most getters, this method has no try/catch, so a failure in Load or in
            // converting a flag reaches the caller. A flag whose value is null converts to false.
            if (platformConfigData == null)
            {
                return BOSEnums.FilePreviewServiceType.Pdf;
            }
            // The flags are checked in a fixed order and the first true one wins: Flash, then PDF,
            // then local resource, then other viewer. For example, with both IsUseFlashPreview and
            // IsUsePdfPreview set, the result is Flash. Reordering these checks changes the result
            // whenever more than one flag is set.
            if (Convert.ToBoolean(platformConfigData["IsUseFlashPreview"]))
            {
                return BOSEnums.FilePreviewServiceType.Flash;
            }
            if (Convert.ToBoolean(platformConfigData["IsUsePdfPreview"]))
            {
                return BOSEnums.FilePreviewServiceType.Pdf;
            }
            if (Convert.ToBoolean(platformConfigData["IsEnableLocalResOpen"]))
            {
                return BOSEnums.FilePreviewServiceType.LocalFileService;
            }
            if (Convert.ToBoolean(platformConfigData["IsUseOtherViewService"]))
            {
                return BOSEnums.FilePreviewServiceType.OtherViewService;
            }
            // Pdf is both the default when nothing is stored and the result when no flag is set.
            return BOSEnums.FilePreviewServiceType.Pdf;
        }

        /// <summary>
        /// 获取发送邮件附带的Excel文件格式
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static ExportFileType SendEmailExcelFileType(Context ctx)
        {
            try
            {
                var value = GetParamter(ctx, 0, 0, DefaultPlatformFormName, "SendEmailExcelFileType");
                // A converted value of 1 selects XLSX. Any other number, an unset value or a
                // failure selects XLS.
                return ObjectUtils.Object2Int(value) == 1 ? ExportFileType.XLSX : ExportFileType.XLS;
            }
            catch
            {
                return ExportFileType.XLS;
            }
        }
        #endregion

        #region 系统管理-基础设置：获取已经设置过参数的组织拥有者ID

        /// <summary>
        /// 获取已经设置过参数的组织拥有者ID
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="parameterObjId">系统参数表单Id</param>
        /// <returns></returns>
        public static List<string> GetExistOrgIds(Context ctx, string parameterObjId)
        {
            var oService = ServiceFactory.GetService<ISystemParameterService>(ctx);
            try
            {
                // Pass-through. The service returns the organization owner ids as strings.
                return oService.GetExistOrgIds(ctx, parameterObjId);
            }
            finally
            {
                ServiceFactory.CloseService(oService);
            }
        }

        #endregion

        #region WPF客户端参数

        /// <summary>
        /// 查看文件时，是否使用浏览器进行下载，默认使用保存另存为下载
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        public static bool IsWpfDownloadByBrowser(Context ctx)
        {
            bool wpfDownByBrowser = false;//默认是另存为下载
            try
            {
                // A failure leaves the flag false. The empty check keeps Convert.ToBoolean from
                // throwing on "".
                var oValue = GetParamter(ctx, 0, 0, DefaultPlatformFormName, "IsWpfDownloadByBrowser");
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(oValue))
                {
                    wpfDownByBrowser = Convert.ToBoolean(oValue);
                }
            }
            catch
            {
            }
            // A stored true always wins. When the parameter is false or unset, the configuration
            // file decides. For example, with IsWpfDownloadFileUseSaveAs false, the result is true
            // even though the parameter is false.
            if (!wpfDownByBrowser)
            {
                //与配置文件的保持一致，参数是true，不使用浏览器下载
                wpfDownByBrowser = !KDConfiguration.Current.IsWpfDownloadFileUseSaveAs;
            }

            return wpfDownByBrowser;
        }

        /// <summary>
        /// 下载文件是否需要加水印: the platform parameter DownloadFileNeedWatermark; false when unset or unreadable.
        /// </summary>
        public static bool GetDownloadFileNeedWatermark(Context ctx)
        {
            bool needWatermark = false;
            try
            {
                var oValue = GetParamter(ctx, 0, 0, DefaultPlatformFormName, "DownloadFileNeedWatermark");
                // The empty check avoids a FormatException on "". Any other conversion failure is
                // swallowed by the empty catch.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(oValue))
                {
                    needWatermark = Convert.ToBoolean(oValue);
                }
            }
            catch
            {
            }
            return needWatermark;
        }

        #endregion

        #region 导入参数
        public static bool IsEnableImportFieldPermission(Context ctx)
        {
            try
            {
                // Off unless stored as true. Null converts to false, and a failure is caught as
                // false.
                var value = GetParamter(ctx, 0, 0, DefaultPlatformFormName, "FEnableImportFieldPerm");
                return Convert.ToBoolean(value);
            }
            catch { return false; }
        }

        public static bool IsClearImportFlexNullValue(Context ctx)
        {
            try
            {
                // Off unless stored as true. Null converts to false, and a failure is caught as
                // false.
                var value = GetParamter(ctx, 0, 0, DefaultPlatformFormName, "FIsClearImportFlexNullValue");
                return Convert.ToBoolean(value);
            }
            catch { return false; }
        }

        #endregion
    }
}
