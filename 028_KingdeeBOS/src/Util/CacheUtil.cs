/*
 * Static helpers over KCacheManagerFactory for reading, writing and clearing cache entries, plus
 * builders for keys and region names. Every call fetches the manager for the given pair from the
 * factory instance, so nothing is held here between calls. The methods take the area first and the
 * region second, but GetCacheManager receives them in the opposite order. Callers must keep this
 * order when adding overloads.
 */
using System;
using System.Collections;
using System.Linq;
using Kingdee.BOS.Cache;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 缓存工具：按范围（area）和区域（region）取缓存管理器存取
    /// </summary>
    public static class CacheUtil
    {
        public static object GetCache(string area, string region, string key)
        {
            // Arguments are passed to GetCacheManager as region first, then area.
            return KCacheManagerFactory.Instance.GetCacheManager(region, area).Get(key);
        }

        /// <summary>
        /// 以区域的默认时间缓存
        /// </summary>
        public static bool SetCache(string area, string region, string key, object value)
        {
            return KCacheManagerFactory.Instance.GetCacheManager(region, area).Put(key, value);
        }

        public static bool SetCache(string area, string region, string key, object value, TimeSpan expiration)
        {
            return KCacheManagerFactory.Instance.GetCacheManager(region, area).Put(key, value, expiration);
        }

        public static bool ClearCache(string area, string region, string key)
        {
            return KCacheManagerFactory.Instance.GetCacheManager(region, area).Remove(key);
        }

        /// <summary>
        /// 清除整个缓存区域
        /// </summary>
        public static bool ClearCache(string area, string region)
        {
            return KCacheManagerFactory.Instance.GetCacheManager(region, area).ClearRegion();
        }

        /// <summary>
        /// 方法缓存的键：方法名加各参数的文本，以下划线连接
        /// </summary>
        public static string GetKey(string methodName, IEnumerable arguments)
        {
            // Each argument becomes its ToString text, and null becomes "null". For example,
            // "Load" with arguments [1, null, "x"] gives "Load_1_null_x". A null argument list
            // gives "Load_".
            string args = arguments == null ? string.Empty : string.Join("_", arguments.Cast<object>().Select(a => a == null ? "null" : a.ToString()));
            return methodName + "_" + args;
        }

        /// <summary>
        /// 类型的缓存区域名：类型全名（点换成下划线）
        /// </summary>
        public static string GetRegionByType(string typeFullName)
        {
            // For example, "A.B.C" gives "A_B_C", and a null name gives an empty region name.
            return (typeFullName ?? string.Empty).Replace(".", "_");
        }

        public static void WriteExceptionLog(Exception ex)
        {
            // Logs under the category "KCache", using the exception's message as the log text.
            Logger.Error("KCache", ex.Message, ex);
        }
    }
}
