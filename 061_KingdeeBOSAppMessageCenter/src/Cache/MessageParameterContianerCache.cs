/*
 * Implements the parameter cache over a ConcurrentDictionary supplied by the caller, so instances
 * that wrap the same dictionary see each other's values.
 */
using System.Collections.Concurrent;

namespace Kingdee.BOS.App.MessageCenter.Cache
{
    /// <summary>
    /// 消息缓存信息
    /// </summary>
    public class MessageParameterContianerCache : IMessageParameterCache
    {
        /// <summary>
        /// The dictionary is not owned by this instance, so ClearAllParamter empties it for every
        /// wrapper that shares it.
        /// </summary>
        private ConcurrentDictionary<string, string> _container;
        public MessageParameterContianerCache(ConcurrentDictionary<string, string> container)
        {
            _container = container;
        }

        public string GetParameterValue(long userId, string parameterName)
        {
            string key = GetCacheKey(userId, parameterName);
            return GetParaValue(key);
        }

        public void SetParamter(long userId, string parameterName, string parameterValue)
        {
            string key = GetCacheKey(userId, parameterName);
            SetParaValue(key, parameterValue);
        }

        /// <summary>
        /// Returns null for a missing key, the same result as when no value has been set.
        /// </summary>
        public string GetParaValue(string key)
        {
            string value = null;
            if (_container.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }

        /// <summary>
        /// Replaces an existing entry by removing it first and then adding, because TryAdd alone
        /// would leave the old value in place.
        /// </summary>
        public void SetParaValue(string key, string strValue)
        {
            string oldValue = null;
            if (_container.TryGetValue(key, out oldValue))
            {
                _container.TryRemove(key, out oldValue);
            }

            _container.TryAdd(key, strValue);
        }

        public void ClearParamter(long userId, string parameterName)
        {
            string Key = this.GetCacheKey(userId, parameterName);
            string Value = null;
            this._container.TryRemove(Key, out Value);
        }

        public void ClearAllParamter()
        {
            this._container.Clear();
        }

        protected string GetCacheKey(long userId, string parameterName)
        {
            return string.Format("{0}{1}{2}", "MSGUserParameter", userId, parameterName);
        }
    }
}
