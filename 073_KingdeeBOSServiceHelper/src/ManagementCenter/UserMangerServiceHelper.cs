/*
 * Forwards online-user lookups to the user management service, which is resolved from the service
 * factory. Each public static method follows the same sequence. It obtains a service instance for
 * the given context, calls the service method of the same name with that context and the caller's
 * arguments unchanged, releases the instance in a finally block, and returns whatever the service
 * gave back. No state is kept between calls, so every call pays for its own acquisition and
 * release of the service.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.ManagementCenter;
using Kingdee.BOS.JSON;
using Kingdee.BOS.ProductModel;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper.ManagementCenter
{
    public class UserMangerServiceHelper
    {
        #region GetOnlineUsers 根据树形ID标识返回该树下面的在线用户列表
        /// <summary>
        /// 根据树形ID标识返回该树下面的在线用户列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="treaneId">在线用户树形ID</param>
        /// <returns></returns>
        public static List<LoggedOnUserInfo> GetOnlineUsers(Context ctx, string treaneId = null)
        {
            // This stays null only if the service itself returns null. When the call throws, the
            // exception leaves the method after the finally block, and this value is never
            // returned.
            List<LoggedOnUserInfo> results = null;
            // The service is resolved before the try block. If resolution throws, there is no
            // instance yet, so CloseService is not reached.
            IUserMangerService service = ServiceFactory.GetService<IUserMangerService>(ctx);
            try
            {
                // The default treaneId of null is passed through as null. What a null id selects
                // is up to the service.
                results = service.GetOnlineUsers(ctx, treaneId);
            }
            finally
            {
                // This runs on success and on exception, so the instance is released even when the
                // lookup fails.
                ServiceFactory.CloseService(service);
            }

            return results;
        }
        #endregion

        #region GetAllOnlineUsers 查找所有的在线用户列表
        /// <summary>
        /// 查找所有的在线用户列表
        /// </summary>
        /// <param name="mgtCtx"></param>
        /// <returns></returns>
        public static List<LoggedOnUserInfo> GetAllOnlineUsers(Context mgtCtx)
        {
            List<LoggedOnUserInfo> results = null;
            IUserMangerService service = ServiceFactory.GetService<IUserMangerService>(mgtCtx);
            try
            {
                results = service.GetAllOnlineUsers(mgtCtx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }

            return results;
        }
        #endregion

        #region GetOnlineUsersById 查询用户在线用户
        /// <summary>
        /// 查询用户在线用户
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static List<LoggedOnUserInfo> GetOnlineUsersById(Context ctx, long userId)
        {
            List<LoggedOnUserInfo> results = null;
            IUserMangerService service = ServiceFactory.GetService<IUserMangerService>(ctx);
            try
            {
                results = service.GetOnlineUsersById(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }

            return results;
        }
        #endregion

        #region GetOnlineUsersByIds 批量查询用户对应的在线用户
        /// <summary>
        /// 批量查询用户对应的在线用户
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userIds"></param>
        /// <returns></returns>
        public static Dictionary<long, List<LoggedOnUserInfo>> GetOnlineUsersByIds(Context ctx, List<long> userIds)
        {
            Dictionary<long, List<LoggedOnUserInfo>> results = null;
            IUserMangerService service = ServiceFactory.GetService<IUserMangerService>(ctx);
            try
            {
                // A null or empty userIds list is passed on as given, because this helper adds no
                // checks of its own. The dictionary comes back keyed by long exactly as the
                // service built it.
                results = service.GetOnlineUsersByIds(ctx, userIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }

            return results;
        }
        #endregion
    }
}
