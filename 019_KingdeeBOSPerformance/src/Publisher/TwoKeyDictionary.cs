using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Performance.Publisher
{
    /// <summary>
    /// A dictionary that contains two keys and values.
    /// 一个包含了两个键和值的字典
    /// </summary>
    /// <typeparam name="TKey1">Type of first key.</typeparam>
    /// <typeparam name="TKey2">Type of second key.</typeparam>
    /// <typeparam name="TValue">Type of Value.</typeparam>
    public class TwoKeyDictionary<TKey1, TKey2, TValue> : IEnumerable<TValue>
    {
        /// <summary>
        /// The container that stores these values.
        /// </summary>
        private List<TValue> values = new List<TValue>();

        /// <summary>
        /// Map key1 to an index和一个索引的集合
        /// </summary>
        private Dictionary<TKey1, Tuple<TKey2, int>> key1Values = new Dictionary<TKey1, Tuple<TKey2, int>>();

        /// <summary>
        /// Map key2 to an index.和一个索引的集合
        /// </summary>
        private Dictionary<TKey2, Tuple<TKey1, int>> key2Values = new Dictionary<TKey2, Tuple<TKey1, int>>();

        /// <summary>
        /// Lock object.
        /// </summary>
        private readonly object sync = new object();

        /// <summary>
        /// The count of the container.
        /// </summary>
        public int Count
        {
            // Number of stored values. This read is not taken under the lock.
            get
            {
                return this.values.Count;
            }
        }

        /// <summary>
        /// Remove a value by keys.
        /// </summary>
        /// <param name="key1">First key.</param>
        /// <param name="key2">Second key.</param>
        /// <returns>Removed or not.</returns>
        public bool RevomeByKeys(TKey1 key1, TKey2 key2)
        {
            bool result = false;

            lock (this.sync)
            {
                if (this.key1Values.ContainsKey(key1) && this.key2Values.ContainsKey(key2))
                {
                    Tuple<TKey2, int> tuple = this.key1Values[key1];
                    this.key1Values.Remove(key1);
                    this.key2Values.Remove(key2);
                    this.RemoveAtIndex(tuple.Item2);
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Remove a value by first key.
        /// </summary>
        /// <param name="key1">First key.</param>
        /// <returns>Removed or not.</returns>
        public bool RevomeByKey1(TKey1 key1)
        {
            bool result = false;

            lock (this.sync)
            {
                Tuple<TKey2, int> tuple;
                if (this.key1Values.TryGetValue(key1, out tuple))
                {
                    this.key1Values.Remove(key1);
                    this.key2Values.Remove(tuple.Item1);
                    this.RemoveAtIndex(tuple.Item2);
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Remove a value by second key.
        /// </summary>
        /// <param name="key2">Second key.</param>
        /// <returns>Removed or not.</returns>
        public bool RevomeByKey2(TKey2 key2)
        {
            bool result = false;

            lock (this.sync)
            {
                Tuple<TKey1, int> tuple;
                if (this.key2Values.TryGetValue(key2, out tuple))
                {
                    this.key2Values.Remove(key2);
                    this.key1Values.Remove(tuple.Item1);
                    this.RemoveAtIndex(tuple.Item2);
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Removes the value at index and shifts the stored indexes of the later values down by one.
        /// </summary>
        private void RemoveAtIndex(int index)
        {
            this.values.RemoveAt(index);
            foreach (var pair in this.key1Values.Where(p => p.Value.Item2 > index).ToList())
                this.key1Values[pair.Key] = new Tuple<TKey2, int>(pair.Value.Item1, pair.Value.Item2 - 1);
            foreach (var pair in this.key2Values.Where(p => p.Value.Item2 > index).ToList())
                this.key2Values[pair.Key] = new Tuple<TKey1, int>(pair.Value.Item1, pair.Value.Item2 - 1);
        }

        /// <summary>
        /// Add a value.
        /// </summary>
        /// <param name="key1">First key.</param>
        /// <param name="key2">Second key.</param>
        /// <param name="value">Value.</param>
        /// <returns>Always false.</returns>
        public bool Add(TKey1 key1, TKey2 key2, TValue value)
        {
            bool result = false;

            lock (this.sync)
            {
                try
                {
                    if (!this.key1Values.ContainsKey(key1) && !this.key2Values.ContainsKey(key2))
                    {
                        // The new value's index equals the count taken before the add.
                        int index = this.values.Count;
                        this.values.Add(value);
                        this.key1Values.Add(key1, new Tuple<TKey2, int>(key2, index));
                        this.key2Values.Add(key2, new Tuple<TKey1, int>(key1, index));
                    }
                }
                catch
                {
                }
            }

            return result;
        }

        /// <summary>
        /// If contains a first key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool ContainsKey1(TKey1 key)
        {
            // These lookups and the indexers below read without the lock, so they are not
            // synchronised with concurrent Add or Remove calls.
            return this.key1Values.ContainsKey(key);
        }

        /// <summary>
        /// If contains a second key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool ContainsKey2(TKey2 key)
        {
            return this.key2Values.ContainsKey(key);
        }

        /// <summary>
        /// Try getting the Value by first key.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValueBykey1(TKey1 key, out TValue value)
        {
            bool result = false;

            Tuple<TKey2, int> tuple;
            if (this.key1Values.TryGetValue(key, out tuple))
            {
                value = this.values[tuple.Item2];
                result = true;
            }
            else
            {
                value = default(TValue);
            }

            return result;
        }

        /// <summary>
        /// Try getting the Value by second key.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValueBykey2(TKey2 key, out TValue value)
        {
            bool result = false;

            Tuple<TKey1, int> tuple;
            if (this.key2Values.TryGetValue(key, out tuple))
            {
                value = this.values[tuple.Item2];
                result = true;
            }
            else
            {
                value = default(TValue);
            }

            return result;
        }

        /// <summary>
        /// Indexer that using first key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public TValue this[TKey1 key]
        {
            get
            {
                Tuple<TKey2, int> tuple;
                if (this.key1Values.TryGetValue(key, out tuple))
                {
                    return this.values[tuple.Item2];
                }
                else
                {
                    // A missing key returns default(TValue), so null cannot be told apart from a
                    // stored null.
                    return default(TValue);
                }
            }
        }

        /// <summary>
        /// Indexer that using second key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public TValue this[TKey2 key]
        {
            get
            {
                Tuple<TKey1, int> tuple;
                if (this.key2Values.TryGetValue(key, out tuple))
                {
                    return this.values[tuple.Item2];
                }
                else
                {
                    return default(TValue);
                }
            }
        }

        /// <summary>
        /// Gets enumerator.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<TValue> GetEnumerator()
        {
            // Enumerates the list directly without the lock, so a concurrent Add or Remove
            // invalidates the enumerator.
            return this.values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.values.GetEnumerator();
        }
    }
}
