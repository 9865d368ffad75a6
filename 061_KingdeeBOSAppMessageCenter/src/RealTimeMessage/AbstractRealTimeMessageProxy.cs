/*
 * Base proxy that keeps an in-memory list of real-time message subscribers and passes each pushed
 * item, with its context, to every subscriber in the order the subscribers were added.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.App.MessageCenter.RealTimeMessage
{
    public abstract class AbstractRealTimeMessageProxy : IRealTimeMessageProxy
    {
        private List<IRealTimeMessageSubscriber> _subscribers;

        public AbstractRealTimeMessageProxy()
        {
            _subscribers = new List<IRealTimeMessageSubscriber>();
        }

        public virtual void Add(IRealTimeMessageSubscriber subscriber)
        {
            _subscribers.Add(subscriber);
        }


        public virtual void Remove(IRealTimeMessageSubscriber subscriber)
        {
            _subscribers.Remove(subscriber);
        }

        /// <summary>
        /// The list is enumerated directly, so a subscriber must not call Add or Remove during
        /// ReceiveMessage; a subscriber added twice receives the item twice.
        /// </summary>
        public virtual void Notify(Context ctx, RealTimeMessageItem rtMessageItem)
        {
            if (_subscribers != null)
            {
                foreach (var item in _subscribers)
                {
                    item.ReceiveMessage(ctx, rtMessageItem);
                }
            }
        }
    }
}
