/*
 * Wraps a cache manager scoped to one area and one region, where the region is the runtime type's
 * full name, optionally followed by a region suffix the caller supplies. Every write tags its
 * entry with that region string, and the bulk readers fetch entries back by the same tag, so they
 * see only what this class's writes stored. Each call asks the factory for a manager. When none is
 * available, the call does nothing, or returns null or an empty result.
 */
using Kingdee.BOS.Cache;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.BosCache
{
    public class AbstractAreaCache
    {
        public virtual string Area { get; set; }
        protected virtual string Region { get; set; }

        protected virtual string Tag { get; set; }

        /// <summary>
        /// GetType() yields the runtime subclass, so two subclasses given the same region string
        /// still get distinct regions. For example, a class A.B.PriceCache with region "org" gets
        /// "A.B.PriceCache_org" as both Region and Tag.
        /// </summary>
        public AbstractAreaCache(string area, string region)
        {
            this.Area = area;
            //缓存区域
            this.Region = this.GetType().FullName + "_" + region;
            // 设置缓存标识，分区即可，同一区域的缓存，都带这个分区作为标识
            this.Tag = Region;
        }

        /// <summary>
        /// Same as the constructor above but without the suffix, so Region and Tag both equal the
        /// subclass's full name.
        /// </summary>
        public AbstractAreaCache(string area)
        {
            this.Area = area;
            //缓存区域
            this.Region = this.GetType().FullName;
            // 设置缓存标识，分区即可，同一区域的缓存，都带这个分区作为标识
            this.Tag = Region;
        }
        /// <summary>
        /// 取值
        /// </summary>
        /// <param name="strCacheKey">字段Key</param>
        /// <returns>缓存对象，不存在或者Cache服务不存在则返回null</returns>
        public virtual object GetCache(string strCacheKey)
        {
            IKCacheManager m = GetCacheManager();
            // A null manager makes the lookup return null, the same result as a missing key.
            if (m != null)
            {
                return m.Get(strCacheKey);
            }
            return null;
        }

        /// <summary>
        /// 取值
        /// </summary>
        /// <param name="strCacheKey">key标识</param>
        /// <returns>缓存对象，不存在或者Cache服务不存在则返回null</returns>
        public virtual T GetCache<T>(string strCacheKey) where T:class 
        {
            IKCacheManager m = GetCacheManager();
            if (m != null)
            {
                return m.Get<T>(strCacheKey);
            }
            return null;
        }

        /// <summary>
        /// 写值
        /// </summary>
        /// <param name="strCacheKey">key标识</param>
        public virtual void SetCache(string strCacheKey, object obj)
        {
            IKCacheManager m = GetCacheManager();
            if (m != null)
            {
                // Attaching Tag is what lets GetKeyValues and GetItems find this entry later.
                m.Set(strCacheKey, obj, new List<string> { this.Tag });
            }
        }

        /// <summary>
        /// 清除key
        /// </summary>
        /// <param name="key">key标识</param>
        public virtual void ClearCache(string key)
        {
            IKCacheManager m = GetCacheManager();
            if (m != null)
            {
                m.Remove(new List<string>() { key });
            }
        }

        /// <summary>
        /// 清除区域
        /// </summary>
        public virtual void ClearRegionCache()
        {
            IKCacheManager m1 = GetCacheManager();
            if (m1 != null)
            {
                // Clears the region the manager was created for; ClearCache() below runs the same
                // call.
                m1.ClearRegion();
            }
        }

        /// <summary>
        /// 清除区域
        /// </summary>
        public virtual void ClearCache()
        {
            IKCacheManager m = GetCacheManager();
            if (m != null)
            {
                m.ClearRegion();
            }
        }

        /// <summary>
        /// 获取Key->Value对
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, object> GetKeyValues()
        {
            IKCacheManager m = GetCacheManager();
            if (m != null)
            {
                var cacheObjects = m.GetByTags(new List<string>() { this.Tag }, GetBy.Tag);
                // ToDictionary throws if the tagged entries repeat a key.
                return cacheObjects.ToDictionary(c => c.Key, c => c.Value);
            }
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// 根据泛型类进行查找
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public Dictionary<string, T> GetKeyValues<T>() where T : class
        {
            IKCacheManager m = GetCacheManager();
            if (m != null)
            {
                var cacheObjects = m.GetByTags(new List<string>() { this.Tag }, GetBy.Tag);
                // Values that are not of type T become null entries rather than being dropped.
                // With no manager this overload returns null, unlike the non-generic overload,
                // which returns an empty dictionary.
                return cacheObjects.ToDictionary(c=>c.Key,c=>c.Value as T);
            }
            return null;
        }

        /// <summary>
        /// 根据泛型类型查找
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public List<T> GetItems<T>() where T : class
        {
            IKCacheManager m = GetCacheManager();
            if (m != null)
            {
                var cacheObjects = m.GetByTags(new List<string>() { this.Tag }, GetBy.Tag);
                var list = new List<T>();
                T item;
                foreach (var cacheObject in cacheObjects)
                {
                    item = cacheObject.Value as T;
                    // Values that are null or not of type T are skipped, so the list can be
                    // shorter than the number of tagged entries.
                    if (item != null)
                    {
                        list.Add(item);
                    }
                }
                return list;
            }
            return null;
        }

        /// <summary>
        /// 得到CacheService管理器
        /// </summary>
        /// <returns></returns>
        public IKCacheManager GetCacheManager()
        {
            // The manager is looked up on every call and never stored, so each public method uses
            // whatever the factory returns for this Region and Area at that moment.
            IKCacheManager m = RCacheManagerFactory.Instance.GetCacheManager(this.Region, Area);
            return m;
        }
    }
}
