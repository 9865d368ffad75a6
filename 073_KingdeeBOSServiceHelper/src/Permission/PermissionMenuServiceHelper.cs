/*
 * Provides two static lookups of a user's console detail function permissions, one for the user
 * alone and one narrowed to a given organization. Each lookup resolves an IPermissionMenuService
 * from ServiceFactory, forwards the ids, and closes the service in finally.
 */
namespace Kingdee.BOS.ServiceHelper.Permission
{
    /// <summary>
    /// <para>功能描述: 菜单权限ServiceHelper</para>
    /// </summary>
    public class PermissionMenuServiceHelper
    {
        /// <summary>
        /// 获取控制台所有明细功能的权限字典
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static Kingdee.BOS.Core.Permission.ConsoleDetailPermissionDict GetUserConsoleDetailPermissionDict(Kingdee.BOS.Context ctx, long userId) {
            Kingdee.BOS.Contracts.Permission.IPermissionMenuService service = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.Permission.IPermissionMenuService>(ctx);
            try {
                // The dictionary comes from the service as is; userId is forwarded without
                // validation, so zero or unknown ids are left to the service.
                return service.GetUserConsoleDetailPermissionDict(ctx, userId);
            }
            finally {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取某指定用户、组织上下文下，所有明细功能权限
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="orgId"></param>
        /// <returns></returns>
        public static Kingdee.BOS.Core.Permission.ConsoleDetailPermissionDict GetUserOrgConsoleDetailPermissionDict(Kingdee.BOS.Context ctx, long userId, long orgId) {
            Kingdee.BOS.Contracts.Permission.IPermissionMenuService service = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.Permission.IPermissionMenuService>(ctx);
            try {
                // orgId is the only difference from the method above and is passed straight
                // through together with userId.
                return service.GetUserOrgConsoleDetailPermissionDict(ctx, userId, orgId);
            }
            finally {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
        }
    }
}
