/*
 * Offers the same get, put and clear operations as the area cache helper, but against a
 * KCacheManagerFactory manager fetched on each call for a region named from DBId plus a local
 * suffix. When the factory yields no manager, every operation does nothing or returns default(T).
 * A blank key clears the whole region instead of one entry.
 */
using Kingdee.BOS;
using Kingdee.BOS.Cache;
using Kingdee.BOS.Util;
using System;

namespace IxbeNo.FIN.Core
{
    public class FINLocalCacheCoreManager
    {
        const string FIN_CACHEMANAGER_KEY = "_FIN_LOCALCACHEMANAGER_";

        public static T GetData<T>(Context ctx, string cacheKey)
        {
            T result = default(T);
            string realKey = string.Format("{0}_{1}", ctx.DBId, FIN_CACHEMANAGER_KEY);
            var manager = KCacheManagerFactory.Instance.GetCacheManager(realKey, ctx.DBId);
            if (manager != null)
            {
                var data = manager.Get(cacheKey);
                if (data == null)
                {
                    return result;
                }
                // Unlike the area cache helper, this has no fallback: a stored value that cannot
                // be converted to T throws out of GetData.
                result = (T)Convert.ChangeType(manager.Get(cacheKey), typeof(T));
            }
            return result;
        }

        public static void SetData(Context ctx, string cacheKey, object data)
        {
            string realKey = string.Format("{0}_{1}", ctx.DBId, FIN_CACHEMANAGER_KEY);
            var manager = KCacheManagerFactory.Instance.GetCacheManager(realKey, ctx.DBId);
            if (manager != null)
            {
                manager.Put(cacheKey, data, null);
            }
        }

        public static void ClearCache(Context ctx, string cacheKey = "")
        {
            string realKey = string.Format("{0}_{1}", ctx.DBId, FIN_CACHEMANAGER_KEY);
            var manager = KCacheManagerFactory.Instance.GetCacheManager(realKey, ctx.DBId);
            if (manager != null)
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(cacheKey))
                {
                    manager.ClearRegion();
                }
                else
                {
                    manager.Remove(cacheKey);
                }
            }
        }
    }
}
