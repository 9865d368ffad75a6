/*
 * Base publisher that forwards each pushed real-time message item to the proxy supplied at
 * construction; with a null proxy, PushMessage does nothing.
 */
using Kingdee.BOS.Core.MessageCenter;

namespace Kingdee.BOS.App.MessageCenter.RealTimeMessage
{
    public abstract class AbstractRealTimeMessagePublisher : IRealTimeMessagePublisher
    {
        private IRealTimeMessageProxy _proxy;

        /// <summary>
        /// Virtual, so a subclass can supply a different proxy from the one given to the
        /// constructor.
        /// </summary>
        protected virtual IRealTimeMessageProxy Proxy
        {
            get
            {
                return _proxy;
            }
        }

        public AbstractRealTimeMessagePublisher(IRealTimeMessageProxy realTimeMessageProxy)
        {
            _proxy = realTimeMessageProxy;
        }

        public virtual void PushMessage(Context ctx, RealTimeMessageItem rtMessageItem)
        {
            if (Proxy != null)
            {
                Proxy.Notify(ctx, rtMessageItem);
            }
        }
    }
}
