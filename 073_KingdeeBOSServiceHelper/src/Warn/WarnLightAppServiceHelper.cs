/*
 * Gives light-app clients access to the IWarnLightAppService. With it they can read a user's
 * summarised messages, message groups and single messages, and mark a summary as read. They can
 * also change per-user display settings, process messages, and send reminders to one or more
 * operators. Each method gets a service bound to the context, forwards its arguments in one call,
 * and closes the service in finally whether the call succeeds or throws. No state is kept here, so
 * callers may use the methods in any order.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.Warn.LlightApp;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Warn;

namespace Kingdee.BOS.ServiceHelper.Warn
{
    /// <summary>
    /// 轻应用消息处理业务
    /// </summary>
    public class WarnLightAppServiceHelper
    {
        #region 轻应用业务相关
        /// <summary>
        /// 获取我的消息(显示设置的应用方案，相同的应用方案分组）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static SummaryMessageCollection GetUserSummaryMessage(Context ctx, long userId)
        {
            var service = ServiceFactory.GetService<IWarnLightAppService>(ctx);
            try
            {
                // The service's summary collection for the user is returned unchanged.
                return service.GetUserSummaryMessage(ctx, userId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取相同类型消息 （显示该消息提醒的消息组）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="groupid">消息设置类型</param>
        /// <param name="userid">用户Id</param>
        /// <returns></returns>
        public static List<MessageGroup> GetUserWarnAppMessageByGroupId(Context ctx, long groupid, long userid)
        {
            var service = ServiceFactory.GetService<IWarnLightAppService>(ctx);
            try
            {
                // Arguments are passed in the order groupid then userid, which matches the service
                // method's parameter order.
                return service.GetUserWarnAppMessageByGroupId(ctx, groupid, userid);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取分组中的消息
        /// </summary>
        public static WarnAppMessage GetUserWarnAppGroupMessage(Context ctx,long userSummryId)
        {
            var service = ServiceFactory.GetService<IWarnLightAppService>(ctx);
            try
            {
                // Takes one user summary id and returns a single WarnAppMessage.
                return service.GetUserWarnAppGroupMessage(ctx,userSummryId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 设置该分组消息 全为已读
        /// </summary>
        public static ResultInfo SetUserSummaryMessageRead(Context ctx,long userSummryId)
        {
            var service = ServiceFactory.GetService<IWarnLightAppService>(ctx);
            try
            {
                // The same kind of summary id as GetUserWarnAppGroupMessage. The service's
                // ResultInfo reports the outcome.
                return service.SetUserSummaryMessageRead(ctx,userSummryId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取单个消息
        /// </summary>
        public static WarnAppMessage GetUserWarnAppMessage(Context ctx, long userSummryId)
        {
            var service = ServiceFactory.GetService<IWarnLightAppService>(ctx);
            try
            {
                // Also takes a summary id, but forwards it to a different service method than
                // GetUserWarnAppGroupMessage.
                return service.GetUserWarnAppMessage(ctx,userSummryId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取用户设置消息类型集合
        /// </summary>
        public static UserDisplayMsgSettingCollection GetUserDisplayMsgSettingCollection(Context ctx, long userId)
        {
            var service = ServiceFactory.GetService<IWarnLightAppService>(ctx);
            try
            {
                // Returns the user's display settings as a collection that can be read before
                // calling SetUserDisplayMsgSetting.
                return service.GetUserDisplayMsgSettingCollection(ctx, userId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 设置用户设置消息类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        public static ResultInfo SetUserDisplayMsgSetting(Context ctx,long userId,int appSettingId,bool isEnable)
        {
            var service = ServiceFactory.GetService<IWarnLightAppService>(ctx);
            try
            {
                // The isEnable flag goes straight to the service for this user and appSettingId
                // pair; this helper does not check the ids.
                return service.SetUserDisplayMsgSetting(ctx,userId, appSettingId, isEnable);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 处理消息
        /// </summary>
        public static ResultInfo ProcessMessage(Context ctx,long messageId)
        {
            var service = ServiceFactory.GetService<IWarnLightAppService>(ctx);
            try
            {
                // Handles one message id. ProcessMessageList below sends many ids in one service
                // call.
                return service.ProcessMessage(ctx,messageId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 轻应用用户提醒消息提醒
        /// </summary>
        public static ResultInfo SendRemindersMessasge(Context ctx,long messageId,string opeId)
        {
            var service = ServiceFactory.GetService<IWarnLightAppService>(ctx);
            try
            {
                // Sends a reminder for one message to one operator id, given as a string.
                return service.SendRemindersMessasge(ctx,messageId,opeId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 批量处理消息
        /// </summary>
        public static ResultInfo ProcessMessageList(Context ctx, List<long> messageIds)
        {
            var service = ServiceFactory.GetService<IWarnLightAppService>(ctx);
            try
            {
                // The whole id list goes to the service in one call, not one call per id.
                return service.ProcessMessageList(ctx, messageIds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 指定人提醒消息
        /// </summary>
        public static ResultInfo SendRemindersMessasgeListToOpeId(Context ctx, List<long> messageIds, string opeId)
        {
            var service = ServiceFactory.GetService<IWarnLightAppService>(ctx);
            try
            {
                // Many messages, one operator.
                return service.SendRemindersMessasgeListToOpeId(ctx, messageIds, opeId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 指定多人提醒消息
        /// </summary>
        public static ResultInfo SendRemindersMessasgeToOpeIds(Context ctx,List<long> messageIds, List<string> opeIds)
        {
            var service = ServiceFactory.GetService<IWarnLightAppService>(ctx);
            try
            {
                // Many messages and many operators in one call. How the two lists are combined is
                // up to the service.
                return service.SendRemindersMessasgeToOpeIds(ctx, messageIds, opeIds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion
    }
}
