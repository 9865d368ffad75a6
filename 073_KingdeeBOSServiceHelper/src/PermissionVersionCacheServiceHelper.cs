/*
 * Reads and updates a permission version number kept per key, through the service from
 * ServiceFactory.GetPermissionVersionCacheService; each call opens the service and closes it in
 * finally.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS;

namespace Kingdee.BOS.ServiceHelper
{
    public class PermissionVersionCacheServiceHelper
    {
        /// <summary>
        /// 获取主体对象的某一权限版本号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static int GetPermissionVersion(Context ctx, string key)
        {
            var service = ServiceFactory.GetPermissionVersionCacheService(ctx);
            try
            {
                // Returns the service's int for this key; pair it with UpdatePermissionVersion
                // using the same key string.
                return service.GetPermissionVersion(ctx, key);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 更新主体对象的某一权限版本号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="key"></param>
        public static void UpdatePermissionVersion(Context ctx, string key)
        {
            var service = ServiceFactory.GetPermissionVersionCacheService(ctx);
            try
            {
                // Returns nothing, so callers that want the new value must call
                // GetPermissionVersion afterwards.
                service.UpdatePermissionVersion(ctx, key);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
