/*
 * Holds adjustment rows for report items. Each AdjustEntry pairs a report item and a data type
 * with an amount for this adjustment, a running total, a delete flag and a parent item.
 * AdjustEntryCollection keeps the entries in a private list in insertion order. Entries can be
 * added singly or in a batch, read back by index, or enumerated. Both enumerators walk the same
 * list, so adding entries during a foreach makes the list's enumerator throw
 * InvalidOperationException.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.BusinessClass
{
    [Serializable]
    public class AdjustEntry
    {
        public long RptItemId
        {
            get;
            set;
        }

        public string RptItemNumber
        {
            get;
            set;
        }

        public long ItemDataTypeId
        {
            get;
            set;
        }

        public string ItemDataTypeNumber
        {
            get;
            set;
        }

        /// <summary>
        /// 公式key
        /// </summary>
        public string ItemFormulaKey
        {
            get
            {
                // Joins the two numbers with a colon. For example, RptItemNumber "A01" and
                // ItemDataTypeNumber "B2" give "A01:B2". A null part formats as an empty string,
                // so two nulls give ":".
                return string.Format("{0}:{1}", RptItemNumber, ItemDataTypeNumber);
            }
        }

        /// <summary>
        /// 本次调整数
        /// </summary>
        public decimal ThisTimeAjustAmount
        {
            get;
            set;
        }


        /// <summary>
        /// 累计调整数
        /// </summary>
        public decimal TotalAdjustAmount
        {
            get;
            set;
        }

        /// <summary>
        /// 是否需要删除
        /// </summary>
        public bool NeedDelete
        {
            get;
            set;
        }

        /// <summary>
        /// 父级表项ID
        /// </summary>
        public long ParentRptItemId
        {
            get;
            set;
        }

        /// <summary>
        /// 父级表项编码
        /// </summary>
        public string ParentRptItemNumber
        {
            get;
            set;
        }
    }

    [Serializable]
    public class AdjustEntryCollection : IEnumerable<AdjustEntry>
    {
        public int Count
        {
            get
            {
                return _adjustEntries.Count;
            }
        }

        /// <summary>
        /// Created once per instance and never reassigned; Count, the indexer and both enumerators
        /// all read this one list.
        /// </summary>
        private List<AdjustEntry> _adjustEntries = new List<AdjustEntry>();

        public AdjustEntryCollection()
        {
        }

        public void Add(AdjustEntry item)
        {
            _adjustEntries.Add(item);
        }

        public void Add(List<AdjustEntry> items)
        {
            // AddRange appends the batch after the existing entries in its given order and throws
            // ArgumentNullException when items is null.
            _adjustEntries.AddRange(items);
        }

        public AdjustEntry this[int i]
        {
            get
            {
                // An index outside 0..Count-1 throws ArgumentOutOfRangeException from the list.
                // The indexer has no setter, so entries are replaced only by mutating the returned
                // object.
                return _adjustEntries[i];
            }
        }

        public IEnumerator<AdjustEntry> GetEnumerator()
        {

            foreach (var item in _adjustEntries)
            {
                yield return item;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {

            foreach (var item in _adjustEntries)
            {
                yield return item;
            }
        }
    }
}
