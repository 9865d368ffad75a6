/*
 * Creates a token observer for the context's data center with the caller's container, using the
 * constructor that keeps the fixed 30-minute timeout.
 */
using Kingdee.BOS.App.MessageCenter.Container;

namespace Kingdee.BOS.App.MessageCenter.Notify
{
    public class MessageReceiveObserverFactory
    {
        public IMessageReceiveObserver Create(Context ctx, string token, long userId, IMessageNotifyContainer messageContainer)
        {
            return new TokenUserMessageReceiveObserver(ctx.DBId, token, userId, messageContainer);
        }
    }
}
