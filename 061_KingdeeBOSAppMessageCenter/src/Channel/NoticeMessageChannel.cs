/*
 * Records messages as notice items rather than sending them outward. Each MessageItemInfo becomes
 * a NoticeMessageItemExt that carries the original item. The batch is written through
 * NoticeMsgWriter.Add, and results are built from the list the writer returns. The single-item
 * overload wraps the batch.
 */
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.App.MessageCenter.Channel
{
    /// <summary>
	/// 提醒通道
	/// </summary>
    [Obsolete]
    public class NoticeMessageChannel : IMessageChannel
    {
        public MessageSendResult SendMessage(Kingdee.BOS.Context ctx, MessageItemInfo messageItem)
        {
            var result = this.SendMessage(ctx, new List<MessageItemInfo>() { messageItem }).FirstOrDefault();
            return result;
        }

        public MessageSendResultCollection SendMessage(Kingdee.BOS.Context ctx, List<MessageItemInfo> messageItems)
        {
            var writer = new Kingdee.BOS.App.MessageCenter.Data.NoticeMsgWriter(ctx);

            MessageSendResultCollection results = new MessageSendResultCollection();

            List<NoticeMessageItem> insertItems = new List<NoticeMessageItem>();

            foreach (var msg in messageItems)
            {
                // An empty MessageData is attached, and no content from the message is copied into
                // it.
                MessageData msgData = new MessageData();

                insertItems.Add(new NoticeMessageItemExt
                {
                    MsgId = msg.Id,
                    ReceiverId = msg.ReceiverId,
                    SenderId = msg.SenderId,
                    TemplateId = msg.MsgTemplateId,
                    Data = msgData,
                    MessageItemInfo = msg
                });
            }

            // Results come from the writer's returned list, not the input, so their count and
            // order follow what the writer gives back.
            insertItems = writer.Add(insertItems);
            foreach (var item in insertItems)
            {
                // If the writer returns a plain NoticeMessageItem, the result has a null
                // MessageItem and an empty MsgPkId.
                NoticeMessageItemExt extItem = item as NoticeMessageItemExt;

                results.Add(new MessageSendResult()
                {
                    IsSuccessed = true,
                    MessageItem = extItem != null ? extItem.MessageItemInfo : null,
                    MsgPkId = extItem != null ? extItem.Id.ToString() : string.Empty,
                });
            }
            // No failure is reported at item or batch level. Write errors can only surface as
            // exceptions from the writer.
            results.IsSuccessed = true;
            return results;
        }
    }


    /// <summary>
    /// 提醒信息
    /// </summary>
    public class NoticeMessageItemExt : NoticeMessageItem
    {
        /// <summary>
        /// 消息数据
        /// </summary>
        public MessageItemInfo MessageItemInfo { get; set; }
    }
}
