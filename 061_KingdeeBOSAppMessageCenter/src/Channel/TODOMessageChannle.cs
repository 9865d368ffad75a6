/*
 * Obsolete channel that does no work: both send methods ignore their arguments and return a new,
 * empty result object.
 */
using Kingdee.BOS.Core.MessageCenter;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.App.MessageCenter.Channel
{
    [Obsolete]
    public class TODOMessageChannle : IMessageChannel
    {
        public MessageSendResult SendMessage(Context ctx, MessageItemInfo messageItem)
        {
            return new MessageSendResult();
        }

        public MessageSendResultCollection SendMessage(Context ctx, List<MessageItemInfo> messages)
        {
            return new MessageSendResultCollection();
        }
    }
}
