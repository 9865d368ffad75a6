using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core
{
    /// <summary>
    /// 字符串容器（忽略大小写），用来缓存不重复的字符串
    /// </summary>
    public class HasetIgnoreCaseContianer
    {
        private ConcurrentDictionary<string, string> _dctItems;

        /// <summary>
        /// 指定的字符串是否包含在容器内
        /// </summary>
        /// <param name="item">The value to test</param>
        /// <returns>True if item is found; otherwise false</returns>
        public bool Contains(string item)
        {
            return _dctItems.ContainsKey(item);
        }

        /// <summary>
        /// 忽略大小写的哈希集合
        /// </summary>
        public HasetIgnoreCaseContianer()
        {
            // Strings are matched with the invariant culture, ignoring case. The first spelling
            // added is the one kept and returned by GetItems.
            _dctItems = new ConcurrentDictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        }
        /// <summary>
        /// 添加一个新的字符串，如果添加成功，则返回True
        /// </summary>
        internal bool TryAdd(string item)
        {
            // A duplicate, differing only in case, returns false. When two threads add the same
            // string, only one gets true.
            return (!_dctItems.ContainsKey(item) && _dctItems.TryAdd(item, item));
        }

        /// <summary>
        /// 获取全部哈希成员列表
        /// </summary>
        public List<string> GetItems()
        {
            // This returns a snapshot copy of the stored strings.
            return _dctItems.Keys.ToList();
        }

        /// <summary>
        /// 获取集合内元素数目
        /// </summary>
        public int Count
        {
            get { return _dctItems.Count; }
        }
    }
}
