/*
 * Sends a queued message item by putting it on the MessageQueue property, which a derived sender
 * must set before Send is called.
 */
namespace Kingdee.BOS.App.MessageCenter.MQ
{
    public class AbstractMessageSender : IMessageSender
    {
        protected virtual IMessageQueue MessageQueue
        {
            get;
            set;
        }
        public virtual void Send(MQMessageItem messageItem)
        {
            MessageQueue.Enqueue(messageItem);
        }
    }
}
