/*
 * Writes send logs for message items, storing each distinct message data payload once and pointing
 * every log row of its group at it. One overload builds log rows from raw items with a single
 * status. The other takes rows the caller has already built and only fills in the data reference.
 * The second overload groups rows by the Id of each item's Data through GroupByData, while the
 * first uses MessageCenterUtils.GroupByData.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.MessageCenter.Data;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.App.MessageCenter.Message
{
    /// <summary>
    /// 消息中心 发送MessageLog 公共类
    /// </summary>
    public class SendMessageLogHandler
    {
        /// <summary>
        /// 添加发送日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="messageInfoItems"></param>
        /// <param name="sendStatus"></param>
        public void AddSendMessageLog(Context ctx, List<MessageItemInfo> messageInfoItems, SendStatus sendStatus)
        {
            var messageLogWriter = new MessageLogWriter(ctx);
            // For each group, the serialized data is stored first, because the id it returns is
            // stamped on every log row of that group before the rows are written.
            var messageInfoGroups = MessageCenterUtils.GroupByData(messageInfoItems);
            foreach (var messageItemInfo in messageInfoGroups)
            {
                var messageLogs = new List<MessageLogInfo>();
                var messageData = messageItemInfo.Data.ToJstring();
                var messageDataId = messageLogWriter.AddMessageLogData(messageData);
                var failedContent = ResManager.LoadKDString("消息发送失败", "00224026030039665", SubSystemType.BOS);
                var successContent = ResManager.LoadKDString("消息发送成功", "00224026030039666", SubSystemType.BOS);

                foreach (var item in messageItemInfo.MessageItemInfos)
                {
                    var messageLogInfo = MessageCenterUtils.ConvertMessageLogInfo(item);
                    messageLogInfo.SendStatus = sendStatus;
                    // Failed gets the failure text, Successed gets the success text, and any other
                    // status gets empty content.
                    messageLogInfo.Content = sendStatus == SendStatus.Failed ? failedContent : string.Empty;
                    messageLogInfo.Content = sendStatus == SendStatus.Successed ? successContent : messageLogInfo.Content;
                    messageLogInfo.MsgDataId = messageDataId;
                    messageLogInfo.MsgId = item.Id;
                    messageLogs.Add(messageLogInfo);
                }
                messageLogWriter.Add(messageLogs);
            }

        }

        public void AddSendMessageLog(Context ctx, List<MessageLogInfoExtend> messageLogInfoExtends)
        {
            var messageLogWriter = new MessageLogWriter(ctx);
            // Rows keep whatever status and content the caller set; only MsgDataId is filled in
            // here.
            var messageInfoGroups = GroupByData(messageLogInfoExtends);
            foreach (var messageLogExtends in messageInfoGroups)
            {
                var messageLogs = new List<MessageLogInfo>();
                var messageData = messageLogExtends.Data.ToJstring();
                var messageDataId = messageLogWriter.AddMessageLogData(messageData);
               
                foreach (var messageLogInfoExtend in messageLogExtends.MessageLogInfoExtends)
                {
                    var messageLogInfo = messageLogInfoExtend.MessageLogInfo;
                    messageLogInfo.MsgDataId = messageDataId;
                    messageLogs.Add(messageLogInfo);
                }
                messageLogWriter.Add(messageLogs);
            }
        }

        /// <summary>
        /// Groups log entries by the Id of their item's Data. The first entry seen for an Id
        /// supplies the group's channel, template, object type and message type. Example: entries
        /// whose Data ids are A, B, A give two groups, with A holding two entries and B one.
        /// </summary>
        public List<MessageLogInfoExtendCollection> GroupByData(List<MessageLogInfoExtend> messageLogInfoExtends)
        {
            List<MessageLogInfoExtendCollection> messageInfoGroups = new List<MessageLogInfoExtendCollection>();
            var dicMessageLogInfoExtend = new Dictionary<string, MessageLogInfoExtendCollection>();
            foreach (var messageLogInfoExtend in messageLogInfoExtends)
            {
                var messageItemInfo = messageLogInfoExtend.MessageItemInfo;
                var messageVariableValueCollection = messageItemInfo.Data;
                MessageLogInfoExtendCollection messageItemInfoGroup = null;
                if (!dicMessageLogInfoExtend.TryGetValue(messageVariableValueCollection.Id, out messageItemInfoGroup)) {

                    messageItemInfoGroup = new MessageLogInfoExtendCollection()
                    {
                        MessageChannel = messageItemInfo.MessageChannel,
                        MsgTemplateId = messageItemInfo.MsgTemplateId,
                        ObjectTypeId = messageItemInfo.ObjectTypeId,
                        MessageLogInfoExtends = new List<MessageLogInfoExtend>(),
                        Data = messageVariableValueCollection,
                        MessageType = messageItemInfo.MsgType
                    };
                    dicMessageLogInfoExtend[messageVariableValueCollection.Id] = messageItemInfoGroup;
                }
                messageItemInfoGroup.MessageLogInfoExtends.Add(messageLogInfoExtend);
            }
            // An empty input returns an empty list.
            if (dicMessageLogInfoExtend.Count > 0)
            {
                var messageInfoExtends = dicMessageLogInfoExtend.Select(c => c.Value).ToList();
                messageInfoGroups.AddRange(messageInfoExtends);
            }
            return messageInfoGroups;
        }
    }
}
