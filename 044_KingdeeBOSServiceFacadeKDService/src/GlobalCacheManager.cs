/*
 * Process-wide key/value store: GlobalCacheManager exposes static add, get, remove and enumerate
 * calls that forward to one ICacheProvider, set in the static constructor to a DictonaryCache
 * backed by a ConcurrentDictionary, so all callers in the process share the same entries.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using System.Collections.Concurrent;
using Kingdee.BOS.Cache;
using Kingdee.BOS;

namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    public class GlobalCacheManager
    {
        static GlobalCacheManager()
        {
            // The static constructor runs once before first use, so the provider exists before any
            // static member forwards to it.
            cacheProvider = new DictonaryCache();
        }

        private static ICacheProvider cacheProvider { get; set; }

        public static void Clear()
        {

        }

        /// <summary>
        /// 不覆盖
        /// </summary>
        public static bool TryAdd(string key, object value)
        {
            // When the key already exists this returns false and the stored value is left
            // unchanged.
            return cacheProvider.TryAdd(key, value);
        } 

        public static bool TryGet(string key, out object value)
        {
            return cacheProvider.TryGet(key, out value);
        }

        public static bool Remove(string key)
        {
            return cacheProvider.Remove(key);
        }

        public static IEnumerable<KeyValuePair<string, object>> GetEnumerable()
        {
            return cacheProvider.GetEnumerable();
        }

    }

    public class DictonaryCache : ICacheProvider
    {
        /// <summary>
        /// Static, so every DictonaryCache instance reads and writes the same dictionary.
        /// </summary>
        private static ConcurrentDictionary<string, object> dicts = new ConcurrentDictionary<string, object>();

        public bool TryAdd(string key, object value)
        {
            return dicts.TryAdd(key, value);
        }

        public bool TryGet(string key, out object value)
        {
            return dicts.TryGetValue(key, out value);
        }

        public bool Remove(string key)
        {
            object value;
            return dicts.TryRemove(key, out value);
        }

        public IEnumerable<KeyValuePair<string, object>> GetEnumerable()
        {
            // Enumerating a ConcurrentDictionary does not throw if other threads change it
            // meanwhile, and those changes may or may not appear in the enumeration.
            return dicts.AsEnumerable();
        }
    }

}
