/*
 * Reads, writes and clears values in the shared area cache under a region key built from the
 * context's DBId plus a fixed suffix, so entries of different data centers are kept apart. GetData
 * returns default(T) when nothing is stored. ClearCache drops the whole region when the key is
 * blank, and one entry otherwise.
 */
using Kingdee.BOS;
using Kingdee.BOS.Util;
using System;

namespace IxbeNo.FIN.Core
{
    public static class FINCacheCoreManager
    {
        const string FIN_CACHEMANAGER_KEY = "_FIN_CACHEMANAGER_";

        public static T GetData<T>(Context ctx, string cacheKey)
        {
            T result = default(T);
            //为保证数据的隔离性，需要添加数据中心标识和FINCACHEMANAGER标志
            string realKey = string.Format("{0}_{1}", ctx.DBId, FIN_CACHEMANAGER_KEY);
            var obj = CacheUtil.GetCache(ctx.GetAreaCacheKey(), realKey, cacheKey);
            if (obj == null)
            {
                //缓存中无数据，返回默认值
                return result;
            }
            try
            {
                //防止数据类型不一致导致转换报错
                if (obj is IConvertible)
                {
                    // ChangeType lets a stored number be read as another type, e.g.
                    // GetData<string> on a stored 5 gives "5".
                    result = (T)Convert.ChangeType(obj, typeof(T));
                }
                else
                {
                    result = (T)obj;
                }
            }
            catch (Exception)
            {
                // A failed conversion also returns default(T), so a miss and a type mismatch look
                // the same to the caller.
                return result;
            }
            return result;
        }

        public static void SetData(Context ctx, string cacheKey, object data)
        {
            string realKey = string.Format("{0}_{1}", ctx.DBId, FIN_CACHEMANAGER_KEY);
            CacheUtil.SetCache(ctx.GetAreaCacheKey(), realKey, cacheKey, data);
        }
        /// <summary>
        /// 根据Key清除缓存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="cacheKey"></param>
        public static void ClearCache(Context ctx, string cacheKey = "")
        {
            //为保证数据的隔离性，需要添加数据中心标识和FINCACHEMANAGER标志
            string realKey = string.Format("{0}_{1}", ctx.DBId, FIN_CACHEMANAGER_KEY);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(cacheKey))
            {
                CacheUtil.ClearCache(ctx.GetAreaCacheKey(), realKey);
            }
            else
            {
                CacheUtil.ClearCache(ctx.GetAreaCacheKey(), realKey, cacheKey);
            }
        }
    }
}
