/*
 * Declares the contract for passing a batch of message items, together with their context, on to
 * distributed notification.
 */
using Kingdee.BOS.Core.MessageCenter;
using System.Collections.Generic;

namespace Kingdee.BOS.App.MessageCenter.DistributedMessage
{
    /// <summary>
    /// 分布式消息通知接口
    /// </summary>
    public interface IMessageDistributedNotifier
    {
        /// <summary>
        /// Takes the context and the full list of message items to notify in one call.
        /// </summary>
        void Notify(Context ctx, List<MessageItem> messageItems);
    }
}
