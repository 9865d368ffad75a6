/*
 * Thin wrapper over ConcurrentDictionary for the call-stack caches. Get returns default, which is
 * null for reference types, on a miss, and callers read that as "not cached yet".
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Kingdee.BOS.CallStack
{
    public class ConcurrentDictionaryContianer<TKey, TEntity>
    {
        private ConcurrentDictionary<TKey, TEntity> _items;

        public ConcurrentDictionaryContianer()
        {
            _items = new ConcurrentDictionary<TKey, TEntity>();
        }

        /// <summary>
        /// A null key makes ConcurrentDictionary throw ArgumentNullException.
        /// </summary>
        public TEntity Get(TKey key)
        {
            TEntity entity;
            if (_items.TryGetValue(key, out entity))
            {
                return entity;
            }
            return default(TEntity);
        }

        /// <summary>
        /// Removes any stored entry first, so the new entity replaces an existing one instead of
        /// being rejected by TryAdd.
        /// </summary>
        public void AddOrUpdate(TKey key, TEntity entity)
        {
            TEntity value;
            if (_items.TryGetValue(key, out value))
            {
                _items.TryRemove(key, out value);
            }
            _items.TryAdd(key, entity);
        }

        public void Clear()
        {
            _items.Clear();
        }
    }
}
