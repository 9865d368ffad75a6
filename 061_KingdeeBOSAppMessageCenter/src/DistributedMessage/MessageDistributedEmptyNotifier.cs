using Kingdee.BOS.Core;
using Kingdee.BOS.Core.MessageCenter;
using System.Collections.Generic;

namespace Kingdee.BOS.App.MessageCenter.DistributedMessage
{
    /// <summary>
    /// 空的消息通知者。
    /// </summary>
    public class MessageDistributedEmptyNotifier : IMessageDistributedNotifier
    {
        /// <summary>
        /// Notify the specified ctx and messages.
        /// 将消息通知。
        /// </summary>
        /// <param name="ctx">The CTX.</param>
        /// <param name="messageItems">The message items.</param>
        public void Notify(Context ctx, List<MessageItem> messageItems)
        {
            // 什么也不做。
            return;
        }
    }
}
