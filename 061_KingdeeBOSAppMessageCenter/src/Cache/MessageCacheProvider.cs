/*
 * Shared entry point that hands out per-context parameter and setting caches backed by in-memory
 * containers. The static constructor builds the single instance. Each call looks up the context's
 * storage and creates it on first use.
 */
using System.Collections.Concurrent;
using Kingdee.BOS.App.MessageCenter.Container;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.App.MessageCenter.Cache
{
    internal class MessageCacheProvider
    {
        public static MessageCacheProvider Current { get;private set; }

        private MessageSettingContainer MessageSettingContainer;

        private MessageParameterContainer _messageParameterContainer;

        static MessageCacheProvider()
        {
            MessageCacheProvider.Current = new MessageCacheProvider();
        }

        private MessageCacheProvider()
        {
            this.MessageSettingContainer = new MessageSettingContainer();
            this._messageParameterContainer = new MessageParameterContainer();
        }

        public IMessageParameterCache GetMessageParameterCache(Context ctx)
        {
            // The same dictionary is reused on later calls with the same context, so every cache
            // object returned for that context shares its entries. Keys compare
            // case-insensitively.
            var container = _messageParameterContainer.Get(ctx);
            if(container == null)
            {
                container = new ConcurrentDictionary<string, string>(System.StringComparer.InvariantCultureIgnoreCase);
                _messageParameterContainer.AddOrUpdate(ctx, container);
            }

            return new MessageParameterContianerCache(container);
        }


        public IMessageSettingCache GetMessageSettingCache(Context ctx)
        {
            MessageSettingContainerItem container = MessageSettingContainer.Get(ctx);
            if (container == null)
            {
                container = new MessageSettingContainerItem();
                MessageSettingContainer.AddOrUpdate(ctx, container);
            }

            // Each call returns a new wrapper, but the item it wraps is the one stored for this
            // context.
            return new MessageSettingContianerCache(container);

        }
    }
}
