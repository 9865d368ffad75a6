/*
 * Keeps property descriptors in a dictionary keyed by field key with case-insensitive ordinal
 * comparison, so "FYear" and "fyear" name the same entry. Enumeration, the int indexer, First,
 * Last, Values and Keys all follow the dictionary's own order. Values and Keys return new copies
 * built with ToList and ToArray, so changing those copies does not change the collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    [Serializable]
    public class GARTEDORPropertyDescCollection : IEnumerable<GARTEDORPropertyDescBase>
    {
        public GARTEDORPropertyDescCollection()
        {
            // The case-insensitive comparer applies to every lookup: Add, Remove, ContainsKey and
            // the string indexer.
            _collection = new Dictionary<string, GARTEDORPropertyDescBase>(StringComparer.OrdinalIgnoreCase);
        }

        public int Count
        {
            get
            {
                return _collection.Count;
            }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the key already exists under any letter
        /// case, and ArgumentNullException for a null key.
        /// </summary>
        public void Add(string fieldKey, GARTEDORPropertyDescBase desc)
        {
            _collection.Add(fieldKey, desc);
        }

        /// <summary>
        /// Removing a key that is not present does nothing and raises no error.
        /// </summary>
        public void Remove(string fieldKey)
        {
            _collection.Remove(fieldKey);
        }

        /// <summary>
        /// Enumerable.First throws InvalidOperationException when the collection is empty.
        /// </summary>
        public KeyValuePair<string, GARTEDORPropertyDescBase> First()
        {
            return Enumerable.First<KeyValuePair<string, GARTEDORPropertyDescBase>>(_collection);
        }

        /// <summary>
        /// Enumerable.Last walks every entry and throws InvalidOperationException on an empty
        /// collection.
        /// </summary>
        public KeyValuePair<string, GARTEDORPropertyDescBase> Last()
        {
            return Enumerable.Last<KeyValuePair<string, GARTEDORPropertyDescBase>>(_collection);
        }

        public IEnumerator<GARTEDORPropertyDescBase> GetEnumerator()
        {
            foreach (GARTEDORPropertyDescBase desc in _collection.Values)
            {
                yield return desc;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public GARTEDORPropertyDescBase this[string fieldKey]
        {
            get
            {
                // A missing key throws KeyNotFoundException, so call ContainsKey first when
                // absence is possible.
                return _collection[fieldKey];
            }
        }

        public GARTEDORPropertyDescBase this[int index]
        {
            get
            {
                // ElementAt walks the values on each call, so a loop over indexes takes quadratic
                // time; an index outside 0 to Count-1 throws ArgumentOutOfRangeException.
                return _collection.Values.ElementAt(index);
            }
        }

        public List<GARTEDORPropertyDescBase> Values
        {
            get
            {
                return Enumerable.ToList<GARTEDORPropertyDescBase>(_collection.Values);
            }
        }

        public string[] Keys
        {
            get
            {
                return Enumerable.ToArray<string>(_collection.Keys);
            }
        }

        public bool ContainsKey(string key)
        {
            return _collection.ContainsKey(key);
        }

        private readonly Dictionary<string, GARTEDORPropertyDescBase> _collection;
    }
}
