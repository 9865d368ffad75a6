/*
 * Adds three helpers. A Distinct overload wraps the key selector in CommonEqualityComparer, so a
 * later item is dropped when its key matches an earlier one. A dictionary clear first sets every
 * value to its default. A get-or-create lookup inserts a new value when the key is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace IxbeNo.FIN.Core.Extensions
{
    public static class DistinctExtensions
    {
        /// <summary>
        /// Distinct一个参数
        /// </summary>
        public static IEnumerable<T> Distinct<T, TV>(this IEnumerable<T> source, Func<T, TV> keySelector)
        {
            return source.Distinct(new CommonEqualityComparer<T, TV>(keySelector));
        }

        /// <summary>
        /// 释放到key对应的value的引用
        /// </summary>
        public static void RemoveDicValue<TKey, TValue>(this Dictionary<TKey, TValue> dicValues)
        {
            // Keys are snapshotted into a list so that the indexer writes below do not run while
            // the same dictionary is being enumerated.
            List<TKey> lstRemoveKey = dicValues.Select(o => o.Key).ToList();
            foreach (var removeKey in lstRemoveKey)
            {
                dicValues[removeKey] = default(TValue);
            }
            dicValues.Clear();
        }

        public static K GetDictValue<T, K>(this Dictionary<T, K> dicts, T key) where K : new()
        {
            if (!dicts.ContainsKey(key))
            {
                // A missing key gets a fresh K from its parameterless constructor, and that value
                // is stored so later lookups find it.
                dicts[key] = new K();
            }
            return dicts[key];
        }
    }
}
