/*
 * Caches compile results keyed by code kind and text, under a lock. An entry older than
 * MaxLifetime counts as a miss. When the cache is full, a new key first removes every expired
 * entry. If nothing has expired, it removes the least recently used entry that is at least
 * MinLifetime old. If every entry is younger than that, the new result is returned but not stored.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Scripting
{
    /// <summary>
    /// 表达式编译结果的缓存，以表达式文本和类型为键。最多保留Capacity条；一条至少保留MinLifetime，
    /// 超过MaxLifetime后丢弃；满了时丢弃最久未用且已过MinLifetime的条目。未命中时由Compile编译。
    /// </summary>
    public abstract class ExpressionCache
    {
        private class Item
        {
            public object Value;
            public DateTime Created;
            public DateTime LastUsed;
        }

        private readonly Dictionary<string, Item> items = new Dictionary<string, Item>();
        private readonly object syncRoot = new object();

        protected ExpressionCache(int capacity, TimeSpan minLifetime, TimeSpan maxLifetime)
        {
            // Capacity 0 or below becomes 1, and a MaxLifetime below MinLifetime is raised to
            // MinLifetime.
            this.Capacity = capacity > 0 ? capacity : 1;
            this.MinLifetime = minLifetime;
            this.MaxLifetime = maxLifetime < minLifetime ? minLifetime : maxLifetime;
        }

        public int Capacity { get; private set; }

        public TimeSpan MinLifetime { get; private set; }

        public TimeSpan MaxLifetime { get; private set; }

        /// <summary>
        /// 表达式的编译结果
        /// </summary>
        public object Get(Expression expression)
        {
            // Kind and text together make the key, so kind 1 with text "a+b" gives "1:a+b" and the
            // same text under another kind is cached separately.
            string key = ((int)expression.CodeKind) + ":" + expression.ExpressionText;
            DateTime now = DateTime.Now;
            lock (this.syncRoot)
            {
                Item item;
                if (this.items.TryGetValue(key, out item) && now - item.Created <= this.MaxLifetime)
                {
                    item.LastUsed = now;
                    return item.Value;
                }
            }
            // Compile runs outside the lock, so a slow compile does not block other readers; two
            // threads may compile the same text, and the later write wins.
            object value = this.Compile(expression);
            lock (this.syncRoot)
            {
                // Eviction is only needed for a key that is new; an expired entry already under
                // the key is replaced in place.
                if (!this.items.ContainsKey(key) && this.items.Count >= this.Capacity)
                {
                    this.Evict(now);
                }
                // If Evict freed no room, this is false and the result is only returned. For
                // example, with Capacity 2 and MinLifetime 10 minutes, two entries both 5 minutes
                // old leave a third expression uncached.
                if (this.items.Count < this.Capacity || this.items.ContainsKey(key))
                {
                    this.items[key] = new Item { Value = value, Created = now, LastUsed = now };
                }
            }
            return value;
        }

        /// <summary>
        /// 编译表达式
        /// </summary>
        protected abstract object Compile(Expression expression);

        /// <summary>
        /// Capacity 2, MinLifetime 10 and MaxLifetime 120 minutes: entry A is 5 minutes old, and
        /// entry B is 30 minutes old and was last used a minute ago. Nothing has expired and A is
        /// too young, so B is removed.
        /// </summary>
        private void Evict(DateTime now)
        {
            List<string> expired = new List<string>();
            string oldestKey = null;
            DateTime oldest = DateTime.MaxValue;
            foreach (KeyValuePair<string, Item> pair in this.items)
            {
                if (now - pair.Value.Created > this.MaxLifetime)
                {
                    expired.Add(pair.Key);
                }
                else if (now - pair.Value.Created >= this.MinLifetime && pair.Value.LastUsed < oldest)
                {
                    oldest = pair.Value.LastUsed;
                    oldestKey = pair.Key;
                }
            }
            foreach (string key in expired)
            {
                this.items.Remove(key);
            }
            // Expired entries, when there are any, are the only ones removed; the least recently
            // used entry is removed only when none have expired.
            if (expired.Count == 0 && oldestKey != null)
            {
                this.items.Remove(oldestKey);
            }
        }
    }
}
