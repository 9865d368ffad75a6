/*
 * Starts and stops the system administrator permission interception through static methods. Each
 * method resolves an ISystemAdminPermissionService from ServiceFactory, forwards the context, and
 * closes the service in finally.
 */
namespace Kingdee.BOS.ServiceHelper.Permission
{
    /// <summary>
    /// <para>功能描述: 系统管理员权限处理服务ServiceHelper</para>
    /// </summary>
    public class SystemAdminPermissionServiceHelper
    {
        /// <summary>
        /// 启用系统管理权限拦截控制
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static Kingdee.BOS.BusinessEntity.ResultInfo StartService(Kingdee.BOS.Context ctx) {
            Kingdee.BOS.Contracts.Permission.ISystemAdminPermissionService service = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.Permission.ISystemAdminPermissionService>(ctx);
            try {
                // The ResultInfo is returned without inspection, and no started or stopped flag is
                // kept here, so calling StartService or StopService twice is left to the service
                // to handle.
                return service.StartService(ctx);
            }
            finally {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 停用系统管理员权理服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static Kingdee.BOS.BusinessEntity.ResultInfo StopService(Kingdee.BOS.Context ctx) {
            Kingdee.BOS.Contracts.Permission.ISystemAdminPermissionService service = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.Permission.ISystemAdminPermissionService>(ctx);
            try {
                return service.StopService(ctx);
            }
            finally {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
        }
    }
}
