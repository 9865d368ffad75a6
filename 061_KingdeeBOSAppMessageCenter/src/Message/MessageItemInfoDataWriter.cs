/*
 * Turns channel-grouped message items into message entities that share content, and stores them
 * through MessageItemWriter. The Context given to the constructor is handed to a new
 * MessageItemWriter in each method.
 */
using Kingdee.BOS.App.MessageCenter.Data;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.App.MessageCenter.Message
{
    /// <summary>
    /// 消息写入
    /// </summary>
    public class MessageItemInfoDataWriter
    {
        public Context Context { get; set; }
        public MessageItemInfoDataWriter(Context ctx)
        {
            this.Context = ctx;
        }

        /// <summary>
        /// 相同内容只创建一条内容
        /// 多个批次BatchId，共用内容
        /// </summary>
        /// <param name="messageItemInfos"></param>
        public MessageEntityCollection CreateMessageCollection(MessageItemInfoChannelCollection messageItemInfos)
        {
            // Items from all channels are flattened and then grouped by
            // MessageCenterUtils.GroupByData. Each group becomes one MessageEntity whose
            // ContentInfo takes the group's data, template, source and formatted title and
            // content, and whose MessageItemInfos is the group's item list. Several items and
            // their batches therefore point at one content record.
            List<MessageItemInfo> messageInfos = messageItemInfos.GetAllMessageItemInfos();//汇总所有消息
            List<MessageItemInfoCollection> messageItemInfoCollections = MessageCenterUtils.GroupByData(messageInfos);
            MessageEntityCollection messageContentEntityCollection = new MessageEntityCollection();
            foreach (MessageItemInfoCollection messageItemInfoCollection in messageItemInfoCollections)//每个分组创建一条消息
            {
                MessageItemContentInfo messageItemContentInfo = new MessageItemContentInfo()
                {
                    Data = messageItemInfoCollection.Data,
                    MessageType = messageItemInfoCollection.MessageType,
                    MsgTemplateId = messageItemInfoCollection.MsgTemplateId,
                    ObjectTypeId = messageItemInfoCollection.ObjectTypeId,
                    MessageTemplateInfo = messageItemInfoCollection.MessageTemplateInfo,
                    SourceId = messageItemInfoCollection.SourceId,
                    SourceNumber = messageItemInfoCollection.SourceNumber,
                    Title = messageItemInfoCollection.Format_Title,
                    Content = messageItemInfoCollection.Format_Content,
                };
                MessageEntity msgEntity = new MessageEntity() { 
                ContentInfo =messageItemContentInfo,
                MessageItemInfos = messageItemInfoCollection.MessageItemInfos,
                };
                messageContentEntityCollection.Add(msgEntity);
            }

            // The collection returned by MessageItemCreateIds replaces the local one, so callers
            // get the writer's result, not necessarily the list built above.
            messageContentEntityCollection = new MessageItemWriter(this.Context).MessageItemCreateIds(messageContentEntityCollection);  //创建内容Id

            return messageContentEntityCollection;
        }

        /// <summary>
        /// 写入数据库内容
        /// </summary>
        /// <param name="messageEntityCollection"></param>
        /// <returns></returns>
        public MessageEntityCollection AddMessageItemsToDb( MessageEntityCollection messageEntityCollection)
        {
             // Returns what AddMessageItemsNotCreateIds gives back, not necessarily the instance
             // passed in.
             messageEntityCollection = new MessageItemWriter(this.Context).AddMessageItemsNotCreateIds(messageEntityCollection);
            return messageEntityCollection;
        }
    }
}
