/*
 * Serves message queries by creating a new MessageItemReader for the given context on each call
 * and delegating to it. The template channel lookup first tries the template stored with the
 * message content. It then falls back to the template service by template id, and finally picks
 * the channel entry that matches the item.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.App.MessageCenter.Data;

namespace Kingdee.BOS.App.MessageCenter
{
    /// <summary>
    /// 消息查询服务单元
    /// </summary>
    public class MessageQueryService : IMessageQueryService
    {
        /// <summary>
        /// The paged query and the plain query below pass their query objects to
        /// GetUserMessagInfos; only the query type differs.
        /// </summary>
        public List<MessageInfo> QueryPagingUserMessageItemInfos(Context ctx, long userId, MessagePagingQueryInfo messageQueryInfo)
        {
            var messageItemReader = new MessageItemReader(ctx);
            return messageItemReader.GetUserMessagInfos(userId, messageQueryInfo);

        }

        /// <summary>
        /// 根据指定用户查询消息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="messageQueryInfo"></param>
        /// <returns></returns>
        public List<MessageInfo> QueryUserMessageItemInfos(Context ctx, long userId, MessageQueryInfo messageQueryInfo)
        {
            var messageItemReader = new MessageItemReader(ctx);
            return messageItemReader.GetUserMessagInfos(userId, messageQueryInfo);

        }

        public int GetUserMessagItemCount(Context ctx, long userId, MessageQueryInfo messageQueryInfo)
        {
            var messageItemReader = new MessageItemReader(ctx);
            return messageItemReader.GetUserMessagInfoCount(userId, messageQueryInfo);
        }

        public List<MessageInfo> GetMessagItemInfos(Context ctx, long[] msgIds)
        {
            var messageItemReader = new MessageItemReader(ctx);
            return messageItemReader.GetMessagInfosByIds(msgIds);
        }

        public MessageTemplateChannelInfo GetMessageItemTemplateChannelInfo(Context ctx, MessageItemEntityInfo messageItemEntityInfo)
        {
            var messageItemReader = new MessageItemReader(ctx);
            MessageTemplateInfo messageTemplateInfo = null;
            // The stored template is looked up only for a positive content id, so 0 or a negative
            // id skips straight to the fallback.
            if (messageItemEntityInfo.MsgConentId > 0)
            {
                messageTemplateInfo = messageItemReader.GetMessageTemplateInfo(messageItemEntityInfo.MsgConentId, messageItemEntityInfo.MsgTempResultId);
            }
            // The template service is consulted only when the first lookup gave nothing and the
            // item names a template id.
            if(messageTemplateInfo == null && !StringUtils.IsEmpty(messageItemEntityInfo.TemplateId))
            {
                var messageTemplateService = ServiceFactory.GetService<IMessageTemplateService>(ctx);
                messageTemplateInfo = messageTemplateService.GetMessageTemplateInfo(ctx, messageItemEntityInfo.TemplateId);
            }
            // The item yields null when neither source finds a template.
            if(messageTemplateInfo == null)
            {
                return null;
            }
            MessageTemplateChannelInfo result = null;
            // Returns the first channel entry whose MessageChannel equals the item's channel; for
            // example, channels 1 and 2 with an item on 2 give the second entry. A template
            // without channels or without a match gives null.
            if (!ListUtils.IsEmpty(messageTemplateInfo.ChannelInfos))
            {
                result = messageTemplateInfo.ChannelInfos.FirstOrDefault(c => c.MessageChannel == messageItemEntityInfo.MessageChannel);
            }
            return result;
        }
    }
}
