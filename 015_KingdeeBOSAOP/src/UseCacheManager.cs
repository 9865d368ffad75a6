/*
 * Clears cached method results written by UseCacheInterceptor. Entries relying on one form sit in
 * a region named by it, and entries relying on several sit in the empty region. ClearCache
 * therefore searches by tag in the regions where the form's entries can be, using the same formId
 * and formId_id tags the interceptor writes.
 */
using Kingdee.BOS.Cache;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.AOP
{
    public class UseCacheManager
    {
        /// <summary>
        /// 清除指定的缓存（按FormId）
        /// </summary>
        /// <param name="ctx">会话上下文</param>
        /// <param name="formId">标识时，名称一律小写</param>
        public static void ClearCache(Context ctx, string formId)
        {
            CacheUtil.ClearCache(ctx.GetAreaCacheKey(), formId);
            // The tag search here covers only the shared empty region.
            ClearRegionCacheByTags(ctx, "", new string[] { formId });
        }

        /// <summary>
        /// 清除指定的缓存（按FormId、基础资料知数据）
        /// </summary>
        /// <param name="ctx">会话上下文</param>
        /// <param name="formId">标识时，名称一律小写</param>
        /// <param name="lstMayCachedRelyData">备注-UseCacheAttribute:(formId,baseDataId)</param>
        public static void ClearCache(Context ctx, string formId, List<string> lstMayCachedRelyData)
        {
            List<string> lstCacheTags = new List<string>();
            lstCacheTags.Add(formId);
            if (lstMayCachedRelyData != null && lstMayCachedRelyData.Count > 0)
            {
                foreach (var item in lstMayCachedRelyData)
                {
                    if (string.IsNullOrWhiteSpace(item))
                    {
                        continue;
                    }

                    // e.g. formId bd_material with ids "100" and "200" adds bd_material_100 and
                    // bd_material_200.
                    lstCacheTags.Add(string.Format("{0}_{1}", formId, item));
                }
            }

            // Both the form's own region and the shared empty region are searched, since either
            // may hold entries carrying these tags.
            ClearRegionCacheByTags(ctx, formId, lstCacheTags.ToArray());
            ClearRegionCacheByTags(ctx, "", lstCacheTags.ToArray());
        }

        private static void ClearRegionCacheByTags(Context ctx, string region, params string[] lstCacheTags)
        {
            IKCacheManager cache = KCacheManagerFactory.Instance.GetCacheManager(region, ctx.GetAreaCacheKey());
            var lstCachedItem = cache.GetByTags(lstCacheTags.ToList(), GetBy.Any);
            if (lstCachedItem != null && lstCachedItem.Count > 0)
            {
                foreach (var item in lstCachedItem)
                {
                    // Each matching entry is cleared by its key within the same region it was
                    // found in.
                    CacheUtil.ClearCache(ctx.GetAreaCacheKey(), region, item.Key);
                }
            }
        }
    }
}
