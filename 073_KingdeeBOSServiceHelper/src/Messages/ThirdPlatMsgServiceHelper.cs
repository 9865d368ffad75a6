/*
 * Forwards third-party platform messaging to two contracts. Sending, task-status updates, URL
 * rebuilding and message-log queries go to IThirdPlatformMsgService, while the time-limited resend
 * and the selected-log status update go to IThirdPlatformMsgResendService. Every method resolves
 * its service for the context, makes one call, and closes the service in a finally block.
 * SendMessage, SendNewsMessage, SendTaskMessage and SendRobotMessage are instance methods and need
 * a helper instance; the rest are static. The LogInfo lists returned by the two query methods are
 * the same type that the mapping, repeat-send and selected-status methods take.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.ThirdSystem.Message;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Messages;
using Kingdee.BOS.BusinessEntity.ThirdSystem;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.Robot;
using Kingdee.BOS.BusinessEntity.ThirdSystem.MessageLog;

namespace Kingdee.BOS.ServiceHelper.Messages
{
    /// <summary>
    /// 第三方平台消息服务
    /// </summary>
    public class ThirdPlatMsgServiceHelper
    {
        /// <summary>
        /// 发送WORD类型消息
        /// </summary>
        /// <param name="appId">应用Id</param>
        /// <param name="userIds">企业微信用户</param>
        /// <param name="message">消息内容</param>
        public void SendMessage(Context ctx, string appId, List<string> userIds, string message, string url)
        {
            IThirdPlatformMsgService svr = ServiceFactory.GetService<IThirdPlatformMsgService>(ctx);
            try
            {
                svr.SendMessage(ctx, appId, userIds, message);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }

        /// <summary>
        /// 发送NEWS类型消息
        /// </summary>
        /// <param name="appId">应用Id</param>
        /// <param name="userIds">企业微信用户ID</param>
        /// <param name="message">消息内容</param>
        public void SendNewsMessage(Context ctx, string appId, List<string> userIds, string title, string message, string url, string picUrl)
        {
            // Compared with the plain text send, the service call also receives a title, url and
            // picUrl; all arguments are forwarded in order without checks.
            IThirdPlatformMsgService svr = ServiceFactory.GetService<IThirdPlatformMsgService>(ctx);
            try
            {
                svr.SendNewsMessage(ctx, appId, userIds, title, message, url, picUrl);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }

        /// <summary>
        /// 发送任务消息
        /// </summary>
        /// <param name="appId">应用ID</param>
        /// <param name="userIds">用户ID</param>
        /// <param name="title">标题</param>
        /// <param name="subTitle">子标题</param>
        /// <param name="message">消息内容</param>
        /// <param name="url">连接</param>
        public void SendTaskMessage(Context ctx, string appId, List<string> userIds, string title,
            string subTitle, string message, string url, string bizId)
        {
            // The bizId sent with the task is the same parameter that the two task-status update
            // methods below take to change that task's status.
            IThirdPlatformMsgService service = ServiceFactory.GetService<IThirdPlatformMsgService>(ctx);
            try
            {
                service.SendTaskMessage(ctx, appId, userIds, title, subTitle, message, url, bizId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 发送文本卡片类型消息
        /// </summary>
        /// <param name="appId">应用ID</param>
        /// <param name="userIds">企业微信用户</param>
        /// <param name="title">消息标题</param>
        /// <param name="message">消息内容</param>
        /// <param name="url">重定向URL</param>
        public static void SendTextCardMessage(Context ctx, string appId, List<string> userIds, string title,
            string message, string url)
        {
            // Static, unlike the three send methods above, so it can be called without creating a
            // helper instance.
            IThirdPlatformMsgService service = ServiceFactory.GetService<IThirdPlatformMsgService>(ctx);
            try
            {
                service.SendTextCardMessage(ctx, appId, userIds, title, message, url);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>
        /// 更新任务消息的状态
        /// </summary>
        /// <param name="appId">应用ID</param>
        /// <param name="userIds">用户ID</param>
        /// <param name="bizId">业务ID</param>
        public static void UpdateTaskMessageStatus(Context ctx, string appId, List<string> userIds, string bizId)
        {
            // Identifies users by plain id strings; the next method takes ThirdSysUserInfo objects
            // plus an options object instead.
            IThirdPlatformMsgService service = ServiceFactory.GetService<IThirdPlatformMsgService>(ctx);
            try
            {
                service.UpdateTaskMessageStatus(ctx, appId, userIds, bizId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 需支持指定logAppId，适应多单据任务转换规则多目标单据的场景
        /// </summary>
        public static void UpdateTaskMessageStatusWithThirdSysUserInfo(Context ctx, string appId, List<ThirdSysUserInfo> toUsers, string bizId, JSONObject option, string logAppId = "")
        {
            // logAppId defaults to an empty string when omitted and is forwarded as is along with
            // option; what an empty value means is decided by the service.
            IThirdPlatformMsgService service = ServiceFactory.GetService<IThirdPlatformMsgService>(ctx);
            try
            {
                service.UpdateTaskMessageStatusWithThirdSysUserInfo(ctx, appId, toUsers, bizId, option, logAppId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        ///  发送机器人消息
        /// </summary>
        public AppMessageResult SendRobotMessage(Context ctx, RobotMessageInput input)
        {
            // An instance method like the first three senders. The result is returned from inside
            // the try block, but the finally block still closes the service before the caller
            // receives it.
            IThirdPlatformMsgService service = ServiceFactory.GetService<IThirdPlatformMsgService>(ctx);
            try
            {
                return service.SendRobotMessage(ctx, input);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 重新发送消息
        /// </summary>
        public static AppMessageResult RepeatSendMessage(Context ctx, LogInfo logInfo)
        {
            // The overload without options. The two overloads each call the matching service
            // overload rather than one delegating to the other, so each opens and closes its own
            // service.
            IThirdPlatformMsgService service = ServiceFactory.GetService<IThirdPlatformMsgService>(ctx);
            try
            {
                return service.RepeatSendMessage(ctx, logInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 重新发送消息
        /// </summary>
        public static AppMessageResult RepeatSendMessage(Context ctx, LogInfo logInfo, JSONObject option)
        {
            // option is forwarded unchanged to the service's three-argument overload.
            IThirdPlatformMsgService service = ServiceFactory.GetService<IThirdPlatformMsgService>(ctx);
            try
            {
                return service.RepeatSendMessage(ctx, logInfo, option);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据ID集合获取待办消息日志实体列表
        /// </summary>
        public static List<LogInfo> GetLogInfosByIds(Context ctx, long[] ids)
        {
            // The id array is passed through as is, so handling of an empty or null array is left
            // to the service.
            IThirdPlatformMsgService service = ServiceFactory.GetService<IThirdPlatformMsgService>(ctx);
            try
            {
                return service.GetLogInfosByIds(ctx, ids);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据SQL条件筛选待办消息日志实体集合
        /// </summary>
        public static List<LogInfo> GetLogInfosByWhereSql(Context ctx, string whereSql)
        {
            // whereSql is forwarded as text to the service, which filters the log entries by it;
            // this helper neither builds nor inspects the condition.
            IThirdPlatformMsgService service = ServiceFactory.GetService<IThirdPlatformMsgService>(ctx);
            try
            {
                return service.GetLogInfosByWhereSql(ctx, whereSql);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 映射【变更待办】消息日志实体上的实际接收人对应字段（用于补发消息场景要用）
        /// </summary>
        public static void MappingChangeTodoRealReceiversLogInfo(Context ctx, List<LogInfo> logInfos)
        {
            // Nothing is returned; the list of log entries goes to the service as given, and the
            // mapping is carried out there.
            IThirdPlatformMsgService service = ServiceFactory.GetService<IThirdPlatformMsgService>(ctx);
            try
            {
                service.MappingChangeTodoRealReceiversLogInfo(ctx, logInfos);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取第三方消息重建后的URL
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="appId">应用ID</param>
        /// <param name="url">消息重定向URL</param>
        /// <param name="platformType">应用平台类型</param>
        public static string GetThirdMessageRebuildUrl(Context ctx, string appId, string corpId, string suiteId, string url, string platformType)
        {
            // corpId and suiteId are forwarded together with appId, url and platformType, and the
            // rebuilt URL string comes back unchanged from the service.
            IThirdPlatformMsgService service = ServiceFactory.GetService<IThirdPlatformMsgService>(ctx);
            try
            {
                return service.GetThirdMessageRebuildUrl(ctx, appId, corpId, suiteId, url, platformType);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 重新发送变更待办消息，过滤给定的时间范围
        /// </summary>
        public static ResultInfo ResendChangeTodoMessageByTimeLimit(Context ctx, int limit)
        {
            // Uses the separate resend contract. The int limit is forwarded unchanged, and its
            // unit and range are set by the service.
            IThirdPlatformMsgResendService service = ServiceFactory.GetService<IThirdPlatformMsgResendService>(ctx);
            try
            {
                return service.ResendChangeTodoMessageByTimeLimit(ctx, limit);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 更新所选日志状态为待办消息
        /// </summary>
        public static ResultInfo UpdateTaskMessageStatusBySelected(Context ctx, List<LogInfo> logInfos)
        {
            // Also uses the resend contract rather than IThirdPlatformMsgService, and accepts the
            // LogInfo lists that the query methods above return.
            IThirdPlatformMsgResendService service = ServiceFactory.GetService<IThirdPlatformMsgResendService>(ctx);
            try
            {
                return service.UpdateTaskMessageStatusBySelected(ctx, logInfos);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
