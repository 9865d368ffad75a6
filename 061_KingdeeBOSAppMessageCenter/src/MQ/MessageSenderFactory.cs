/*
 * Builds a new MessageSender on each call, backed by the queue that MessageQueueProvider's
 * parameterless GetQueue overload returns.
 */
using Kingdee.BOS.Core.MessageCenter;

namespace Kingdee.BOS.App.MessageCenter.MQ
{
    public class MessageSenderFactory : IMessageSenderFactory
    {
        public IMessageSender Create(Context ctx)
        {
            IMessageQueue memoryQueue = new MessageQueueProvider().GetQueue();
            return new MessageSender(memoryQueue);
        }
    }
}
