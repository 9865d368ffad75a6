/*
 * Buffers message items for one receiver in a MessageItemDataCache and hands them out in batches.
 * Add puts single items or lists into the cache. Get reads up to count items without removing
 * them, while the GetAndRemove overloads read and then delete what they return, so items fetched
 * through them are not handed out again. Every read, but no Add, stamps _lastTime, which
 * GetValueLastTime exposes as the time of the latest read or of construction.
 */
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.App.MessageCenter.Container
{
    public class MessageNotifyContainer : IMessageNotifyContainer, IMessageContainer
    {
        private MessageItemDataCache _cache;
        protected DateTime _lastTime;

        public MessageNotifyContainer(string dbId, string token)
        {
            this._lastTime = System.DateTime.Now;
            _cache = new MessageItemDataCache();
        }

        public void Add(MessageItem messageItem)
        {
            _cache.Add(messageItem);
        }

        public void Add(List<MessageItem> messageItems)
        {
            foreach (var item in messageItems)
            {
                _cache.Add(item);
            }
        }


        public DateTime GetValueLastTime()
        {
            return this._lastTime;
        }
        public List<MessageItem> Get(int count)
        {
            this._lastTime = System.DateTime.Now;
            var items = this._cache.GetAllItems();
            if (ListUtils.IsEmpty(items))
            {
                return items;
            }
            // Only the first count items in GetAllItems order are returned, e.g. 5 cached and
            // count 2 gives the first two; when count is at least the item count the whole list
            // comes back, and a negative count makes GetRange throw.
            if (items.Count > count)
            {
                var results = items.GetRange(0, count);
                return results;
            }
            return items;
        }

        public List<MessageItem> GetAndRemove(int count)
        {
            this._lastTime = System.DateTime.Now;
            var items = this._cache.GetAllItems();

            if (ListUtils.IsEmpty(items))
            {
                return items;
            }
            if (items.Count > count)
            {
                // Items past count stay cached for a later call, e.g. 5 cached and count 2 returns
                // two and leaves three.
                var results = items.GetRange(0, count);
                foreach (var item in results)
                {
                    this._cache.Remove(item);
                }
                return results;
            }

            // When count covers every item, all items are returned and removed from the cache,
            // like the branch above.
            foreach (var item in items)
            {
                this._cache.Remove(item);
            }
            return items;
        }

        public List<MessageItem> GetAndRemove()
        {
            this._lastTime = System.DateTime.Now;
            var items = this._cache.GetAllItems();

            if (ListUtils.IsEmpty(items))
            {
                return items;
            }
            foreach (var item in items)
            {
                this._cache.Remove(item);
            }

            return items;
        }


    }
}
