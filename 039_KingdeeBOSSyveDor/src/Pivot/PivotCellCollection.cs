/*
 * Stores one pivot row's cells in a dictionary keyed by column position, so each position holds at
 * most one cell.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.Pivot
{
    /// <summary>
    /// The cells of one pivot row, keyed by their column (XPosition) within the range.
    /// </summary>
    [Serializable]
    public class PivotCellCollection : IEnumerable<PivotCell>
    {
        private Dictionary<int, PivotCell> _cells = new Dictionary<int, PivotCell>();

        public int Count
        {
            get { return this._cells.Count; }
        }

        public PivotCell this[int xPosition]
        {
            // A missing position throws KeyNotFoundException, so check ContainsKey first. The
            // setter may store a cell under a key other than its XPosition.
            get { return this._cells[xPosition]; }
            set { this._cells[xPosition] = value; }
        }

        public void Add(PivotCell cell)
        {
            // An existing cell at the same XPosition is replaced, not rejected.
            this._cells[cell.XPosition] = cell;
        }

        public bool ContainsKey(int xPosition)
        {
            return this._cells.ContainsKey(xPosition);
        }

        public IEnumerator<PivotCell> GetEnumerator()
        {
            // Dictionary enumeration order is not guaranteed to follow XPosition, so sort the
            // cells when column order matters.
            return this._cells.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
