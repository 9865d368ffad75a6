// IxbeNo.MFG.ServiceHelper: client-side helpers of the MFG plug-ins. Each call gets the contract from
// MFGServiceFactory (the application server named by the session context) and closes it afterwards.
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.Common;
using IxbeNo.MFG.Contracts;

namespace IxbeNo.MFG.ServiceHelper
{
    /// <summary>制造通用服务</summary>
    public static partial class MFGServiceHelper
    {
        /// <summary>
        /// Reads a value of type T for orgId, category and key. defValue, which is default(T) when
        /// omitted, is forwarded with the other arguments, and the service decides which value
        /// comes back.
        /// </summary>
        public static T GetSystemProfile<T>(Context ctx, long orgId, string category, string key, T defValue = default(T))
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                return service.GetSystemProfile<T>(ctx, orgId, category, key, defValue);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The date is whatever the service returns; this process's local clock is not consulted
        /// here.
        /// </summary>
        public static DateTime GetSysDate(Context ctx)
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                return service.GetSysDate(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// paramList defaults to null and is forwarded as null when omitted.
        /// </summary>
        public static DynamicObjectCollection GetDynamicObjectCollection(Context ctx, QueryBuilderParemeter para, List<SqlParam> paramList = null)
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                return service.GetDynamicObjectCollection(ctx, para, paramList);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>有该权限项的组织（平台的权限服务）</summary>
        public static List<long> GetPermissionOrg(Context ctx, BusinessObject bizObject, string permissionItemId)
        {
            // Unlike its neighbours, this calls the platform's PermissionServiceHelper directly,
            // so no MFGServiceFactory instance is opened or closed.
            return PermissionServiceHelper.GetPermissionOrg(ctx, bizObject, permissionItemId);
        }

        /// <summary>
        /// entityKey defaults to an empty string and is forwarded, together with the selected
        /// fields and the filter text, unchanged.
        /// </summary>
        public static List<DynamicObject> GetBaseBillInfo(Context ctx, string formId, List<SelectorItemInfo> selFields, string strFilter, string entityKey = "")
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                return service.GetBaseBillInfo(ctx, formId, selFields, strFilter, entityKey);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Returns a single long for bizOrgId, exactly as the service returns it.
        /// </summary>
        public static long GetDefCurrencyAndExchangeTypeByBizOrgID(Context ctx, long bizOrgId)
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                return service.GetDefCurrencyAndExchangeTypeByBizOrgID(ctx, bizOrgId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Same generic pattern as GetSystemProfile: T and defValue pass straight through to the
        /// service.
        /// </summary>
        public static T GetMfgCommonParamByMeta<T>(Context ctx, string formId, string paramSetKey, string paramName, T defValue = default(T))
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                return service.GetMfgCommonParamByMeta<T>(ctx, formId, paramSetKey, paramName, defValue);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// lstLockFieldMaps is ref here but forwarded as out, so the list the caller passes in is
        /// never read and is replaced by the one the service assigns. lockLotField defaults to
        /// null.
        /// </summary>
        public static DynamicObjectCollection GetSourceDataByPolicy(Context ctx, string srcFormId, string curFormId, List<long> lstSrcEntityRowId, List<string> lstlockFieldKey, ref List<FieldMapElement> lstLockFieldMaps, LotField lockLotField = null)
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                return service.GetSourceDataByPolicy(ctx, srcFormId, curFormId, lstSrcEntityRowId, lstlockFieldKey, out lstLockFieldMaps, lockLotField);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Same ref-to-out handling of lstLockFieldMaps as GetSourceDataByPolicy, with flexField
        /// taking the place of the lock field keys and the lot field.
        /// </summary>
        public static DynamicObjectCollection GetSourceAuxDataByPolicy(Context ctx, string srcFormId, string curFormId, List<long> lstSrcEntityRowId, RelatedFlexGroupField flexField, ref List<FieldMapElement> lstLockFieldMaps)
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                return service.GetSourceAuxDataByPolicy(ctx, srcFormId, curFormId, lstSrcEntityRowId, flexField, out lstLockFieldMaps);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Only the context is sent; like the other helpers it opens a fresh service instance and
        /// closes it when the call ends.
        /// </summary>
        public static void ClearSystemProfileCacheData(Context ctx)
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                service.ClearSystemProfileCacheData(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    /// <summary>制造工具：本客户端进程已发起过一次 MRP 数据加速（打开制造单据时只发起一次）</summary>
    public static class MFGToolsUtil
    {
        /// <summary>
        /// A static auto-property shared by every caller in this process. It starts false, and
        /// nothing in this class sets or resets it.
        /// </summary>
        public static bool IsAcceleratedMfgData { get; set; }
    }

    /// <summary>任务代理：后台任务的启动与进度</summary>
    public static partial class TaskProxyServiceHelper
    {
        /// <summary>
        /// The three progress helpers share the taskId string as their only key. Each opens and
        /// closes its own ITaskProgressService instance, so no connection is kept between
        /// registering, polling and deregistering.
        /// </summary>
        public static TaskProgressItem RegisterTaskProgress(Context ctx, string taskId)
        {
            ITaskProgressService service = MFGServiceFactory.GetService<ITaskProgressService>(ctx);
            try
            {
                return service.RegisterTaskProgress(ctx, taskId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Returns the TaskProgressItem the service holds for taskId at the moment of the call.
        /// </summary>
        public static TaskProgressItem GetTaskProgress(Context ctx, string taskId)
        {
            ITaskProgressService service = MFGServiceFactory.GetService<ITaskProgressService>(ctx);
            try
            {
                return service.GetTaskProgress(ctx, taskId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Returns nothing, so whether taskId was known to the service is not reported back here.
        /// </summary>
        public static void DeregisterTaskProgress(Context ctx, string taskId)
        {
            ITaskProgressService service = MFGServiceFactory.GetService<ITaskProgressService>(ctx);
            try
            {
                service.DeregisterTaskProgress(ctx, taskId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Uses ITaskProxyService, a different contract from the three progress calls. taskItem is
        /// passed as is, and the method returns no result.
        /// </summary>
        public static void StartTask(Context ctx, TaskProxyItem taskItem)
        {
            ITaskProxyService service = MFGServiceFactory.GetService<ITaskProxyService>(ctx);
            try
            {
                service.StartTask(ctx, taskItem);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }
}
