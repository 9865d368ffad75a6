using System;
using System.Collections.Concurrent;


namespace Kingdee.BOS.Core.Permission.Concurrent
{
    /// <summary>
    /// 线程安全的字典
    /// 增加几个操作方法
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    [Serializable]
    public class ConcurrentDictionaryExtend<TKey, TValue> : ConcurrentDictionary<TKey, TValue> 
    {
        /// <summary>
        /// 根据 key 获取值
        /// </summary>
        /// <param name="key">键</param>
        /// <returns>如果存在对应的值，则返回 对应的值  如果不存在，则返回类型 TValue 的默认值</returns>
        public TValue GetValue(TKey key)
        {
            // Missing keys give default(TValue), which is null for reference types. Callers cannot
            // tell a missing key from a stored null.
            TValue val;
            if(TryGetValue(key, out val)) return val;
            return default(TValue);
        }

        /// <summary>
        /// 添加或替代元素到字典
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="val">值</param>
        public void Set(TKey key, TValue val)
        {
            // The indexer adds or replaces the value atomically.
            this[key] = val;
        }
    }
}
