/*
 * Queries user messages through the message query service: paged and unpaged lists, a total count,
 * lookups by id, and the template channel matching a message body. Each method acquires the
 * service for the context, forwards its arguments, closes the service in a finally block even on
 * exceptions, and returns the result directly. The count and unpaged list calls take the same
 * MessageQueryInfo type, so one query object can drive both requests. Each call still makes its
 * own service round trip.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper.MessageCenter
{
    public class MessageQueryServiceHelper
    {
        #region QueryPagingUserMessageItemInfos 查询用户的分页查询消息列表
        /// <summary>
        /// 查询用户的分页查询消息列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="messageQueryInfo"></param>
        /// <returns></returns>
        public static List<MessageInfo> QueryPagingUserMessageItemInfos(Context ctx, long userId, MessagePagingQueryInfo messageQueryInfo)
        {
            IMessageQueryService service = ServiceFactory.GetService<IMessageQueryService>(ctx);
            try
            {
                // This takes MessagePagingQueryInfo rather than MessageQueryInfo. The page
                // selection travels inside that object and is not interpreted here.
                return service.QueryPagingUserMessageItemInfos(ctx, userId, messageQueryInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region QueryUserMessageItemInfos 查询用户的消息列表
        /// <summary>
        /// 查询用户的消息列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="messageQueryInfo"></param>
        /// <returns></returns>
        public static List<MessageInfo> QueryUserMessageItemInfos(Context ctx, long userId, MessageQueryInfo messageQueryInfo)
        {
            IMessageQueryService service = ServiceFactory.GetService<IMessageQueryService>(ctx);
            try
            {
                // This is the unpaged variant, so the result size depends entirely on the service
                // and the filter in messageQueryInfo.
                return service.QueryUserMessageItemInfos(ctx, userId, messageQueryInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region GetUserMessagItemCount 获取用户的消息记录总数
        /// <summary>
        /// 获取用户的消息记录总数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="messageQueryInfo"></param>
        /// <returns></returns>
        public static int GetUserMessagItemCount(Context ctx, long userId, MessageQueryInfo messageQueryInfo)
        {
            IMessageQueryService service = ServiceFactory.GetService<IMessageQueryService>(ctx);
            try
            {
                // The count comes back as an int, so this helper's return type cannot represent
                // totals above int.MaxValue.
                return service.GetUserMessagItemCount(ctx, userId, messageQueryInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region GetMessagItemInfos 获取指定的消息列表
        /// <summary>
        /// 获取指定的消息列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msgIds"></param>
        /// <returns></returns>
        public static List<MessageInfo> GetMessagItemInfos(Context ctx, long[] msgIds)
        {
            IMessageQueryService service = ServiceFactory.GetService<IMessageQueryService>(ctx);
            try
            {
                // This lookup takes no user id, only message ids, and forwards them as given.
                return service.GetMessagItemInfos(ctx, msgIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region GetMessageItemTemplateChannelInfo 获取消息体对应的消息提醒模板内容
        /// <summary>
        /// 获取消息体对应的消息提醒模板内容
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="messageItemEntityInfo">消息体</param>
        /// <returns></returns>
        public static MessageTemplateChannelInfo GetMessageItemTemplateChannelInfo(Context ctx, MessageItemEntityInfo messageItemEntityInfo)
        {
            IMessageQueryService service = ServiceFactory.GetService<IMessageQueryService>(ctx);
            try
            {
                // The whole message body object is passed on. A null result from the service is
                // returned unchanged.
                return service.GetMessageItemTemplateChannelInfo(ctx, messageItemEntityInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion
    }
}
