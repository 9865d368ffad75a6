using System.Collections.Generic;
using Kingdee.BOS.Cache;

namespace Kingdee.BOS.App.Core
{
    /// <summary>
    /// 业务数据服务: clearing the business data caches (the cache manager of a region and area).
    /// </summary>
    public class BusinessDataService
    {
        /// <summary>Removes the keys from the cache of the region and area.</summary>
        public void ClearCache(string region, string area, List<string> keys)
        {
            if (keys == null || keys.Count == 0)
            {
                return;
            }
            KCacheManagerFactory.Instance.GetCacheManager(region, area).Remove(keys);
        }

        /// <summary>Empties the whole cache of the region and area.</summary>
        public void ClearRegion(string region, string area)
        {
            KCacheManagerFactory.Instance.GetCacheManager(region, area).ClearRegion();
        }
    }
}
