/*
 * Stores a list of records, each naming an item and data type by number, a report dimension, a
 * year and period, a difference amount and an ItemFormulaAdrr string. CauseRecalItemCollection
 * works the same way as AdjustEntryCollection: it adds one record or a batch to a private list,
 * reads records by index and enumerates them in insertion order.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.BusinessClass
{
    [Serializable]
    public class CauseRecalItem
    {
        public string ItemNumber
        {
            get;
            set;
        }

        public string ItemDataTypeNumber
        {
            get;
            set;
        }

        public string RptDimension
        {
            get;
            set;
        }

        public int Year
        {
            get;
            set;
        }

        public int Period
        {
            get;
            set;
        }

        public decimal DiffAmount
        {
            get;
            set;
        }

        public string ItemFormulaAdrr
        {
            get;
            set;
        }
    }

    [Serializable]
    public class CauseRecalItemCollection : IEnumerable<CauseRecalItem>
    {
        public int Count
        {
            get
            {
                return _causeRecalItemEntries.Count;
            }
        }

        /// <summary>
        /// The only storage, created with the instance; Count and both enumerators read it
        /// directly.
        /// </summary>
        private List<CauseRecalItem> _causeRecalItemEntries = new List<CauseRecalItem>();

        public CauseRecalItemCollection()
        {
        }

        public void Add(CauseRecalItem item)
        {
            _causeRecalItemEntries.Add(item);
        }

        public void Add(List<CauseRecalItem> items)
        {
            // Appends in the batch's order; a null list makes AddRange throw
            // ArgumentNullException.
            _causeRecalItemEntries.AddRange(items);
        }

        public CauseRecalItem this[int i]
        {
            get
            {
                // Throws ArgumentOutOfRangeException for an index outside 0..Count-1, and has no
                // setter.
                return _causeRecalItemEntries[i];
            }
        }

        public IEnumerator<CauseRecalItem> GetEnumerator()
        {
            foreach (var item in _causeRecalItemEntries)
            {
                yield return item;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (var item in _causeRecalItemEntries)
            {
                yield return item;
            }
        }
    }
}
