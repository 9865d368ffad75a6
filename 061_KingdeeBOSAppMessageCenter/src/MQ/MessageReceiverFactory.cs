/*
 * Returns a fresh MessageReceiver for every item type; the itemType value does not change the
 * result.
 */
using Kingdee.BOS.Core.MessageCenter;

namespace Kingdee.BOS.App.MessageCenter.MQ
{
    public class MessageReceiverFactory : IMessageReceiverFactory
    {
        public IMessageReceiver Create(int itemType)
        {
            return new MessageReceiver();
        }
    }
}
