/*
 * Stateless forwarders to CacheUtil, addressed by area, region and key. The Context overloads use
 * the context's DBId as the area, so a call with a context and a call with ctx.DBId as a string
 * reach the same entries. A null context throws on the DBId access.
 */
namespace Kingdee.BOS.Core.BosCache
{
    public abstract class AbstractCache
    {
        /// <summary>
        /// 取值
        /// </summary>
        /// <param name="area"></param>
        /// <param name="region"></param>
        /// <param name="strCacheKey">字段Key</param>
        /// <returns>缓存对象，不存在或者Cache服务不存在则返回null</returns>
        public virtual object GetCache(string area, string region, string strCacheKey)
        {

            return Kingdee.BOS.Util.CacheUtil.GetCache(area, region, strCacheKey);
        }

        public virtual object GetCache(Context ctx, string region, string strCacheKey)
        {
            return Kingdee.BOS.Util.CacheUtil.GetCache(ctx.DBId, region, strCacheKey);
        }

        public virtual void SetCache(Context ctx, string region, string strCacheKey, object obj)
        {
            // Writes under ctx.DBId, so GetCache(ctx, region, key) reads the value back.
            Kingdee.BOS.Util.CacheUtil.SetCache(ctx.DBId, region, strCacheKey, obj);
        }

        /// <summary>
        /// 写值
        /// </summary>
        /// <param name="strCacheKey">key标识</param>
        public virtual void SetCache(string area, string region, string strCacheKey, object obj)
        {
            Kingdee.BOS.Util.CacheUtil.SetCache(area, region, strCacheKey, obj);
        }

        /// <summary>
        /// 清除区域
        /// </summary>
        public virtual void ClearCache(Context ctx)
        {
            // Passes an empty region string, the same call shape ClearAreaCache uses for an
            // explicit area.
            Kingdee.BOS.Util.CacheUtil.ClearCache(ctx.DBId, string.Empty);
        }

        /// <summary>
        /// 清除某个Area缓存 区域
        /// </summary>
        public virtual void ClearAreaCache(string area)
        {
            Kingdee.BOS.Util.CacheUtil.ClearCache(area, string.Empty);
        }


        /// <summary>
        /// 清除某个区域的缓存
        /// </summary>
        /// <param name="region">区域</param>
        public virtual void ClearCache(string area, string region)
        {
            // The region-level and key-level clears differ only in whether a key is passed
            // through.
            Kingdee.BOS.Util.CacheUtil.ClearCache(area, region);
        }


        /// <summary>
        /// 清除key
        /// </summary>
        /// <param name="key">key标识</param>
        public virtual void ClearCache(string area, string region, string key)
        {
            Kingdee.BOS.Util.CacheUtil.ClearCache(area, region, key);
        }
    }
}
