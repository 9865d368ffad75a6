/*
 * Hands out a new AsyncMessageSender on every call; the context argument does not influence which
 * sender is built.
 */
using Kingdee.BOS.Contracts.MessageSet;
using Kingdee.BOS.MessageCenter.Model;
using System.Collections.Concurrent;

namespace Kingdee.BOS.App.MessageCenter.MQ.Async
{
    public class AsyncMessageSenderFactory:IMessageSenderFactory
    {
        public IMessageSender Create(Context ctx)
        {
            return new AsyncMessageSender();
        }
    }
}
