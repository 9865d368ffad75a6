/*
 * Wraps the message center service so callers can read, mark as read, delete and display messages,
 * both current and history. Callers can also start cleanup and write debug logs. Each method
 * resolves the service for the given context, forwards its arguments, closes the service in a
 * finally block and returns the service result without change. Exceptions from the call still
 * reach the caller after the close. LogHelperDebug is the only method that does its own work: it
 * builds the log text before forwarding it. Message ids arrive as a single long or as a long
 * array, and both are passed through without checks.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.ServiceHelper.MessageCenter
{
    public class MessageCenterServiceHelper
    {
        #region GetMessageInfos 根据消息ids获取消息记录列表
        /// <summary>
        /// 根据消息ids获取消息记录列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msgIds"></param>
        /// <returns></returns>
        public static List<MessageInfo> GetMessageInfos(Context ctx, long[] msgIds)
        {
            // The service is resolved outside the try block, so a resolution failure leaves
            // nothing to close. Every method in this class keeps this same order.
            IMessageCenterService service = ServiceFactory.GetService<IMessageCenterService>(ctx);
            try
            {
                // The result is evaluated first, then the finally block closes the service, and
                // only then does the value reach the caller.
                return service.GetMessageInfos(ctx, msgIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region GetMessageItemEntityInfos 根据消息ids获取消息实体记录列表
        /// <summary>
        /// 根据消息ids获取消息实体记录列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msgIds"></param>
        /// <returns></returns>
        public static List<MessageItemEntityInfo> GetMessageItemEntityInfos(Context ctx, long[] msgIds)
        {
            IMessageCenterService service = ServiceFactory.GetService<IMessageCenterService>(ctx);
            try
            {
                // This takes the same id array as GetMessageInfos but returns
                // MessageItemEntityInfo records instead of MessageInfo.
                return service.GetMessageItemEntityInfos(ctx, msgIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region SetMessageItemReaded 根据消息ID将消息置成已读状态
        /// <summary>
        /// 根据消息ID将消息置成已读状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msgId"></param>
        /// <returns></returns>
        public static ResultInfo SetMessageItemReaded(Context ctx, long msgId)
        {
            IMessageCenterService service = ServiceFactory.GetService<IMessageCenterService>(ctx);
            try
            {
                // This marks a single message. SetMessageItemsReaded sends many ids in one service
                // call instead of one service acquisition per id.
                return service.SetMessageItemReaded(ctx, msgId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region SetMessageItemsReaded 根据消息ids批量将消息置成已读状态

        /// <summary>
        /// 根据消息ids批量将消息置成已读状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msgIds"></param>
        /// <returns></returns>
        public static ResultInfo SetMessageItemsReaded(Context ctx, long[] msgIds)
        {
            IMessageCenterService service = ServiceFactory.GetService<IMessageCenterService>(ctx);
            try
            {
                // The whole array goes in one call, so the service is acquired and closed once no
                // matter how many ids are given.
                return service.SetMessageItemsReaded(ctx, msgIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region DeleteMessageItems 根据消息ids批量删除消息记录
        /// <summary>
        /// 根据消息ids批量删除消息记录
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msgIds"></param>
        /// <returns></returns>
        public static ResultInfo DeleteMessageItems(Context ctx, long[] msgIds)
        {
            IMessageCenterService service = ServiceFactory.GetService<IMessageCenterService>(ctx);
            try
            {
                // This deletes current messages. History records go through
                // DeleteHistoryMessageItems, which calls a separate service method with the same
                // argument shape.
                return service.DeleteMessageItems(ctx, msgIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region DeleteHistoryMessageItems 根据消息ids批量删除历史消息记录
        /// <summary>
        /// 根据消息ids批量删除历史消息记录
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msgIds"></param>
        /// <returns></returns>
        public static ResultInfo DeleteHistoryMessageItems(Context ctx, long[] msgIds)
        {
            IMessageCenterService service = ServiceFactory.GetService<IMessageCenterService>(ctx);
            try
            {
                // This is the history counterpart of DeleteMessageItems. The ids must be history
                // message ids for the matching service method.
                return service.DeleteHistoryMessageItems(ctx, msgIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region MergeMessageItemToClientWithCenter 将消息数据安全到客户端的方法
        /// <summary>
        /// 将消息数据安全到客户端的方法
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstitems"></param>
        /// <returns></returns>
        public static JSONArray MergeMessageItemToClientWithCenter(Context ctx, List<Core.MessageCenter.MessageItem> lstitems)
        {
            IMessageCenterService service = ServiceFactory.GetService<IMessageCenterService>(ctx);
            try
            {
                // The item list is handed over as given, and the JSONArray built by the service is
                // returned unchanged. This helper does no merging or filtering itself.
                return service.MergeMessageItemToClientWithCenter(ctx, lstitems);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region LogHelperDebug 消息推送帮助日志方法
        /// <summary>
        /// 消息推送帮助日志方法
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msgFormat"></param>
        /// <param name="args"></param>
        public static void LogHelperDebug(Context ctx, string msgFormat, params object[] args)
        {
            // The service is acquired before the message is formatted. A formatting error below
            // therefore happens inside the try block, and the service is still closed.
            IMessageCenterService service = ServiceFactory.GetService<IMessageCenterService>(ctx);
            try
            {
                string message = msgFormat;
                // With no format arguments the text is sent verbatim, so literal braces such as
                // "{x}" in a plain message cause no composite formatting and no FormatException. A
                // call like LogHelperDebug(ctx, "done") arrives here with an empty args array, and
                // an explicit null args also skips formatting.
                if (args != null && args.Length > 0)
                {
                    // Example: msgFormat "user {0} got {1} items" with args ("u1", 3) gives "user
                    // u1 got 3 items". A placeholder index beyond the args, such as {2} here,
                    // makes string.Format throw FormatException. That exception propagates after
                    // the finally block closes the service.
                    message = string.Format(msgFormat, args);
                }
                // Only the finished string is sent, so the service never receives the format or
                // the arguments separately.
                service.LogHelperDebug(ctx, message);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region StartCleanupTask 消息存储过期数据清理任务
        /// <summary>
        /// 消息存储过期数据清理任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static ResultInfo<string> StartCleanupTask(Context ctx)
        {
            IMessageCenterService service = ServiceFactory.GetService<IMessageCenterService>(ctx);
            try
            {
                // The ResultInfo<string> from the service is returned as it is. This helper adds
                // no waiting or tracking of the cleanup task.
                return service.StartCleanupTask(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region GetMessageCenterItems 根据消息中心提醒ids获取消息中心列表
        /// <summary>
        /// 根据消息中心提醒ids获取消息中心列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msgIds"></param>
        /// <returns></returns>
        public static List<MessageCenterItem> GetMessageCenterItems(Context ctx, long[] msgIds)
        {
            IMessageCenterService service = ServiceFactory.GetService<IMessageCenterService>(ctx);
            try
            {
                // These ids are message center reminder ids. They are forwarded as a long array,
                // like the other batch lookups in this class.
                return service.GetMessageCenterItems(ctx, msgIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region GetRedDotLinkPopParameter 根据消息提醒ID获取提醒关联弹窗参数
        /// <summary>
        /// 根据消息提醒ID获取提醒关联弹窗参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msgId">提醒ID</param>
        /// <returns></returns>
        public static RedDotLinkPopParameter GetRedDotLinkPopParameter(Context ctx, long msgId)
        {
            IMessageCenterService service = ServiceFactory.GetService<IMessageCenterService>(ctx);
            try
            {
                // One reminder id goes in and one RedDotLinkPopParameter comes out. A null from
                // the service reaches the caller unchanged.
                return service.GetRedDotLinkPopParameter(ctx, msgId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region GetMessageDetailShowParameter 根据消息ID获取消息信息详情单据显示参数
        /// <summary>
        /// 根据消息ID获取消息信息详情单据显示参数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgId">消息ID</param>
        /// <returns></returns>
        public static MessageItemDetailShowParameter GetMessageDetailShowParameter(Context ctx, long msgId)
        {
            IMessageCenterService service = ServiceFactory.GetService<IMessageCenterService>(ctx);
            try
            {
                // GetHistoryMessageDetailShowParameter asks the same question for history messages
                // through a separate service method.
                return service.GetMessageDetailShowParameter(ctx, msgId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region GetMessageBarItemClickShowParameter 根据消息ID获取消息内容点击显示参数
        /// <summary>
        /// 根据消息ID获取消息内容点击显示参数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgId">消息Id</param>
        /// <returns></returns>
        public static MessageBarItemClickShowParameter GetMessageBarItemClickShowParameter(Context ctx, long msgId)
        {
            IMessageCenterService service = ServiceFactory.GetService<IMessageCenterService>(ctx);
            try
            {
                // The message id is forwarded unchanged, and the click parameter object built by
                // the service is returned as it is.
                return service.GetMessageBarItemClickShowParameter(ctx, msgId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region GetHistoryMessageItemInfos 根据历史消息ids获取历史消息记录列表
        /// <summary>
        /// 根据历史消息ids获取历史消息记录列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msgIds"></param>
        /// <returns></returns>
        public static List<MessageItemInfo> GetHistoryMessageItemInfos(Context ctx, long[] msgIds)
        {
            IMessageCenterService service = ServiceFactory.GetService<IMessageCenterService>(ctx);
            try
            {
                // History lookups return MessageItemInfo, while GetMessageInfos for current
                // messages returns MessageInfo.
                return service.GetHistoryMessageItemInfos(ctx, msgIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region GetHistoryMessageItemEntityInfos 根据历史消息ids获取历史消息实体记录列表
        /// <summary>
        /// 根据历史消息ids获取历史消息实体记录列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msgIds"></param>
        /// <returns></returns>
        public static List<MessageItemEntityInfo> GetHistoryMessageItemEntityInfos(Context ctx, long[] msgIds)
        {
            IMessageCenterService service = ServiceFactory.GetService<IMessageCenterService>(ctx);
            try
            {
                // This mirrors GetMessageItemEntityInfos for history ids, using the same result
                // type, MessageItemEntityInfo.
                return service.GetHistoryMessageItemEntityInfos(ctx, msgIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region GetHistoryMessageDetailShowParameter 根据历史消息ID获取历史消息信息详情单据显示参数
        /// <summary>
        /// 根据历史消息ID获取历史消息信息详情单据显示参数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgId">消息ID</param>
        /// <returns></returns>
        public static MessageItemDetailShowParameter GetHistoryMessageDetailShowParameter(Context ctx, long msgId)
        {
            IMessageCenterService service = ServiceFactory.GetService<IMessageCenterService>(ctx);
            try
            {
                // This takes a history message id. A current message id belongs with
                // GetMessageDetailShowParameter instead.
                return service.GetHistoryMessageDetailShowParameter(ctx, msgId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region SetHistoryMessageItemReaded 根据历史消息ID将历史消息置成已读状态
        /// <summary>
        /// 根据消息ID将历史消息消息置成已读状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msgId">历史消息id</param>
        /// <returns></returns>
        public static ResultInfo SetHistoryMessageItemReaded(Context ctx, long msgId)
        {
            IMessageCenterService service = ServiceFactory.GetService<IMessageCenterService>(ctx);
            try
            {
                // This marks one history message. The class has no batch variant for history, so
                // several ids need one call, and one service acquisition, each.
                return service.SetHistoryMessageItemReaded(ctx, msgId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region SetRelateMessageItemsReaded 根据单据关联业务对象ids批量将单据推送消息置成已读状态

        /// <summary>
        /// 根据单据关联业务对象ids批量将单据推送消息置成已读状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="relateIds"></param>
        /// <returns></returns>
        public static ResultInfo SetRelateMessageItemsReaded(Context ctx, List<string> relateIds)
        {
            IMessageCenterService service = ServiceFactory.GetService<IMessageCenterService>(ctx);
            try
            {
                // These ids are relate ids passed as strings, not message ids, so they go to a
                // different service method than SetMessageItemsReaded. An empty list is forwarded
                // unchanged.
                return service.SetRelateMessageItemsReaded(ctx, relateIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion
    }
}
