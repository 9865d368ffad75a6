/*
 * Saves and reads a user's consent to the user experience improvement plan, and records, lists and
 * deletes the user's search and click data. Every method gets an IUserBehaviorService for the
 * caller's context, calls the same-named service method, and closes the service in a finally
 * block. There is no catch, so exceptions propagate unchanged. Since no user ID is passed, the
 * context decides whose data the service acts on.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.K3BD;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.ServiceHelper.K3BD
{
    public class UserBehaviorServiceHelper
    {
        /// <summary>
        /// 保存用户的【加入用户体验改进计划】的结果
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="agree">是否同意</param>
        public static void SaveUserExperiencePlan(Context ctx, bool agree)
        {
            IUserBehaviorService service = ServiceFactory.GetService<IUserBehaviorService>(ctx);
            try
            {
                // Only the agree flag is sent; the user is not passed separately, so it comes from
                // the context.
                service.SaveUserExperiencePlan(ctx, agree);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 检查指定的用户是否加用户体验改进计划
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <returns>同意</returns>
        public static bool IsAgreed(Context ctx)
        {
            IUserBehaviorService service = ServiceFactory.GetService<IUserBehaviorService>(ctx);
            try
            {
                // Returns the service's answer for the user in the context; an exception is not
                // turned into false.
                return service.IsAgreed(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        
        /// <summary>
        /// 插入用户点击数据
        /// </summary>
        public static ResultInfo InsertUserClick(Context ctx, UserSearchInfo searchInfo)
        {
            IUserBehaviorService service = ServiceFactory.GetService<IUserBehaviorService>(ctx);
            try
            {
                // The search info object is forwarded as given, and the service's ResultInfo is
                // returned unchanged.
                return service.InsertUserClick(ctx, searchInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取用户最近访问的数据信息
        /// </summary>
        public static List<UserSearchInfo> GetTopSearch(Context ctx)
        {
            IUserBehaviorService service = ServiceFactory.GetService<IUserBehaviorService>(ctx);
            try
            {
                // The list comes back as the service builds it; this helper applies no ordering or
                // size limit.
                return service.GetTopSearch(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取各业务界面的搜索结果
        /// </summary>
        public static JSONArray GetSearchMenuData(Context ctx)
        {
            IUserBehaviorService service = ServiceFactory.GetService<IUserBehaviorService>(ctx);
            try
            {
                // The JSONArray is returned without any parsing or checking here.
                return service.GetSearchMenuData(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 删除搜索结果
        /// </summary>
        public static ResultInfo DeleteSearch(Context ctx)
        {
            IUserBehaviorService service = ServiceFactory.GetService<IUserBehaviorService>(ctx);
            try
            {
                // Takes nothing but the context, so what gets deleted is decided by the service
                // from that context.
                return service.DeleteSearch(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
