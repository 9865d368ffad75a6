/*
 * Holds manual-adjustment amounts keyed by an item key, and a serializable collection of them. The
 * collection appends items in order to a private list and returns them by index, by count or
 * through enumeration.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.BusinessClass
{
    [Serializable]
    public class ManualAdjustOriginalItem
    {
        public string ItemKey { get; set; }

        public decimal FAmount { get; set; }
    }

    [Serializable]
    public class ManualAdjustOriginalItemCollection : IEnumerable<ManualAdjustOriginalItem>
    {
        /// <summary>
        /// Keeps insertion order, and Add(List) appends the whole batch after any items already
        /// held.
        /// </summary>
        List<ManualAdjustOriginalItem> _manualAdjustOriginalItems = new List<ManualAdjustOriginalItem>();

        public ManualAdjustOriginalItemCollection()
        {
        }

        public void Add(ManualAdjustOriginalItem item)
        {
            _manualAdjustOriginalItems.Add(item);
        }

        public void Add(List<ManualAdjustOriginalItem> items)
        {
            _manualAdjustOriginalItems.AddRange(items);
        }

        /// <summary>
        /// Valid indexes run from 0 to Count-1; any other index makes the list throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public ManualAdjustOriginalItem this[int i]
        {
            get { return _manualAdjustOriginalItems[i]; }
        }

        public int Count
        {
            get { return _manualAdjustOriginalItems.Count; }
        }

        #region IEnumerable Members

        /// <summary>
        /// Yields lazily from the live list, so adding items during a foreach makes the next step
        /// throw InvalidOperationException.
        /// </summary>
        public IEnumerator<ManualAdjustOriginalItem> GetEnumerator()
        {
            foreach (ManualAdjustOriginalItem item in _manualAdjustOriginalItems)
            {
                yield return item;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (ManualAdjustOriginalItem item in _manualAdjustOriginalItems)
            {
                yield return item;
            }
        }

        #endregion

    }
}
