/*
 * Carries a queued item, its Context and an optional sender to receivers; the two empty subclasses
 * only tell received events from sent ones.
 */
using Kingdee.BOS.Core.MessageCenter;

namespace Kingdee.BOS.App.MessageCenter.MQ
{
    public class MessageEventArgs
    {
        public object Sender
        {
            get;
            set;
        }

        public MQMessageItem MessageItem
        {
            get;
            set;
        }

        public Context Context
        {
            get;
            set;
        }
    }

    public class MessageReceivedEventArgs : MessageEventArgs
    {
    }
}
