/*
 * Static helpers for a user's custom menu settings: each method obtains an
 * IUserSystemMenuSettingService from ServiceFactory with the caller's Context, forwards its
 * arguments together with that Context, and closes the service in finally whether the call returns
 * or throws. Reads return lists of MenuSettingStatusInfo for one user, optionally narrowed by menu
 * level, while writes clear or save that user's statuses and report through ResultInfo.
 * IsEnabledUserMenuSetting is the only call that needs no user id; callers can consult it before
 * the per-user methods, though nothing here enforces that order.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.MainConsole;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.MainConsole;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper.MainConsole
{
    /// <summary>
	/// 用户自定义菜单设置服务帮助类
	/// </summary>
    public class UserSystemMenuSettingServiceHelper
    {
        /// <summary>
        /// 根据类型获取用户菜单状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="menuLevelType">菜单级别类型</param>
        /// <returns></returns>
        public static List<MenuSettingStatusInfo> GetUserSettingMenuStatusByType(Context ctx, long userId, MenuLevelType menuLevelType)
        {
            IUserSystemMenuSettingService service = ServiceFactory.GetService<IUserSystemMenuSettingService>(ctx);
            try
            {
                // Single-level lookup; GetUserSettingMenuStatusByTypes below takes an array so
                // several levels can be requested in one service call.
                return service.GetUserSettingMenuStatusByType(ctx, userId, menuLevelType);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据菜单类型，获取用户菜单状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="menuLevelTypes"></param>
        /// <returns></returns>
        public static List<MenuSettingStatusInfo> GetUserSettingMenuStatusByTypes(Context ctx, long userId, MenuLevelType[] menuLevelTypes)
        {
            IUserSystemMenuSettingService service = ServiceFactory.GetService<IUserSystemMenuSettingService>(ctx);
            try
            {
                // The array is forwarded unchanged; no null or empty check happens here.
                return service.GetUserSettingMenuStatusByTypes(ctx, userId, menuLevelTypes);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取用户菜单状态
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static List<MenuSettingStatusInfo> GetUserSettingMenuStatus(Context ctx, long userId)
        {
            IUserSystemMenuSettingService service = ServiceFactory.GetService<IUserSystemMenuSettingService>(ctx);
            try
            {
                // No level filter is passed, unlike the two ByType variants above.
                return service.GetUserSettingMenuStatus(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 恢复初始状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static ResultInfo DeleteUserSettingMenuStatus(Context ctx, long userId)
        {
            IUserSystemMenuSettingService service = ServiceFactory.GetService<IUserSystemMenuSettingService>(ctx);
            try
            {
                // Removes the user's saved statuses, which per the summary restores the initial
                // state; the outcome comes back in the ResultInfo.
                return service.DeleteUserSettingMenuStatus(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 保存用户菜单设置状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="menuSettingStatus"></param>
        /// <returns></returns>
        public static ResultInfo SaveUserMenuSettingStatus(Context ctx, long userId, List<MenuSettingStatusInfo> menuSettingStatus)
        {
            IUserSystemMenuSettingService service = ServiceFactory.GetService<IUserSystemMenuSettingService>(ctx);
            try
            {
                // The whole list for this user goes to the service in one call, and one ResultInfo
                // comes back for it.
                return service.SaveUserMenuSettingStatus(ctx, userId, menuSettingStatus);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取用户失效菜单状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static List<MenuSettingStatusInfo> GetUserInvalidMenuStatus(Context ctx, long userId)
        {
            IUserSystemMenuSettingService service = ServiceFactory.GetService<IUserSystemMenuSettingService>(ctx);
            try
            {
                // Returns the user's invalid menu statuses as the same MenuSettingStatusInfo type
                // the other reads use.
                return service.GetUserInvalidMenuStatus(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 查询参数配置-运行参数下用户菜单设置是否启用
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool IsEnabledUserMenuSetting(Context ctx)
        {
            IUserSystemMenuSettingService service = ServiceFactory.GetService<IUserSystemMenuSettingService>(ctx);
            try
            {
                // Takes only the Context, so the answer applies to that context as a whole rather
                // than to one user.
                return service.IsEnabledUserMenuSetting(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
