/*
 * Lazily filters a sequence to the first item of each key, keeping the original order.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 集合查询工具
    /// </summary>
    public static class LinqUtil
    {
        /// <summary>
        /// 按键去重：每个键保留第一项，保持原顺序
        /// </summary>
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            HashSet<TKey> keys = new HashSet<TKey>();
            foreach (TSource item in source)
            {
                // HashSet.Add returns false for a key already seen, which skips later duplicates;
                // each enumeration starts with a new set.
                if (keys.Add(keySelector(item)))
                {
                    yield return item;
                }
            }
        }
    }
}
