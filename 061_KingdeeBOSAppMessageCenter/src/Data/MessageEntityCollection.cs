/*
 * Groups messages by the content they share. MessageItemContentInfo_L holds the content record id
 * with its localized title and content. MessageItemContentInfo adds the variable values, template,
 * message type and source identifiers. MessageEntity pairs one content with the message items that
 * use it. The collection takes given items out of every entity, and it leaves the entities and
 * their content in place even when an item list becomes empty.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Variable;

namespace Kingdee.BOS.App.MessageCenter.Data
{
    /// <summary>
    /// 消息内容(多语言): 一条消息内容的标题和内容
    /// </summary>
    public class MessageItemContentInfo_L
    {
        /// <summary>
        /// 消息内容Id(T_BAS_MESSAGECONTENT)
        /// </summary>
        public long DataId { get; set; }

        public LocaleValue Title { get; set; }

        public LocaleValue Content { get; set; }
    }

    /// <summary>
    /// 消息内容: 相同数据的一组消息共用的一条内容
    /// </summary>
    public class MessageItemContentInfo : MessageItemContentInfo_L
    {
        public long Id { get; set; }

        public MessageVariableValueCollection Data { get; set; }

        public int MessageType { get; set; }

        public string MsgTemplateId { get; set; }

        public string ObjectTypeId { get; set; }

        public string PKId { get; set; }

        public string SourceId { get; set; }

        public string SourceNumber { get; set; }

        public MessageTemplateInfo MessageTemplateInfo { get; set; }
    }

    /// <summary>
    /// 消息实体: 一条消息内容和引用它的消息
    /// </summary>
    public class MessageEntity
    {
        public MessageItemContentInfo ContentInfo { get; set; }

        /// <summary>
        /// May be null, and RemoveMessageItem skips an entity whose list is null.
        /// </summary>
        public List<MessageItemInfo> MessageItemInfos { get; set; }
    }

    /// <summary>
    /// 消息实体集合
    /// </summary>
    public class MessageEntityCollection : List<MessageEntity>
    {
        /// <summary>
        /// 从所有消息实体中移除该消息(不再发送/写入)
        /// </summary>
        public void RemoveMessageItem(MessageItemInfo messageItem)
        {
            // Scans every entity instead of stopping at the first hit, so an item listed under
            // several contents is taken out of each. Within one list, List.Remove matches by
            // Equals and removes only the first occurrence. An item that is not present is
            // ignored.
            foreach (MessageEntity messageEntity in this)
            {
                if (messageEntity.MessageItemInfos != null)
                {
                    messageEntity.MessageItemInfos.Remove(messageItem);
                }
            }
        }

        /// <summary>
        /// Each item causes a full scan of the collection, so the cost grows as items times
        /// entities.
        /// </summary>
        public void RemoveMessageItems(IEnumerable<MessageItemInfo> messageItems)
        {
            foreach (MessageItemInfo messageItem in messageItems)
            {
                RemoveMessageItem(messageItem);
            }
        }
    }
}
