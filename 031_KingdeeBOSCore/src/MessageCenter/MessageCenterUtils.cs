/*
 * Converts a MessageItemInfo into three other shapes: a display item, a stored item entity and a
 * log record. The entity and log converters stamp the current local time and default status
 * values. It also groups items that share the same variable data Id, either over one flat list or
 * separately within each channel, so that each group carries its shared settings once. The
 * remaining helpers check a fixed table of form and operation pairs and expose a message level as
 * an integer or as text. MessageChannelContentExtend pairs channel content with a list of items.
 */
namespace Kingdee.BOS.Core.MessageCenter
{
    using Kingdee.BOS.BusinessEntity.MessageCenter;
    using Kingdee.BOS.BusinessEntity.MessageCenter.Setting;
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Core.Metadata.FormElement;
    using Kingdee.BOS.Core.MessageCenter.Variable;
    using Kingdee.BOS.JSON;
    using Kingdee.BOS.Log;
    using Kingdee.BOS.Util;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class MessageCenterUtils
    {
        /// <summary>
        /// With one entry, at most one FormId and OperationId pair makes IsNoTriggerMsgOperation
        /// return true.
        /// </summary>
        private static readonly List<NoTriggerMsgOperation> NoTriggerMsgOperationList = new List<NoTriggerMsgOperation>
        {
            new NoTriggerMsgOperation(8L, "IV_GTINVOICE", "Save")
        };

        /// <summary>
        /// Copies only identity, receiver, type, title, level and source fields; the numeric Id
        /// becomes a string, and a null Title becomes an empty string rather than being passed
        /// through.
        /// </summary>
        public static MessageItem ConvertMessageItem(this MessageItemInfo messageItemInfo)
        {
            return new MessageItem()
            {
                Id = messageItemInfo.Id.ToString(),
                ReceiverId = messageItemInfo.ReceiverId,
                MessageType = messageItemInfo.MsgType,
                Title = (messageItemInfo.Title == null) ? string.Empty : messageItemInfo.Title.ToString(),
                Level = messageItemInfo.MsgLevel,
                SourceId = messageItemInfo.SourceId,
                SourceNumber = messageItemInfo.SourceNumber,
                SourceName = messageItemInfo.SourceName
            };
        }

        /// <summary>
        /// SendTime is the local time at conversion, not a value from the source, and ViewStatus
        /// always starts at 0. A null Title or Content becomes an empty string; otherwise
        /// ToString() supplies the text.
        /// </summary>
        public static MessageItemEntityInfo ConvertMessageItemEntityInfo(this MessageItemInfo messageItemInfo)
        {
            return new MessageItemEntityInfo
            {
                Id = messageItemInfo.Id,
                ReceiverId = messageItemInfo.ReceiverId,
                MessageType = messageItemInfo.MsgType,
                Title = (messageItemInfo.Title == null) ? string.Empty : messageItemInfo.Title.ToString(),
                Level = messageItemInfo.MsgLevel,
                HandleTag = messageItemInfo.HandleTag,
                LinkId = messageItemInfo.MsgLinkId,
                MessageChannel = messageItemInfo.MessageChannel,
                SenderId = messageItemInfo.SenderId,
                SendTime = DateTime.Now,
                TemplateId = messageItemInfo.MsgTemplateId,
                Content = (messageItemInfo.Content == null) ? string.Empty : messageItemInfo.Content.ToString(),
                Guid = messageItemInfo.GUID,
                ViewStatus = 0,
                MsgConentId = messageItemInfo.MsgContentId,
                SourceId = messageItemInfo.SourceId,
                SourceNumber = messageItemInfo.SourceNumber,
                SourceName = messageItemInfo.SourceName
            };
        }

        /// <summary>
        /// The log record is stamped with the current local time, and its SendStatus and
        /// ResendStatus are set to their normal values whatever the source item holds.
        /// </summary>
        public static Kingdee.BOS.BusinessEntity.MessageCenter.MessageLogInfo ConvertMessageLogInfo(this MessageItemInfo messageItemInfo)
        {
            return new Kingdee.BOS.BusinessEntity.MessageCenter.MessageLogInfo()
            {
                Channel = messageItemInfo.MessageChannel,
                CreateTime = DateTime.Now,
                MsgId = messageItemInfo.Id,
                ObjecttypeId = messageItemInfo.ObjectTypeId,
                MsgType = messageItemInfo.MsgType,
                ReceiverId = messageItemInfo.ReceiverId,
                SenderId = messageItemInfo.SenderId,
                SendStatus = Kingdee.BOS.BusinessEntity.MessageCenter.SendStatus.Nomal,
                ResendStatus = Kingdee.BOS.BusinessEntity.MessageCenter.ResendStatus.Normal,
                MsgLevel = messageItemInfo.MsgLevel,
                MessageTemplateId = messageItemInfo.MsgTemplateId,
                MsgSettingId = messageItemInfo.MsgSettingId,
                SourceId = messageItemInfo.SourceId,
                SourceNumber = messageItemInfo.SourceNumber
            };
        }

        /// <summary>
        /// Returns true only when both arguments are present and a table entry has the same FormId
        /// and same OperationId. Any exception during the lookup is logged under the BAS category
        /// and treated as false.
        /// </summary>
        public static bool IsNoTriggerMsgOperation(FormOperation formOperation, string formId)
        {
            try
            {
                if (ObjectUtils.IsNullOrEmpty(formId) || formOperation == null)
                {
                    return false;
                }
                // The match is exact and case-sensitive on both FormId and OperationId.
                List<NoTriggerMsgOperation> noTriggerMsgOperationsResult = NoTriggerMsgOperationList.FindAll((NoTriggerMsgOperation o) => o.FormId == formId && o.OperationId == formOperation.OperationId).ToList();
                if (noTriggerMsgOperationsResult != null && noTriggerMsgOperationsResult.Count > 0)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("BAS", string.Format("IsNoTriggerMsgOperation fail: {0}", ex.Message), ex);
            }
            return false;
        }

        /// <summary>
        /// Buckets items by the Id of their Data. The first item seen with a given Id supplies the
        /// group's channel, template, object type, message type, template info and source values,
        /// and later items with that Id are only appended. Every item needs Data with a non-null
        /// Id, or the lookup throws. Example: A(Id "x"), B("y"), C("x") yield two groups, "x"
        /// holding A and C and "y" holding B.
        /// </summary>
        public static List<MessageItemInfoCollection> GroupByData(List<MessageItemInfo> msgItemInfos)
        {
            List<MessageItemInfoCollection> msgItemInfoCollectionList = new List<MessageItemInfoCollection>();
            Dictionary<string, MessageItemInfoCollection> dicKeyByData = new Dictionary<string, MessageItemInfoCollection>();
            foreach (MessageItemInfo msgItemInfo in msgItemInfos)
            {
                MessageVariableValueCollection msgData = msgItemInfo.Data;
                MessageItemInfoCollection info = null;
                if (!dicKeyByData.TryGetValue(msgData.Id, out info))
                {
                    info = new MessageItemInfoCollection
                    {
                        MessageChannel = msgItemInfo.MessageChannel,
                        MsgTemplateId = msgItemInfo.MsgTemplateId,
                        ObjectTypeId = msgItemInfo.ObjectTypeId,
                        MessageItemInfos = new List<MessageItemInfo>(),
                        Data = msgData,
                        MessageType = msgItemInfo.MsgType,
                        MessageTemplateInfo = msgItemInfo.MessageTemplateInfo,
                        SourceId = msgItemInfo.SourceId,
                        SourceNumber = msgItemInfo.SourceNumber
                    };
                    dicKeyByData[msgData.Id] = info;
                }
                info.MessageItemInfos.Add(msgItemInfo);
            }
            // Empty input leaves the dictionary empty, so an empty list is returned.
            if (dicKeyByData.Count > 0)
            {
                List<MessageItemInfoCollection> lstmsgItemInfoCollection = (from c in dicKeyByData
                                                                            select c.Value).ToList<MessageItemInfoCollection>();
                msgItemInfoCollectionList.AddRange(lstmsgItemInfoCollection);
            }
            return msgItemInfoCollectionList;
        }

        /// <summary>
        /// Does the same grouping as the list overload, but per channel. Each group's
        /// MessageChannel is the dictionary key, not the item's own channel.
        /// </summary>
        public static List<MessageItemInfoCollection> GroupByData(MessageItemInfoChannelCollection msgItemInfoChannelCollection)
        {
            List<MessageItemInfoCollection> msgItemInfoCollectionList = new List<MessageItemInfoCollection>();
            
            foreach (KeyValuePair<int, List<MessageItemInfo>> channelItemInfo in msgItemInfoChannelCollection)
            {
                List<MessageItemInfo> channelMsgItemInfos = channelItemInfo.Value;
                int channel = channelItemInfo.Key;
                // A fresh dictionary for each channel keeps equal Data Ids in different channels
                // apart. Example: "x" in channel 1 and "x" in channel 2 give two groups.
                Dictionary<string, MessageItemInfoCollection> dicKeyByData = new Dictionary<string, MessageItemInfoCollection>();
                foreach (MessageItemInfo msgItemInfo in channelMsgItemInfos)
                {
                    MessageVariableValueCollection msgData = msgItemInfo.Data;
                    MessageItemInfoCollection info = null;
                    if (!dicKeyByData.TryGetValue(msgData.Id, out info))
                    {
                        info = new MessageItemInfoCollection
                        {
                            MessageChannel = channel,
                            MsgTemplateId = msgItemInfo.MsgTemplateId,
                            ObjectTypeId = msgItemInfo.ObjectTypeId,
                            MessageItemInfos = new List<MessageItemInfo>(),
                            Data = msgData,
                            MessageType = msgItemInfo.MsgType,
                            MessageTemplateInfo = msgItemInfo.MessageTemplateInfo,
                            SourceId = msgItemInfo.SourceId,
                            SourceNumber = msgItemInfo.SourceNumber
                        };
                        dicKeyByData[msgData.Id] = info;
                    }
                    info.MessageItemInfos.Add(msgItemInfo);
                }
                if (dicKeyByData.Count > 0)
                {
                    List<MessageItemInfoCollection> lstmsgItemInfoCollection = (from c in dicKeyByData
                                                                                select c.Value).ToList<MessageItemInfoCollection>();
                    msgItemInfoCollectionList.AddRange(lstmsgItemInfoCollection);
                }
            }
            return msgItemInfoCollectionList;
        }

        /// <summary>
        /// Returns the level's underlying integer as decimal text rather than the enum member name;
        /// a level whose value is 2 gives "2".
        /// </summary>
        public static string GetMessageLevelStringValue(this MessageLevel messageLevel)
        {
            int intLevel = (int)messageLevel;
            return intLevel.ToString();
        }

        public static int GetMessageLevelIntValue(this MessageLevel messageLevel)
        {
            return (int)messageLevel;
        }
    }


    /// <summary>
    /// Pairs one channel content record with the message items that belong to it.
    /// </summary>
    public class MessageChannelContentExtend
    {
        /// <summary>
        /// This constructor leaves both properties null, including MessageItems.
        /// </summary>
        public MessageChannelContentExtend()
        {
        }

        public MessageChannelContentExtend(MessageChannelContentInfo messageChannelContentInfo)
        {
            this.MessageChannelContentInfo = messageChannelContentInfo;
            // Only this constructor starts MessageItems as an empty list ready for Add.
            this.MessageItems = new List<MessageItemInfo>();
        }

        public MessageChannelContentInfo MessageChannelContentInfo { get; set; }

        /// <summary>
        /// 消息列表
        /// </summary>
        public List<MessageItemInfo> MessageItems { get; set; }
    }
}
