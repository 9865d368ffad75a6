/*
 * Exposes the message-center operations as static calls: sending messages, querying, counting,
 * marking read and deleting a user's message items, sending base-platform simple messages, and
 * reading or updating cross-process messages. Every method follows one pattern: it gets an
 * IMessageService for the given context from ServiceFactory, forwards its arguments unchanged, and
 * closes the service in a finally block. No state is kept between calls, so the methods can be
 * called in any order. Checking arguments and producing results, including the handling of null or
 * empty id arrays, is left to the service.
 */
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Msg;

namespace Kingdee.BOS.ServiceHelper.MessageCenter
{
    /// <summary>
    /// 发送消息服务管理类
    /// </summary>
    public class MessageServiceHelper
    {
        /// <summary>
        /// 同步发送消息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="sendMessageInfo">消息信息</param>
        /// <returns></returns>
        public static SendMessageResult SendMessage(Context ctx, SendMessageInfo sendMessageInfo) 
        {
            // Each call gets its own service instance for ctx and keeps it in a local before the
            // try, because CloseService in the finally block needs that same instance.
            IMessageService service = ServiceFactory.GetService<IMessageService>(ctx);
            try
            {
                // The returned SendMessageResult is fixed before the finally block runs, so
                // closing the service cannot change what the caller receives.
                return service.SendMessage(ctx, sendMessageInfo);
            }
            finally
            {
                // Runs whether the send returns or throws, so an exception from the service still
                // reaches the caller and the instance is closed either way.
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 异步发送消息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="sendMessageInfo">消息信息</param>
        /// <returns></returns>
        public static ResultInfo AsyncSendMessage(Context ctx, SendMessageInfo sendMessageInfo)
        {
            // Uses the same get, forward and close steps as SendMessage, but calls the service's
            // AsyncSendMessage and returns its ResultInfo in place of a SendMessageResult.
            IMessageService service = ServiceFactory.GetService<IMessageService>(ctx);
            try
            {
                return service.AsyncSendMessage(ctx, sendMessageInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        #region 业务接口

        /// <summary>
        /// 获取消息中心明细消息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户</param>
        /// <param name="messageQueryInfo">消息查询条件</param>
        /// <returns></returns>

        public static List<MessageItem> GetUserMessageItems(Context ctx, long userId, MessageQueryInfo messageQueryInfo)
        {
            // userId is passed separately from ctx and forwarded as given; the service decides how
            // messageQueryInfo filters the items.
            IMessageService service = ServiceFactory.GetService<IMessageService>(ctx);
            try
            {
                return service.GetUserMessageItems(ctx, userId, messageQueryInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }

        }

        /// <summary>
        /// 获取用户消息数量
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户Id</param>
        /// <param name="messageQueryInfo">消息查询条件</param>
        /// <returns></returns>

        public static int GetUserMessagItemsCount(Context ctx, long userId, MessageQueryInfo messageQueryInfo)
        {
            // Takes the same userId and query arguments as GetUserMessageItems, so a caller can
            // count with the same filter before fetching the items.
            IMessageService service = ServiceFactory.GetService<IMessageService>(ctx);
            try
            {
                return service.GetUserMessagItemsCount(ctx, userId, messageQueryInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }

        }

        /// <summary>
        /// 查看指定的消息项列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgIds">消息Id列表</param>
        /// <returns></returns>

        public static List<MessageItem> GetMessageItems(Context ctx, Int64[] msgIds)
        {
            // The msgIds array is forwarded as given; this method returns MessageItem objects,
            // while GetMessagItemInfos and GetMessageItemEntityInfos return other shapes for the
            // same ids.
            IMessageService service = ServiceFactory.GetService<IMessageService>(ctx);
            try
            {
                return service.GetMessageItems(ctx, msgIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }

        }

        /// <summary>
        /// 查看指定的消息项列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgIds">消息Id列表</param>
        /// <returns></returns>

        public static List<MessageItemInfo> GetMessagItemInfos(Context ctx, Int64[] msgIds)
        {
            // Same ids as GetMessageItems, but the service returns MessageItemInfo entries.
            IMessageService service = ServiceFactory.GetService<IMessageService>(ctx);
            try
            {
                return service.GetMessagItemInfos(ctx, msgIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }

        }

        /// <summary>
        /// 查看指定的消息项的业务对象列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgIds">消息Id列表</param>
        /// <returns></returns>

        public static List<MessageItemEntityInfo> GetMessageItemEntityInfos(Context ctx, Int64[] msgIds)
        {
            // Returns MessageItemEntityInfo entries for the ids; no conversion between the three
            // result types is done here.
            IMessageService service = ServiceFactory.GetService<IMessageService>(ctx);
            try
            {
                return service.GetMessageItemEntityInfos(ctx, msgIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }

        }

        /// <summary>
        /// 设置消息为已读状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgId">消息Id</param>
        /// <returns></returns>

        public static ResultInfo SetMessageItemReaded(Context ctx, Int64 msgId)
        {
            // Single-id form of SetMessageItemsReaded; each of the two forwards to its own service
            // method and returns the service's ResultInfo unchanged.
            IMessageService service = ServiceFactory.GetService<IMessageService>(ctx);
            try
            {
                return service.SetMessageItemReaded(ctx, msgId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }

        }

        /// <summary>
        /// 批量设置消息为已读状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgIds">消息Id列表</param>
        /// <returns></returns>

        public static ResultInfo SetMessageItemsReaded(Context ctx, Int64[] msgIds)
        {
            // Batch form: the whole array goes to the service in one call, so one service instance
            // handles all the ids.
            IMessageService service = ServiceFactory.GetService<IMessageService>(ctx);
            try
            {
                return service.SetMessageItemsReaded(ctx, msgIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }

        }

        /// <summary>
        /// 删除消息项
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgIds">消息Id列表</param>
        /// <returns></returns>
        public static ResultInfo DeleteMessageItems(Context ctx, Int64[] msgIds)
        {
            // Deletes items by id; DeleteHistoryMessageItems below calls a different service
            // method for history items, with the same id-array signature.
            IMessageService service = ServiceFactory.GetService<IMessageService>(ctx);
            try
            {
                return service.DeleteMessageItems(ctx, msgIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 删除历史消息列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgIds">消息Id列表</param>
        /// <returns></returns>
        public static ResultInfo DeleteHistoryMessageItems(Context ctx, Int64[] msgIds)
        {
            IMessageService service = ServiceFactory.GetService<IMessageService>(ctx);
            try
            {
                return service.DeleteHistoryMessageItems(ctx, msgIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }

        }

        /// <summary>
        /// 异步发送消息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="normalTextMessageInfo">消息信息</param>
        /// <returns></returns>
        public static ResultInfo AsyncSendNormalTextMessage(Context ctx, NormalTextSendMessageInfo normalTextMessageInfo)
        {
            // Takes a NormalTextSendMessageInfo instead of a SendMessageInfo and calls the
            // service's AsyncSendNormalTextMessage.
            IMessageService service = ServiceFactory.GetService<IMessageService>(ctx);
            try
            {
                return service.AsyncSendNormalTextMessage(ctx, normalTextMessageInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region 基础平台专用
        /// <summary>
        /// 基础平台的简单消息业务，发送送消息仅写入到消息中心明细中。该消息发送方式是不需要用户订阅，也不需要支持多种通知。
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="sourceNumber">消息编码对象</param>
        /// <param name="msgSends">消息发送对象</param>
        public static void SendSimpleMessageByBasicPlatform(Context ctx,BPMsgSourceNumber sourceNumber, List<MessageSend> msgSends)
        {
            // Returns nothing, so a failure can only reach the caller as an exception, which
            // propagates after the finally block closes the service.
            IMessageService service = ServiceFactory.GetService<IMessageService>(ctx);
            try
            {
                service.SendSimpleMessageByBasicPlatform(ctx, sourceNumber, msgSends);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region 跨进程
        /// <summary>
        /// 获取跨进程消息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="crstatus">处理状态</param>
        /// <returns></returns>

        public static List<MessageItem> GetCrossProcessMessageItems(Context ctx, CrossProcessMessageStatus crstatus )
        {
            // crstatus is passed to the service as the selection value; UpdateCrossProMessage
            // below writes a status for given ids, so the two calls can be paired to read messages
            // and then mark them.
            IMessageService service = ServiceFactory.GetService<IMessageService>(ctx);
            try
            {
                return service.GetCrossProcessMessageItems(ctx, crstatus);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }

        }

        /// <summary>
        /// 更新跨进程消息的处理状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgIds">消息Id列表</param>
        /// <param name="crstatus">消息处理状态</param>
        /// <returns></returns>

        public static ResultInfo UpdateCrossProMessage(Context ctx, long[] msgIds, CrossProcessMessageStatus crstatus)
        {
            // The ids and the new crstatus go to the service together; its ResultInfo is returned
            // unchanged.
            IMessageService service = ServiceFactory.GetService<IMessageService>(ctx);
            try
            {
                return service.UpdateCrossProMessage(ctx, msgIds, crstatus);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }

        }


        #endregion
    }
}
