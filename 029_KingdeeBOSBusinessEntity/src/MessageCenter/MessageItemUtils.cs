/*
 * Groups notice items by the Id of their MessageData, so items that share one payload end up under
 * one NoticeMessageInfo.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.MessageCenter
{
    /// <summary>
    /// 创建消息需要的工具类
    /// </summary>
    public static class MessageItemUtils
    {
        public static NoticeMessageInfoCollection GroupByData(List<NoticeMessageItem> msgItemList)
        {
            NoticeMessageInfoCollection items = new NoticeMessageInfoCollection();

            var messageInfos = new Dictionary<string, NoticeMessageInfo>();
            foreach (var item in msgItemList)
            {
                var msgData = item.Data;
                NoticeMessageInfo noticeMessageInfo = null;
                // The first item for an Id supplies the MessageData kept on the group; later items
                // with the same Id are only added to its list. The output order follows Dictionary
                // enumeration order, which is not guaranteed to match input order.
                if (!messageInfos.TryGetValue(msgData.Id, out noticeMessageInfo))
                {
                    noticeMessageInfo = new NoticeMessageInfo
                    {
                        NoticeMessageItems = new List<NoticeMessageItem>(),
                        MessageData = msgData
                    };
                    messageInfos[msgData.Id] = noticeMessageInfo;
                }
                noticeMessageInfo.NoticeMessageItems.Add(item);
            }
            foreach (var item in messageInfos)
            {
                items.Add(item.Value);
            }
            return items;
        }

    }
}
