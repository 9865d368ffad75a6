/*
 * One message payload together with all the notice items that share it, as built by
 * MessageItemUtils.GroupByData.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.MessageCenter
{
    public class NoticeMessageInfo
    {
        public MessageData MessageData { get; set; }

        public List<NoticeMessageItem> NoticeMessageItems { get; set; }
    }
}
