/*
 * Represents one sheet row as a sparse array of cells kept sorted by each cell's IntMark, capped
 * at KDSheet.COL_MAX. The row's own IntMark is its row number, so the row can sit in another
 * sorted array of the same kind. GetCell finds or creates cells through the base class search. The
 * column-range Insert and Remove methods shift or drop cells and queue every affected cell into
 * the sheet's Dependents before and after the change. Two nested iterators walk the row by array
 * position, either over all cells in a column range or skipping those with empty content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.SyveDor.Util;
using System.Collections;

namespace Kingdee.BOS.SyveDor.Model
{
    /// <summary>
    /// 报表行
    /// </summary>
    public class KDRow : AbstractIntMarkArray, IIntMarkEntry
    {
        private KDSheet _sheet;

        private string _style;

        private float _height;

        private bool _visiable;

        private int _row;

        /// <summary>
        /// A new row starts visible and takes the sheet's current default row height; later changes
        /// to the sheet default do not reach existing rows.
        /// </summary>
        public KDRow(KDSheet sheet, int row)
            : base()
        {
            _sheet = sheet;
            _row = row;

            _visiable = true;

            _height = sheet.DefRowHeight;
        }

        /// <summary>
        /// A miss leaves Search's negative encoded insertion point in pos, which is passed
        /// unchanged to Insert(KDCell, int), because that overload decodes it.
        /// </summary>
        public KDCell GetCell(int col, bool bCreatIfEmpty)
        {
            KDCell ret = null;
            int pos = Search(col);
            if (pos >= 0)
            {
                ret = (KDCell)_array[pos];
            }
            else if (bCreatIfEmpty)
            {
                // Creating a cell also makes sure its column object exists on the sheet.
                ret = KDCell.GetNewCell(this, _sheet.GetColumn(col, KDSheet.CREATE));
                this.Insert(ret, pos);
            }
            return ret;
        }

        public KDCell GetAt(int index)
        {
            return (KDCell)_array[index];
        }

        public bool IsEmpty()
        {
            return IsEmptyContent();
        }

        public bool IsEmptyContent()
        {
            return this.Size == 0;
        }

        public new string ToString()
        {
            return KDSheet.GetRowName(_row, 0, true, true);
        }

        /// <summary>
        /// 获取单元格迭代器
        /// </summary>
        /// <param name="col"></param>
        /// <param name="col2"></param>
        /// <param name="bDescend"></param>
        /// <param name="forContentCell"></param>
        /// <returns></returns>
        public ICellsIterator GetCellsIterator(int col, int col2, bool bDescend, bool forContentCell)
        {
            if (forContentCell)
            {
                return new ContentCellsIterator(this, col, col2, bDescend);
            }
            else
            {
                return new CellsIterator(this, col, col2, bDescend);
            }
        }

        public KDSheet GetSheet()
        {
            return _sheet;
        }

        public int IntMark
        {
            get { return _row; }
            set { _row = value; }
        }

        /// <summary>
        /// 获取行号
        /// </summary>
        public int GetRow()
        {
            return _row;
        }

        /// <summary>
        /// Caps the column marks this row accepts, and so the array capacity, at KDSheet.COL_MAX.
        /// </summary>
        protected override int GetIndexLimit()
        {
            return KDSheet.COL_MAX;
        }

        public string Style
        {
            get { return _style; }
            set { _style = value; }
        }

        public float Height
        {
            get { return _height; }
            set { _height = value; }
        }

        public bool Visiable
        {
            get { return _visiable; }
            set { _visiable = value; }
        }

        public KDCell Insert(KDCell cll)
        {
            return (KDCell)base.Insert(cll);
        }

        /// <summary>
        /// 在指定列插入单元格
        /// </summary>
        public void InsertCell(KDCell cll, int col)
        {
            if (cll == null)
            {
                return;
            }
            // Binds the cell to the sheet column before inserting, so the sorted insert places it
            // by that column.
            cll.SetColObject(_sheet.GetColumn(col, true));
            this.Insert(cll);
        }

        public int Insert(IIntMarkEntry[] aIns)
        {
            return base.Insert(aIns);
        }

        /// <summary>
        /// Queues every cell from column from onward into the sheet's dependents before shifting,
        /// because their positions may change. Cells the base shift pushes past COL_MAX come back
        /// in eRet and are flagged Deleted. Cells now found in from..to then have their queued flag
        /// reset and are queued again.
        /// </summary>
        public IIntMarkEntry[] Insert(int from, int to, bool updateIntMark)
        {
            Dependents deps = _sheet.GetDeps();

            ICellsIterator it = GetCellsIterator(from, GetIndexLimit(), false, false);
            while (it.MoveNext())
            {
                ((KDCell)it.Current).Queue(deps);
            }

            IIntMarkEntry[] eRet = base.Insert(from, to, updateIntMark);
            if (eRet != null)
            {
                for (int i = 0; i < eRet.Length; i++)
                {
                    ((KDCell)eRet[i]).Deleted = true;
                }
            }

            it = GetCellsIterator(from, to, false, false);
            while (it.MoveNext())
            {
                KDCell cll = (KDCell)it.Current;
                cll.SetQueued(false);
                cll.Queue(deps);
            }
            return eRet;
        }

        /// <summary>
        /// Returns null at once when from lies beyond the last occupied column, since no cell can
        /// be affected.
        /// </summary>
        public IIntMarkEntry[] Remove(int from, int to, bool updateIntMark)
        {
            if (from > GetMaxIntMark()) //指定范围内无Cell，
            {
                return null;
            }

            Dependents deps = _sheet.GetDeps();
            ICellsIterator it = GetCellsIterator(from, GetIndexLimit(), false, false);
            while (it.MoveNext())
            {
                ((KDCell)it.Current).Queue(deps);
            }

            IIntMarkEntry[] eRet = base.Remove(from, to, updateIntMark);
            if (eRet != null)
            {
                for (int i = 0; i < eRet.Length; i++)
                {
                    KDCell cll = (KDCell)eRet[i];
                    cll.Deleted = true;
                }
            }

            // With shifted marks, requeuing starts only when a cell sits exactly at column from
            // after the shift; otherwise Search is negative and this loop is skipped.
            if (updateIntMark)
            {
                int pos = Search(from);
                if (pos >= 0)
                {
                    for (; pos < _count; pos++)
                    {
                        KDCell cll = GetAt(pos);
                        cll.SetQueued(false);
                        cll.Queue(deps);
                    }
                }
            }
            else
            {
                it = GetCellsIterator(from, to, KDSheet.ASCENT, false);
                while (it.MoveNext())
                {
                    KDCell cll = (KDCell)it.Current;
                    cll.SetQueued(false);
                    cll.Queue(deps);
                }
            }

            return eRet;
        }

        /// <summary>
        /// Wraps CellsIterator over the same range and skips cells whose IsEmptyContent is true;
        /// Reset is not supported and throws.
        /// </summary>
        internal class ContentCellsIterator : ICellsIterator
        {
            private KDRow.CellsIterator _cells;
            private KDCell _cll;
            private KDRow _row;

            internal ContentCellsIterator(KDRow row, int col, int col2, bool bDescend)
            {
                this._row = row;
                init(col, col2, bDescend);
            }

            private void init(int col, int col2, bool bDescend)
            {
                this._cells = new KDRow.CellsIterator(_row, col, col2, bDescend);
            }

            private void getNextCell()
            {
                this._cll = null;
                while (_cells.MoveNext())
                {
                    this._cll = (KDCell)_cells.Current;
                    if (!_cll.IsEmptyContent) break;
                    this._cll = null;
                }
            }

            public bool MoveNext()
            {
                getNextCell();
                return _cll != null;
            }

            public object Current
            {
                get { return _cll; }
            }

            public void Reset()
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        /// <summary>
        /// Walks the row by array position, not column number, so only existing cells are visited,
        /// in ascending or descending column order.
        /// </summary>
        internal class CellsIterator : ICellsIterator
        {
            private int _c;

            private int _c2;

            private KDCell _cll;

            private bool _bDescend;

            private KDRow _row;

            internal CellsIterator(KDRow row, int col, int col2, bool bDescend)
            {
                // A negative column leaves the fields at their defaults; the first MoveNext then
                // moves _c to 1, which is past _c2 of 0, so nothing is yielded.
                if (col < 0 || col2 < 0)
                {
                    return;
                }
                this._row = row;
                this._bDescend = bDescend;
                int _c1 = Math.Min(col, col2);
                int _c2 = Math.Max(col, col2);

                // _c starts one step before the first position to visit, because MoveNext advances
                // before reading. With marks [1,4,7] and columns 2..7 ascending, _c is 0 and _c2
                // is 2, so MoveNext yields positions 1 and 2 (columns 4 and 7). Descending, _c is
                // 3 and _c2 is 1, which yields positions 2 and 1.
                this._c = row.GetProperPos(bDescend ? _c2 : _c1, bDescend) + (bDescend ? 1 : -1);
                this._c2 = row.GetProperPos(bDescend ? _c1 : _c2, !bDescend);
            }

            public bool MoveNext()
            {
                _c += (_bDescend ? -1 : 1);

                _cll = null;
                if (_bDescend ? _c >= _c2 : _c <= _c2)
                {
                    _cll = _row.GetAt(_c);
                }
                return _cll != null;
            }

            public object Current
            {
                get { return _cll; }
            }

            public void Reset()
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }
    }
}
