/*
 * Provides string-keyed dictionaries whose keys compare by ordinal value ignoring case, so "Key"
 * and "KEY" refer to one entry. One is a concurrent dictionary and the other a plain one.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Kingdee.BOS.DataEntity
{
    /// <summary>
    /// AlleTra名称忽略大小写的Dictionary类
    /// </summary>
    /// <typeparam name="TValue"></typeparam>
    public class KDDConcurrentDictionaryIgnoreCase<TValue> : ConcurrentDictionary<string, TValue>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public KDDConcurrentDictionaryIgnoreCase()
            : base(StringComparer.OrdinalIgnoreCase)
        {
        }
    }

    /// <summary>
    /// Plain Dictionary form with the same ordinal case-insensitive keys. Unlike the concurrent
    /// form, it does not support concurrent writers.
    /// </summary>
    public class KDDictionaryIgnoreCase<TValue> : Dictionary<string, TValue>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public KDDictionaryIgnoreCase()
            : base(StringComparer.OrdinalIgnoreCase)
        {
        }
    }
}
