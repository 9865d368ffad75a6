/*
 * A string-keyed object store contract with add, lookup, removal and enumeration of all entries;
 * each mutating call reports success as a bool.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    /// <summary>
    /// GlobalCacheManager 的缓存提供者
    /// </summary>
    public interface ICacheProvider
    {
        bool TryAdd(string key, object value);

        bool TryGet(string key, out object value);

        bool Remove(string key);

        IEnumerable<KeyValuePair<string, object>> GetEnumerable();
    }
}
