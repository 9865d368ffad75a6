/*
 * Keeps dynamic range schemes in one private list, in the order they were added, and finds the
 * scheme that covers a given cell. GetByRowColumn scans that list, and RemoveByRowColumn reuses it
 * to drop the match. Add, Remove, the indexer and both enumerators work on the same list directly.
 * Nothing checks for overlapping or duplicate schemes, so lookups depend on insertion order.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.Model
{
    /// <summary>
    /// 动态范围方案组
    /// </summary>
    [Serializable]
    public class KDDynamicRangeSchemeGroup : IEnumerable<KDDynamicRangeScheme>
    {
        //动态范围方案组object内部使用
        private List<KDDynamicRangeScheme> _itemGroup = new List<KDDynamicRangeScheme>();

        public KDDynamicRangeSchemeGroup()
        {
        }

        public int Count { get { return _itemGroup.Count; } }

        /// <summary>
        /// 添加指定的动态范围方案
        /// </summary>
        /// <param name="item"></param>
        public void Add(KDDynamicRangeScheme item)
        {
            _itemGroup.Add(item);
        }

        public void Add(List<KDDynamicRangeScheme> items)
        {
            _itemGroup.AddRange(items);
        }

        /// <summary>
        /// Index-based removal goes straight to List.RemoveAt, so an index outside 0..Count-1
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public void Remove(int i)
        {
            _itemGroup.RemoveAt(i);
        }

        public void Remove(KDDynamicRangeScheme item)
        {
            _itemGroup.Remove(item);
        }

        /// <summary>
        /// Returns the first scheme in insertion order whose row and column bounds both contain the
        /// cell, or null when none does; with overlapping schemes, a later one covering the same
        /// cell is never returned.
        /// </summary>
        public KDDynamicRangeScheme GetByRowColumn(int rowIndex, int columnIndex)
        {
            KDDynamicRangeScheme dynamicRangeItem = null;
            foreach (KDDynamicRangeScheme item in this._itemGroup)
            {
                // Bounds are inclusive at both ends: a scheme spanning rows 2 to 5 and columns 1
                // to 3 matches cell (5, 3) but not cell (6, 3).
                if (item.StartRowIndex <= rowIndex && item.EndRowIndex >= rowIndex &&
                    item.StartColumnIndex <= columnIndex && item.EndColumnIndex >= columnIndex)
                {
                    dynamicRangeItem = item;
                    break;
                }
            }
            return dynamicRangeItem;
        }

        /// <summary>
        /// Removes only the scheme GetByRowColumn finds, so at most one scheme goes per call even
        /// when several cover the cell.
        /// </summary>
        public bool RemoveByRowColumn(int rowIndex, int columnIndex)
        {
            KDDynamicRangeScheme item = GetByRowColumn(rowIndex, columnIndex);
            if (item != null)
            {
                _itemGroup.Remove(item);
                return true;
            }
            else
            {
                return false;
            }
        }

        public KDDynamicRangeScheme this[int i]
        {
            get { return _itemGroup[i]; }
        }

        /// <summary>
        /// Iterates the underlying list, so adding or removing schemes during a foreach makes the
        /// list enumerator throw.
        /// </summary>
        public IEnumerator<KDDynamicRangeScheme> GetEnumerator()
        {
            foreach (KDDynamicRangeScheme entry in this._itemGroup)
            {
                yield return entry;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (KDDynamicRangeScheme entry in this._itemGroup)
            {
                yield return entry;
            }
        }
    }
}
