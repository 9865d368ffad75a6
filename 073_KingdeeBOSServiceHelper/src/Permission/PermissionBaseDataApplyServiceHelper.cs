/*
 * Exposes the base data permission apply operations as static calls. Each call resolves an
 * IPermissionBaseDataApplyService from ServiceFactory for the given context, forwards its
 * arguments unchanged, and closes the service in a finally block. No state is kept between calls:
 * every method obtains and releases its own service instance, so callers need no setup or teardown
 * order. The methods read the apply settings and candidate dimension fields, switch a base data
 * type's apply setting on or off, and clear the several caches the service keeps. Exceptions from
 * the service reach the caller only after the service has been closed.
 */
namespace Kingdee.BOS.ServiceHelper.Permission
{
    /// <summary>
    /// <para>功能描述: 基础资料权限申请ServiceHelper</para>
    /// </summary>
    public class PermissionBaseDataApplyServiceHelper
    {
        /// <summary>
        /// 分页获取基础资料权限申请配置数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strObjectTypeId">按表类型过滤</param>
        /// <returns></returns>
        public static Kingdee.BOS.Orm.DataEntity.DynamicObject GetApplySettingData(Kingdee.BOS.Context ctx, string strObjectTypeId) {
            // The service is acquired before the try, so if GetService itself throws, the finally
            // block never tries to close an instance that was never obtained.
            Kingdee.BOS.Contracts.Permission.IPermissionBaseDataApplyService service = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.Permission.IPermissionBaseDataApplyService>(ctx);
            try {
                // The result is evaluated here, then the finally block closes the service, and
                // only then does the value reach the caller; the returned object is handed back as
                // is, with no null check.
                return service.GetApplySettingData(ctx, strObjectTypeId);
            }
            finally {
                // Closing runs on both the normal and the exceptional path, so a failing
                // GetApplySettingData call still releases the service before its exception
                // propagates.
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取用于界面操作维度配置的维度字段（包含所有字段基础资料+辅助资料（包含它的分录下所有字段））
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strObjectTypeId"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<Kingdee.BOS.BusinessEntity.Permission.BaseDataApplySettingFieldInfo> GetBaseDataFieldList(Kingdee.BOS.Context ctx, string strObjectTypeId) {
            Kingdee.BOS.Contracts.Permission.IPermissionBaseDataApplyService service = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.Permission.IPermissionBaseDataApplyService>(ctx);
            try {
                // The field list comes straight from the service; an empty or null list is passed
                // on unchanged, since this wrapper does no filtering of its own.
                return service.GetBaseDataFieldList(ctx, strObjectTypeId);
            }
            finally {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 设置基础资料权限申请配置 停用/启用
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strBaseDataObjectTypeId">基础资料标识</param>
        /// <param name="isEnabled">是否启用</param>
        /// <returns></returns>
        public static Kingdee.BOS.BusinessEntity.ResultInfo SetBaseDataApplyEnabledStatus(Kingdee.BOS.Context ctx, string strBaseDataObjectTypeId, bool isEnabled) {
            Kingdee.BOS.Contracts.Permission.IPermissionBaseDataApplyService service = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.Permission.IPermissionBaseDataApplyService>(ctx);
            try {
                // The ResultInfo describing the enable or disable outcome is produced by the
                // service and is not inspected here, so a caller that needs to know whether it
                // worked has to read it.
                return service.SetBaseDataApplyEnabledStatus(ctx, strBaseDataObjectTypeId, isEnabled);
            }
            finally {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 清理指定基础资料类型的申请缓存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessInfo"></param>
        public static void ClearBaseDataCache(Kingdee.BOS.Context ctx, Kingdee.BOS.Core.Metadata.BusinessInfo businessInfo, bool isNow = false) {
            Kingdee.BOS.Contracts.Permission.IPermissionBaseDataApplyService service = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.Permission.IPermissionBaseDataApplyService>(ctx);
            try {
                // This is one of four ClearBaseDataCache overloads, chosen by argument types; a
                // bare null as the second argument matches both this BusinessInfo overload and the
                // string overload, so such a call needs a cast to compile.
                service.ClearBaseDataCache(ctx, businessInfo, isNow);
            }
            finally {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 清除基础资料缓存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userIds"></param>
        /// <param name="businessInfo"></param>
        public static void ClearBaseDataCache(Kingdee.BOS.Context ctx, long[] userIds, Kingdee.BOS.Core.Metadata.BusinessInfo businessInfo, bool isNow = false) {
            Kingdee.BOS.Contracts.Permission.IPermissionBaseDataApplyService service = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.Permission.IPermissionBaseDataApplyService>(ctx);
            try {
                // A long[] plus a BusinessInfo selects this overload, while a single long selects
                // the per-user one below; isNow defaults to false in every overload and is
                // forwarded unchanged.
                service.ClearBaseDataCache(ctx, userIds, businessInfo, isNow);
            }
            finally {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 刷新单个用户缓存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="isNow"></param>
        public static void ClearBaseDataCache(Kingdee.BOS.Context ctx, long userId, bool isNow = false) {
            Kingdee.BOS.Contracts.Permission.IPermissionBaseDataApplyService service = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.Permission.IPermissionBaseDataApplyService>(ctx);
            try {
                service.ClearBaseDataCache(ctx, userId, isNow);
            }
            finally {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 清除基础资料缓存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="objectRootTableName"></param>
        public static void ClearBaseDataCache(Kingdee.BOS.Context ctx, string objectRootTableName, bool isNow = false) {
            Kingdee.BOS.Contracts.Permission.IPermissionBaseDataApplyService service = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.Permission.IPermissionBaseDataApplyService>(ctx);
            try {
                // Here the cache is named by a root table name string rather than by metadata, so
                // the caller needs only the table name, not a BusinessInfo.
                service.ClearBaseDataCache(ctx, objectRootTableName, isNow);
            }
            finally {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 清理参数设置权限缓存
        /// </summary>
        public static void ClearParameterSettingCache(Kingdee.BOS.Context ctx) {
            Kingdee.BOS.Contracts.Permission.IPermissionBaseDataApplyService service = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.Permission.IPermissionBaseDataApplyService>(ctx);
            try {
                service.ClearParameterSettingCache(ctx);
            }
            finally {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 清除多个基础资料设置的缓存
        /// </summary>
        public static void ClearBaseDataSettingCache(Kingdee.BOS.Context ctx, string[] strObjectTypeids) {
            Kingdee.BOS.Contracts.Permission.IPermissionBaseDataApplyService service = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.Permission.IPermissionBaseDataApplyService>(ctx);
            try {
                // The whole array of object type ids goes to the service in one call, so clearing
                // several settings costs one service acquisition rather than one per id; a null or
                // empty array is forwarded as given.
                service.ClearBaseDataSettingCache(ctx, strObjectTypeids);
            }
            finally {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 判断是否有维度设置
        /// </summary>
        public static bool IsExistsApplySettingData(Kingdee.BOS.Context ctx) {
            Kingdee.BOS.Contracts.Permission.IPermissionBaseDataApplyService service = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.Permission.IPermissionBaseDataApplyService>(ctx);
            try {
                // A fresh service is obtained for each check, so calling this repeatedly in a loop
                // pays the acquire and close cost every time.
                return service.IsExistsApplySettingData(ctx);
            }
            finally {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
        }
    }
}
