/*
 * Wraps the per-user message-setting service as static calls: reading and saving a user's message
 * settings and remind settings, clearing the settings cache, and the check done by
 * IsEnabledKingdeeYunYing. Each method gets an IMessageSettingService for the context from
 * ServiceFactory, forwards the arguments and closes the service in a finally block, so the calls
 * share nothing. The cache-related methods work together: GetSetting with isCache true may fill a
 * cache that ClearMessageSettingCache then removes.
 */
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.BusinessEntity.MessageCenter.Setting;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;

namespace Kingdee.BOS.ServiceHelper.MessageCenter
{
    /// <summary>
    /// 消息配置单例业务管理类
    /// </summary>
   public class MessageSettingServiceHelper
    {

        #region 消息配置单例业务相关
        /// <summary>
        /// 获取消息配置(不走缓存)
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户</param>
        /// <returns></returns>
        public static MessageSetting GetSetting(Context ctx, long userId)
        {
            // This overload calls the service's two-argument GetSetting and passes no cache flag,
            // so the service decides how this read is done.
            IMessageSettingService service = ServiceFactory.GetService<IMessageSettingService>(ctx);
            try
            {
                return service.GetSetting(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取消息配置
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户</param>
        /// <param name="isCache">是否读取缓存，对于不存在缓存会设置一次缓存</param>
        /// <returns></returns>
        public static MessageSetting GetSetting(Context ctx, long userId, bool isCache)
        {
            // isCache is forwarded unchanged; per its parameter note, a true value with no cached
            // entry causes the entry to be set once.
            IMessageSettingService service = ServiceFactory.GetService<IMessageSettingService>(ctx);
            try
            {
                return service.GetSetting(ctx, userId, isCache);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 设置消息配置
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户</param>
        /// <param name="messageSetting">消息配置数据</param>
        /// <returns></returns>
        public static ResultInfo SetSetting(Context ctx, long userId, MessageSetting messageSetting)
        {
            IMessageSettingService service = ServiceFactory.GetService<IMessageSettingService>(ctx);
            try
            {
                // The whole MessageSetting is passed for userId; the helper does not touch the
                // settings cache itself, which here only ClearMessageSettingCache addresses.
                return service.SetSetting(ctx, userId, messageSetting);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取用户选择的消息提醒策略数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户Id</param>
        /// <returns></returns>
        public static UserMessageRemindSetting GetUserMessageRemindSetting(Context ctx,long userId)
        {
            // Remind settings are an object separate from MessageSetting and are read through
            // their own service method.
            IMessageSettingService service = ServiceFactory.GetService<IMessageSettingService>(ctx);
            try
            {
                return service.GetUserMessageRemindSetting(ctx,userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 用户选择的默认消息模块配置数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户Id</param>
        /// <param name="userMessageRemindSetting">消息模块配置数据</param>
        /// <returns></returns>
        public static ResultInfo SetUserMessageRemindSetting(Context ctx, long userId, UserMessageRemindSetting userMessageRemindSetting)
        {
            IMessageSettingService service = ServiceFactory.GetService<IMessageSettingService>(ctx);
            try
            {
                // Forwards the whole UserMessageRemindSetting for userId and returns the service's
                // ResultInfo as it is.
                return service.SetUserMessageRemindSetting(ctx, userId,  userMessageRemindSetting);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 清除消息配置缓存
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户</param>
        public static void ClearMessageSettingCache(Context ctx, long userId) 
        {
            IMessageSettingService service = ServiceFactory.GetService<IMessageSettingService>(ctx);
            try
            {
                // Returns nothing, so failures surface only as exceptions, raised after the
                // finally block has closed the service.
                service.ClearMessageSettingCache(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 判断是否开启了云壹
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="isSetting">是否校验是否开启了云壹，true：校验，false：不校验</param>
        /// <returns></returns>
        public static bool IsEnabledKingdeeYunYing(Context ctx, bool isSetting)
        {
            IMessageSettingService service = ServiceFactory.GetService<IMessageSettingService>(ctx);
            try
            {
                // isSetting is forwarded unchanged; per its parameter note, false skips the check
                // the service would otherwise make.
                return service.IsEnabledKingdeeYunYing(ctx,isSetting);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion
    }
}
