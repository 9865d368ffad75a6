/*
 * Holds a table of objects whose rows are added on demand. Column objects live in one growing
 * list. Each row lives in a second list as an object array with one slot per column plus a
 * trailing slot for a per-row object. The column count must be fixed through setColCount before
 * any row exists, because every row array is sized from it when the row is created. setCell,
 * setRow and the getSure methods create missing rows up to the requested index, while getCell,
 * getRow and getCells expect the row to exist already. MergingGrid overrides the three virtual
 * cell methods to add merged blocks on top of this storage.
 */
using System;
using System.Collections;
using System.Text;
using Kingdee.BOS.PrintModel.ReportOne.Form.Engine.X.Common;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Form.Engine.X.Common
{
    /**
     * 自动生长的格子趋近模型。
     * 用来初步的定义表格的格子，没有合并的能力
     */
    public class AutoGrowGrid : IGrid
    {
        /// <summary>
        /// A live view over the grid's rows. Count reads the current row count, and enumeration
        /// yields each row's trailing row object through getRow, in index order.
        /// </summary>
        private class RowsIterator : ICollection
        {
            private AutoGrowGrid autoGrowGrid;
            private int rowIdx = 0;
            public RowsIterator(AutoGrowGrid autoGrowGrid)
            {
                this.autoGrowGrid = autoGrowGrid;
            }

            public void CopyTo(Array array, int index)
            {
                throw new NotSupportedException();
            }

            public int Count
            {
                get
                {
                    return autoGrowGrid.rows.Count;
                }
            }

            public bool IsSynchronized
            {
                get { return true; }
            }

            public object SyncRoot
            {
                get { return false; }
            }

            /// <summary>
            /// Yields getRow values, so a row that was never given a row object produces null.
            /// </summary>
            public System.Collections.IEnumerator GetEnumerator()
            {
                while (rowIdx < autoGrowGrid.rows.Count)
                {
                    yield return autoGrowGrid.getRow(rowIdx);
                    rowIdx++;
                }
            }
        }
        /// <summary>
        /// Enumerates cells row by row, left to right, through the virtual getCell, so a subclass's
        /// unwrapping applies. Row and column counts are read again on every loop test, so rows
        /// appended during enumeration are also visited. rowIdx and colIdx are not used here;
        /// MergingCellsIterator writes its current position into them.
        /// </summary>
        public class CellsIterator : IEnumerable
        {
            private AutoGrowGrid autoGrowGrid;
            protected int rowIdx = 0;
            protected int colIdx = -1;

            public CellsIterator(AutoGrowGrid autoGrowGrid)
            {
                this.autoGrowGrid = autoGrowGrid;
            }

            public System.Collections.IEnumerator GetEnumerator()
            {
                for (int row = 0; row < autoGrowGrid.getRowCount(); row++)
                {
                    for (int col = 0; col < autoGrowGrid.getColCount(); col++)
                    {
                        yield return autoGrowGrid.getCell(row, col);
                    }
                }
            }
        }

        /// <summary>
        /// Sizes every row array as colCount + 1 and gives the index of the row-object slot. It is
        /// changed only through setColCount.
        /// </summary>
        private int colCount = 0;
        /// <summary>
        /// Holds one object per column after setColCount; getColCount reports the size of this
        /// list.
        /// </summary>
        private AutoGrowList cols = new AutoGrowList();
        /// <summary>
        /// Each entry is an object[] of length colCount + 1. For colCount 3, slots 0 to 2 hold
        /// cells and slot 3 holds the row object.
        /// </summary>
        private AutoGrowList rows = new AutoGrowList();

        public AutoGrowGrid()
        {
        }


        public int getColCount()
        {
            return cols.Count;
        }

        /// <summary>
        /// Throws once any row exists, because existing row arrays were sized from the old count
        /// and their row-object slot would no longer sit at index colCount. The column list is
        /// padded with nulls or truncated to exactly x entries.
        /// </summary>
        public void setColCount(int x)
        {
            if (rows.Count > 0)
                throw new Exception(ResManager.LoadKDString("行已经存在，不能改变列数！", "002024030006787", SubSystemType.BOS, new object[0]));
            colCount = x;
            cols.setSize(x);
        }

        /// <summary>
        /// Reads straight from the list, so an index at or past the list's size throws from
        /// ArrayList.
        /// </summary>
        public object getCol(int colIdx)
        {
            return cols[colIdx];
        }

        /// <summary>
        /// Pads the column list with nulls when colIdx is past its end.
        /// </summary>
        public void setCol(int colIdx, object col)
        {
            cols.set(colIdx, col);
        }


        public int getRowCount()
        {
            return rows.Count;
        }

        /// <summary>
        /// Only grows the grid. With 2 rows, x = 5 calls ensureCells(4), which appends rows 2, 3
        /// and 4. An x at or below the current count, including zero or a negative number, changes
        /// nothing.
        /// </summary>
        public void setRowCount(int x)
        {
            if (x > 0)
                ensureCells(x - 1);
        }

        /// <summary>
        /// Checks only the upper bound against colCount, so a negative index fails later on array
        /// access. Without this check, colIdx == colCount would silently reach the row-object slot.
        /// </summary>
        private void checkColIndex(int colIdx)
        {
            if (colIdx >= colCount)
                throw new Exception("Column Index: " + colIdx + ", Size: " + colCount);
        }

        /// <summary>
        /// Throws from ArrayList when rowIdx is not an existing row; nothing is created.
        /// </summary>
        private object[] getCells(int rowIdx)
        {
            return (object[])(rows[rowIdx]);
        }

        /// <summary>
        /// Appends rows, each a new array of colCount + 1 nulls, until rowIdx exists, then returns
        /// that row's array. For example, with 2 rows, ensureCells(3) adds rows 2 and 3.
        /// </summary>
        private object[] ensureCells(int rowIdx)
        {
            int rowSize = rows.Count;
            if (rowIdx >= rowSize)
            {
                for (int i = rowSize; i <= rowIdx; i++)
                    rows.Add(new object[colCount + 1]);
            }
            return (object[])rows[rowIdx];
        }

        /// <summary>
        /// The row object sits at index colCount of the row array, one past the last cell.
        /// </summary>
        public object getRow(int rowIdx)
        {
            return getCells(rowIdx)[colCount];
        }

        /// <summary>
        /// Works like getRow but creates any missing rows first, so a row beyond the end reads as
        /// null and the grid grows to include it.
        /// </summary>
        public object getSureRow(int rowIdx)
        {
            return ensureCells(rowIdx)[colCount];
        }

        public void setRow(int rowIdx, object obj)
        {
            ensureCells(rowIdx)[colCount] = obj;
        }

        /// <summary>
        /// Always appends at the end and returns the new index, which equals the row count before
        /// the call.
        /// </summary>
        public int addRow(object obj)
        {
            object[] rowContext = new object[colCount + 1];
            rowContext[colCount] = obj;
            rows.Add(rowContext);
            return rows.Count - 1;
        }

        /// <summary>
        /// Returns the raw slot; the row must already exist. MergingGrid overrides this to unwrap
        /// merged blocks.
        /// </summary>
        public virtual object getCell(int rowIdx, int colIdx)
        {
            checkColIndex(colIdx);
            return getCells(rowIdx)[colIdx];
        }

        /// <summary>
        /// Creates rows up to rowIdx before reading, so a read past the end returns null and leaves
        /// the grid taller.
        /// </summary>
        public virtual object getSureCell(int rowIdx, int colIdx)
        {
            checkColIndex(colIdx);
            return ensureCells(rowIdx)[colIdx];
        }

        /// <summary>
        /// Grows rows as needed; only the column index is bounded, by colCount.
        /// </summary>
        public virtual void setCell(int rowIdx, int colIdx, object obj)
        {
            checkColIndex(colIdx);
            ensureCells(rowIdx)[colIdx] = obj;
        }

        /// <summary>
        /// Builds a text dump with a header of row and column counts, then a line of column objects
        /// where a null column prints as _j_. After that comes one line per row: the row object
        /// followed by each cell tagged with its column index.
        /// </summary>
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            int rowsSize = getRowCount();
            int colsSize = getColCount();

            sb.Append("GRID: ");
            sb.Append(rowsSize);
            sb.Append("rows, ");
            sb.Append(colsSize);
            sb.Append("cols\r\n");

            sb.Append("COLUMNS: ");
            sb.Append("\t");
            for (int j = 0; j < colsSize; j++)
            {
                sb.Append("[");
                sb.Append(j);
                sb.Append("]=");
                Object colObj = getCol(j);
                if (colObj != null)
                {
                    sb.Append(colObj);
                }
                else
                {
                    sb.Append("_");
                    sb.Append(j);
                    sb.Append("_");
                }
                sb.Append("\t");
            }
            sb.Append("\r\n");
            for (int i = 0; i < rowsSize; i++)
            {
                sb.Append("[");
                sb.Append(i);
                sb.Append("]=");
                sb.Append(getRow(i));

                sb.Append(":");
                for (int j = 0; j < colsSize; j++)
                {
                    sb.Append("\t|");
                    sb.Append(j);
                    sb.Append("| ");
                    Object obj = getCell(i, j);
                    if (obj != null)
                        sb.Append(obj);
                }
                sb.Append("\r\n");
            }
            return sb.ToString();
        }

        public ICollection iterateRows()
        {
            return new RowsIterator(this);
        }

        /// <summary>
        /// Returns the grid's own column list rather than a copy, so changes made through it change
        /// the grid's columns.
        /// </summary>
        public ICollection iterateCols()
        {
            return cols;
        }

        public CellsIterator iterateCells()
        {
            return new CellsIterator(this);
        }
    }
}
