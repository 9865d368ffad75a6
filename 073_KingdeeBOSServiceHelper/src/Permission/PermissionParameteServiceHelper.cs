/*
 * Reads three permission parameter settings (system administrator, base data apply list filtering,
 * and data rule) and clears the data rule setting cache. Each of these goes through an
 * IPermissionParameteService resolved per call from ServiceFactory and closed in finally.
 * ClearPermissionDataRuleSettingCache pairs by name with GetPermissionDataRuleSetting; no method
 * in this class clears the other two settings.
 */
namespace Kingdee.BOS.ServiceHelper.Permission
{
    /// <summary>
    /// <para>功能描述: 权限参数设置ServiceHelper</para>
    /// </summary>
    public class PermissionParameteServiceHelper
    {
        /// <summary>
        /// 获取系统管理员权限设置 - 带缓存
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static Kingdee.BOS.Core.Objects.Permission.Objects.SysAdminPermissionParameterSetting GetSysAdminParameterSetting(Kingdee.BOS.Context ctx) {
            Kingdee.BOS.Contracts.Permission.IPermissionParameteService service = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.Permission.IPermissionParameteService>(ctx);
            try {
                // The setting object is returned directly, so the caller receives whatever
                // instance the service hands back, with no copy made here.
                return service.GetSysAdminParameterSetting(ctx);
            }
            finally {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取权限控制按表类型过滤设置 - 带缓存
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static Kingdee.BOS.Core.Objects.Permission.Objects.BaseDataApplyListSetting GetBaseDataApplyListSetting(Kingdee.BOS.Context ctx) {
            Kingdee.BOS.Contracts.Permission.IPermissionParameteService service = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.Permission.IPermissionParameteService>(ctx);
            try {
                // Only the context is forwarded; no object type id is taken, so the list setting
                // returned covers whatever the service resolves for that context.
                return service.GetBaseDataApplyListSetting(ctx);
            }
            finally {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取权限控制数据规则设置 - 带缓存
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static Kingdee.BOS.Core.Objects.Permission.Objects.PermissionDataRuleSetting GetPermissionDataRuleSetting(Kingdee.BOS.Context ctx) {
            Kingdee.BOS.Contracts.Permission.IPermissionParameteService service = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.Permission.IPermissionParameteService>(ctx);
            try {
                // Same pattern as the two reads above: the context alone determines the result,
                // and the service is closed before the setting is returned.
                return service.GetPermissionDataRuleSetting(ctx);
            }
            finally {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 清理数据规则缓存
        /// </summary>
        /// <param name="ctx"></param>
        public static void ClearPermissionDataRuleSettingCache(Kingdee.BOS.Context ctx) {
            Kingdee.BOS.Contracts.Permission.IPermissionParameteService service = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.Permission.IPermissionParameteService>(ctx);
            try {
                // The context is the only argument, so this call cannot target a single rule's
                // setting; it is the only cache clear offered by this class.
                service.ClearPermissionDataRuleSettingCache(ctx);
            }
            finally {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
        }
    }
}
