/*
 * Holds the items a channel send sorted into successes and failures; the constructor creates both
 * lists, and the private setters keep callers from replacing them.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.MessageCenter;

namespace Kingdee.BOS.App.MessageCenter.Message
{
    /// <summary>
    /// 消息渠道发送结果
    /// </summary>
    public class MessageChannelSendResult
    {
        public List<MessageItemInfo> SuccessedItems { get;private set; }
        public List<MessageItemInfo> FailedItems { get; private set; }
        public MessageChannelSendResult()
        {
            SuccessedItems = new List<MessageItemInfo>();
            FailedItems = new List<MessageItemInfo>();
        }

    }
}
