using System;
using System.Collections.Concurrent;


namespace Kingdee.BOS.Core.Permission.Concurrent
{
    /// <summary>
    /// 线程安全的字典
    /// 增加几个操作方法
    /// </summary>
    [Serializable]
    public class ConcurrentStringDictionaryPermission<TValue> : ConcurrentDictionary<string, TValue>
    {
        /// <summary>
        /// 构造
        /// </summary>
        public ConcurrentStringDictionaryPermission() : base(StringComparer.InvariantCultureIgnoreCase) { }

        /// <summary>
        /// 根据 key 获取值
        /// </summary>
        /// <param name="key">键</param>
        /// <returns>如果存在对应的值，则返回 对应的值  如果不存在，则返回类型 TValue 的默认值</returns>
        public TValue GetValue(string key)
        {
            // Keys compare with InvariantCultureIgnoreCase from the base constructor. A missing
            // key returns default(TValue).
            TValue val;
            if(TryGetValue(key, out val)) return val;
            return default(TValue);
        }

        /// <summary>
        /// 添加或替代元素到字典
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="val">值</param>
        public void Set(string key, TValue val)
        {
            // The indexer adds or replaces the value atomically.
            this[key] = val;
        }
    }
}
