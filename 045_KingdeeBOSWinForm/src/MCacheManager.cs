/*
 * Process-wide metadata cache that fetches through MetadataServiceProxy and keeps every entry in
 * one concurrent dictionary with case-insensitive keys. UI JSON, list UI JSON and filter metadata
 * are fetched once and then served from memory until cleared. Form and business metadata are
 * revalidated on every hit by asking the service for the current version string and reloading when
 * it differs. Keys are prefixed by kind ("JSON_", "JSONLIST_", "FILTERMETA") or are the bare id or
 * id_layoutViewId, so the bare-id methods share one key space. ClearCache swaps the whole
 * singleton, while ClearCacheByFormId drops a single list entry.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceFacade.PelvaRa.Metadata;
using Kingdee.BOS.Util;
using System;
using System.Collections.Concurrent;

namespace Kingdee.BOS.WinForm
{
    /// <summary>
    /// 元数据缓存管理
    /// 注：一个程序域对应一个客户端
    /// 管理界面、实体等元数据的缓存
    /// 管理对应客户端界面的元数据（这里的客户端，即确定的IP、随机端口）
    /// 管理大型界面的元数据（像单据列表等，已经达到500K以上的界面元数据级别）
    /// </summary>
    public class MCacheManager
    {
        /// <summary>
        /// 元数据缓存前缀关键字
        /// </summary>
        private const String JSONKEY = "JSON_";

        /// <summary>
        /// 元数据缓存前缀关键字
        /// </summary>
        private const String JSONLISTKEY = "JSONLIST_";

        /// <summary>
        /// 过滤器过滤字段的缓存关键字
        /// </summary>
        private const String FILTERMETAKEY = "FILTERMETA";

        /// <summary>
        /// 单例
        /// </summary>
        private static volatile MCacheManager _instance;

        /// <summary>
        /// 获取元数据的代理客户端
        /// </summary>
        private MetadataServiceProxy _metaProxy;

        //引入单级缓存，提高性能
        private ConcurrentDictionary<string, Object> _cacheDictionary;

        /// <summary>
        /// 构造方法
        /// </summary>
        private MCacheManager()
        {
            _metaProxy = new MetadataServiceProxy();

            // Keys compare with CurrentCultureIgnoreCase, so "JSON_abc" and "json_ABC" hit the
            // same entry. Values are stored as object, and each getter casts them back with as.
            _cacheDictionary = new ConcurrentDictionary<string, object>(StringComparer.CurrentCultureIgnoreCase);
        }

        //剔除缓存
        public void ClearCache()
        {
            // Replaces the static instance rather than emptying the dictionary. Later Instance
            // calls get a fresh cache and proxy, but code still holding this object keeps reading
            // its old entries.
            _instance = new MCacheManager();
        }

        /// <summary>
        /// 根据formid清掉列表缓存
        /// </summary>
        /// <param name="formId"></param>
        public void ClearCacheByFormId(string formId)
        {
            /* 缓存满时，强制释放其列表的缓存 */
            string key = JSONLISTKEY + formId;

            // Only the "JSONLIST_" entry is removed; the form's "JSON_" UI entry and any metadata
            // stored under the bare id stay cached.
            if (this._cacheDictionary.ContainsKey(key))
            {
                Object value;
                this._cacheDictionary.TryRemove(key, out value);
            }
        }

        /// <summary>
        /// 获取缓存管理实例（全集）
        /// </summary>
        public static MCacheManager Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both saw null from each building one.
                // The volatile field makes the finished object visible to other threads.
                if (_instance == null)
                {
                    lock (typeof(MCacheManager))
                    {
                        if (_instance == null)
                        {
                            _instance = new MCacheManager();
                        }
                    }
                }
                return _instance;
            }
        }



        /// <summary>
        /// 加载界面元数据
        /// 这里有个优化点，无需每次都加载界面元数据，只需要加载一次，单例化元数据的缓存池（相应的要写好清理方法）
        /// </summary>
        /// <param name="formId">标识</param>  
        /// <returns></returns>
        public JSONObject GetUIMetadata(string formId)
        {
            String key = JSONKEY + formId;

            // A hit returns without contacting the service, so UI JSON is never version-checked;
            // only ClearCache refreshes it.
            if (_cacheDictionary.ContainsKey(key))
            {
                return _cacheDictionary[key] as JSONObject;
            }

            // A fresh proxy is set to JSON format for this call, leaving the shared _metaProxy's
            // settings unchanged.
            var proxy = new MetadataServiceProxy();
            proxy.Format = ServiceFacade.MessageFormats.Json;
            JSONObject result = proxy.GetUIMetadata(formId);

            // The result is stored even when null, and later calls then return that null from the
            // cache.
            _cacheDictionary[key] = result;

            return result;
        }

        /// <summary>
        /// 加载列表界面元数据
        /// GetUIMetadata无法满足客户端的需求，这里的本质是克隆GetUIMetadata(Json级别)
        /// 暂时不确定GetListMetadata应该是什么级别的，GetUIMetadata的优点在于能传输（被序列化），
        /// 很多时候，我们伸手拿来第一件东西是否应该是proto呢？那这样就没有之后的操作的必要性了。
        /// 于是GetListMetadata没必要了，直接处理转换出成最终界面。
        /// </summary>
        /// <param name="formId">标识</param>  
        /// <returns></returns>
        public JSONObject GetListUIMetadata(string formId)
        {
            // The separate prefix lets the same formId hold a UI entry and a list entry side by
            // side.
            String key = JSONLISTKEY + formId;

            if (_cacheDictionary.ContainsKey(key))
            {
                return _cacheDictionary[key] as JSONObject;
            }

            var proxy = new MetadataServiceProxy();
            proxy.Format = ServiceFacade.MessageFormats.Json;
            JSONObject result = proxy.GetListUIMetadata(formId);

            _cacheDictionary[key] = result;

            return result;
        }

        /// <summary>
        /// 加载实体（F7）、基础资料（公式等）、外部服务客户端（元数据级别）
        /// 不加载界面和权限
        /// </summary>
        /// <param name="id">标识</param>
        /// <param name="bRuntime">true运行时、false设计时</param>
        /// <returns></returns>
        public FormMetadata GetFormMetadata(string id, bool bRuntime = true)
        {
            FormMetadata meta;

            // On a miss the metadata is loaded and stored with no version check, costing one
            // service call.
            if (!_cacheDictionary.ContainsKey(id))
            {
                meta = _metaProxy.GetFormMetadata(id, bRuntime);

                _cacheDictionary[id] = meta;

                return meta;
            }

            FormMetadata meta0 = _cacheDictionary[id] as FormMetadata;
            //因为远程客户端是IP级别，提高性能
            String vsersion = _metaProxy.GetFormMetaDataVerion(id);

            // Each hit costs one version call. Versions compare ignoring case, so a cached "A1"
            // checked against "a1" is kept, while "A2" triggers a reload that overwrites the
            // entry.
            if (!StringUtils.EqualsIgnoreCase(meta0.Version, vsersion))
            {
                meta0 = _metaProxy.GetFormMetadata(id, bRuntime);
                _cacheDictionary[id] = meta0;
            }
            return meta0;
        }

        /// <summary>
        /// 根据视图ID加载元数据模型
        /// </summary>
        /// <param name="id">标识</param>
        /// <param name="layoutViewId">视图标识</param>
        /// <param name="bRuntime">true运行时、false设计时</param>
        /// <returns></returns>
        public FormMetadata GetFormMetadata(string id, string layoutViewId, bool bRuntime = true)
        {
            // Each layout view gets its own entry; for example, id "X" with view "V1" gives key
            // "X_V1". The version check still uses the bare id, so a new form version reloads
            // every cached view on its next hit.
            string key = id + "_" + layoutViewId;
            FormMetadata meta;

            if (!_cacheDictionary.ContainsKey(key))
            {
                meta = _metaProxy.GetFormMetadata(id, layoutViewId, bRuntime);

                _cacheDictionary[key] = meta;

                return meta;
            }

            FormMetadata meta0 = _cacheDictionary[key] as FormMetadata;
            //因为远程客户端是IP级别，提高性能
            String vsersion = _metaProxy.GetFormMetaDataVerion(id);

            if (!StringUtils.EqualsIgnoreCase(meta0.Version, vsersion))
            {
                meta0 = _metaProxy.GetFormMetadata(id, layoutViewId, bRuntime);
                _cacheDictionary[key] = meta0;
            }
            return meta0;
        }

        /// <summary>
        /// 加载BaseObject级别的元数据
        /// </summary>
        /// <param name="baseObjectId"></param>
        /// <returns></returns>
        public AbstractBusinessMetadata LoadBaseObjectMetaData(string baseObjectId, bool bLoadSubObject = false)
        {
            AbstractBusinessMetadata meta;

            // bLoadSubObject is not part of the key. Whichever flag filled the entry is what later
            // callers get until the version changes, and the reload then uses the current caller's
            // flag.
            if (!_cacheDictionary.ContainsKey(baseObjectId))
            {
                meta = _metaProxy.LoadBaseObjectMetaData(baseObjectId, bLoadSubObject);

                _cacheDictionary[baseObjectId] = meta;

                return meta;
            }

            AbstractBusinessMetadata meta0 = _cacheDictionary[baseObjectId] as AbstractBusinessMetadata;
            //因为远程客户端是IP级别，提高性能
            String vsersion = _metaProxy.GetFormMetaDataVerion(baseObjectId);

            if (!StringUtils.EqualsIgnoreCase(meta0.Version, vsersion))
            {
                meta0 = _metaProxy.LoadBaseObjectMetaData(baseObjectId, bLoadSubObject);
                _cacheDictionary[baseObjectId] = meta0;
            }
            return meta0;
        }

        /// <summary>
        /// 加载实体、基础资料、服务等
        /// </summary>
        /// <param name="id">标识</param>
        /// <param name="bRuntime">true运行时、false设计时</param>
        /// <returns></returns>
        public AbstractBusinessMetadata Load(string id, bool bRuntime = true)
        {
            AbstractBusinessMetadata meta;

            // Uses the bare id, like GetFormMetadata(id) and LoadBaseObjectMetaData. bRuntime is
            // not in the key, so runtime and design-time requests share one entry.
            if (!_cacheDictionary.ContainsKey(id))
            {
                meta = _metaProxy.Load(id, bRuntime);

                _cacheDictionary[id] = meta;

                return meta;
            }

            AbstractBusinessMetadata meta0 = _cacheDictionary[id] as AbstractBusinessMetadata;
            //因为远程客户端是IP级别，提高性能
            String vsersion = _metaProxy.GetFormMetaDataVerion(id);

            if (!StringUtils.EqualsIgnoreCase(meta0.Version, vsersion))
            {
                meta0 = _metaProxy.Load(id, bRuntime);
                _cacheDictionary[id] = meta0;
            }
            return meta0;
        }

        /// <summary>
        /// 根据视图模板ID加载元数据
        /// </summary>
        /// <param name="id">标识</param>
        /// <param name="layoutViewId">视图标识</param>
        /// <param name="bRuntime">true运行时、false设计时</param>
        /// <returns></returns>
        public AbstractBusinessMetadata Load(string id, string layoutViewId, bool bRuntime = true)
        {
            // Uses the same id_layoutViewId key as the layout overload of GetFormMetadata, so the
            // two overloads read each other's entries.
            string key = id + "_" + layoutViewId;
            AbstractBusinessMetadata meta;

            if (!_cacheDictionary.ContainsKey(key))
            {
                meta = _metaProxy.Load(id, layoutViewId, bRuntime);

                _cacheDictionary[key] = meta;

                return meta;
            }

            AbstractBusinessMetadata meta0 = _cacheDictionary[key] as AbstractBusinessMetadata;
            //因为远程客户端是IP级别，提高性能
            String vsersion = _metaProxy.GetFormMetaDataVerion(id);

            if (!StringUtils.EqualsIgnoreCase(meta0.Version, vsersion))
            {
                meta0 = _metaProxy.Load(id, layoutViewId, bRuntime);
                _cacheDictionary[key] = meta0;
            }
            return meta0;
        }

        /// <summary>
        /// 获取过滤器实体的缓存关键字
        /// </summary>
        /// <param name="typeId"></param>
        /// <returns></returns>
        public FilterMetaData GetFilterMetaData(string typeId)
        {
            // A null or empty typeId maps to plain "FILTERMETA", while "T" maps to "FILTERMETA_T".
            // The typeId itself, empty or not, is still what the service receives.
            string cacheKey = ObjectUtils.IsNullOrEmpty(typeId) ? FILTERMETAKEY : FILTERMETAKEY + "_" + typeId;
            FilterMetaData filterMetaData;

            if (!_cacheDictionary.ContainsKey(cacheKey))
            {
                //调用了远程客户端，根据form的typeId来获取，而不是通过UI的MetaData去获取
                filterMetaData = _metaProxy.GetFilterMetaData(typeId);
                _cacheDictionary[cacheKey] = filterMetaData;

                return filterMetaData;
            }

            // Filter metadata has no version check, so a cached entry lives until ClearCache.
            return _cacheDictionary[cacheKey] as FilterMetaData;
        }
    }
}
