/*
 * Map from string keys to values, shareable across threads, in which keys that differ only by case
 * are the same entry; it wraps a ConcurrentDictionary with invariant-culture case-insensitive
 * comparison.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core
{
    /// <summary>
    /// 忽略大小写的字典集合容器，并实现线程安全
    /// </summary>
    public class DictionaryIgnoreCaseContianer<TValue>
    {
        private ConcurrentDictionary<string, TValue> _dctItems;
        public DictionaryIgnoreCaseContianer()
        {
            // With this comparer Key and KEY refer to one entry.
            _dctItems = new ConcurrentDictionary<string, TValue>(StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// 元素是否存在Key键
        /// </summary>
        public bool ContainsKey(string key)
        {
            return _dctItems.ContainsKey(key);
        }
        /// <summary>
        /// 尝试取与 key相关的值
        /// </summary>
        public bool TryGetValue(string key, out TValue val)
        {
            return _dctItems.TryGetValue(key, out val);
        }
        /// <summary>
        /// 添加容器成员值，如果Key已存在，则返回失败
        /// </summary>
        /// <returns>成功返回True，如果Key已存在，或因为其他线程同时改变了容器内容，则返回失败</returns>
        internal bool TryAdd(string key, TValue val)
        {
            // Returns false when the key is already present, checked first and again inside
            // TryAdd, so an existing value is never overwritten.
            return (!_dctItems.ContainsKey(key) && _dctItems.TryAdd(key, val));
        }

        /// <summary>
        /// 元素数目
        /// </summary>
        public int Count
        {
            get { return _dctItems.Count; }
        }
        
        /// <summary>
        /// 获取容器内所有元素Key键列表
        /// </summary>
        public List<string> GetKeys()
        {
            // Returns a new list, so later changes to the container do not alter it.
            return _dctItems.Keys.ToList();
        }
    }
}
