/*
 * Keeps a grid of row heights and column widths, a sparse map of StyleCell objects keyed by row
 * and column, and a list of merged rectangles, and sizes its canvas from that grid. addRow,
 * addColumn, setColumnWidth and setRowHeight recompute the canvas width and height after each
 * change; setRows and setColumns swap the arrays without doing so. Merging a rectangle drops every
 * stored cell inside it except the top-left one, so cells stored before a merge survive only at
 * its anchor. Drawing goes through the TableCellView installed by UpdateView.
 */
namespace Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component
{
    using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.View;
    using System;
    using System.Collections;

    public class TableCell : Canvas
    {
        /// <summary>
        /// Defaults used by the constructor, addRow and addColumn; they are static fields, so a
        /// change affects every table created or grown afterwards.
        /// </summary>
        public static int DEFAULT_ROW_HEIGHT = 20;
        public static int DEFAULT_COLUMN_WIDTH = 70;
        private float[] columns;
        private float[] rows;
        /// <summary>
        /// Sparse storage: keys come from getCellsHashKey and values are StyleCell objects;
        /// positions never set have no entry.
        /// </summary>
        private System.Collections.Hashtable cells;
        /// <summary>
        /// Created on first use by getMerges and null until then, which getMerge treats as having
        /// no merges.
        /// </summary>
        private Merges merges;
        private bool isgrid = true;

        /// <summary>
        /// Fills every row and column with the defaults but does not size the canvas; that happens
        /// on the first call to updateWidthHeight. Example: new TableCell(3, 2) gives rows {20, 20,
        /// 20} and columns {70, 70}.
        /// </summary>
        public TableCell(int rowCount, int colCount)
        {
            this.columns = new float[colCount];
            this.rows = new float[rowCount];
            for (int i = 0; i < this.columns.Length; i++)
            {
                this.columns[i] = DEFAULT_COLUMN_WIDTH;
            }
            for (int j = 0; j < this.rows.Length; j++)
            {
                this.rows[j] = DEFAULT_ROW_HEIGHT;
            }
            this.cells = new System.Collections.Hashtable();
        }
        /// <summary>
        /// Arrays can't grow in place, so the rows are copied into an array one longer, a
        /// default-height row is appended and the canvas is resized. Stored cells keep their keys.
        /// </summary>
        public void addRow()
        {
            float[] target = new float[this.rows.Length + 1];
            Array.Copy(this.rows, target, this.rows.Length);
            target[target.Length - 1] = DEFAULT_ROW_HEIGHT;
            this.rows = target;
            this.updateWidthHeight();
        }
        public void addColumn()
        {
            float[] target = new float[this.columns.Length + 1];
            Array.Copy(this.columns, target, this.columns.Length);
            target[target.Length - 1] = DEFAULT_COLUMN_WIDTH;
            this.columns = target;
            this.updateWidthHeight();
        }
        public int getRowCount()
        {
            return this.rows.Length;
        }
        public int getcolumnCount()
        {
            return this.columns.Length;
        }
        /// <summary>
        /// An index outside 0..count-1 throws from the array access; the canvas is resized after
        /// each change.
        /// </summary>
        public void setColumnWidth(int colIndex, float width)
        {
            this.columns[colIndex] = width;
            this.updateWidthHeight();
        }
        public float getColumnWidth(int colIndex)
        {
            return this.columns[colIndex];
        }
        public float getRowHeight(int rowIndex)
        {
            return this.rows[rowIndex];
        }
        /// <summary>
        /// Returns the live array, not a copy, so writes by the caller change the table without
        /// updating the canvas size.
        /// </summary>
        public float[] getRows()
        {
            return this.rows;
        }
        public float[] getColumns()
        {
            return this.columns;
        }
        public void setRowHeight(int rowIndex, float height)
        {
            this.rows[rowIndex] = height;
            this.updateWidthHeight();
        }
        public void setValue(int rowIndex, int colIndex, string text)
        {
            this.setValue(rowIndex, colIndex, text, null);
        }
        /// <summary>
        /// Wraps the text in a new StyleCell on each call; when style is null the cell keeps
        /// whatever style StyleCell starts with.
        /// </summary>
        public void setValue(int rowIndex, int colIndex, string text, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style style)
        {
            StyleCell cell = new StyleCell();
            cell.Text = text;
            if (style != null)
            {
                cell.Style = style;
            }
            this.setValue(rowIndex, colIndex, cell);
        }
        /// <summary>
        /// Returns null for a position with no stored cell, which includes every position inside a
        /// merge except its top-left one.
        /// </summary>
        public StyleCell getCell(int rowIndex, int colIndex)
        {
            long key = this.getCellsHashKey(rowIndex, colIndex);
            return (StyleCell)this.cells[key];
        }
        /// <summary>
        /// The hashtable indexer stores the cell under its key. A second set on the same row and
        /// column overwrites the earlier cell.
        /// </summary>
        public void setValue(int rowIndex, int colIndex, StyleCell cell)
        {
            long key = this.getCellsHashKey(rowIndex, colIndex);
            this.cells[key] = cell;
        }
        public bool isGrid()
        {
            return this.isgrid;
        }
        public void setGrid(bool isGrid)
        {
            this.isgrid = isGrid;
        }
        /// <summary>
        /// Records the block, then removes the stored cell at every position of the inclusive
        /// rectangle except the anchor (row, col). Example: addMerge(1, 1, 2, 2) keeps (1,1) and
        /// drops (1,2), (2,1) and (2,2). If row2 &lt; row or col2 &lt; col the loops do not run and
        /// only the block is recorded.
        /// </summary>
        public void addMerge(int row, int col, int row2, int col2)

        {
            this.getMerges().addMerge(row, col, row2, col2);
            for (int r = row; r <= row2; r++)
            {
                for (int c = col; c <= col2; c++)
                {

                    if (r != row || c != col)
                    {
                        long key = this.getCellsHashKey(r, c);
                        this.cells.Remove(key);
                    }
                }
            }
        }

        /// <summary>
        /// Linear scan in the order blocks were added; the first block whose rectangle contains the
        /// cell wins. It reads the field directly so that a lookup does not create an empty Merges
        /// list.
        /// </summary>
        public MergeBlock getMerge(int row, int col)
        {
            if (this.merges == null)
            {
                return null;
            }
            MergeBlock m;
            foreach (Object o in getMerges())
            {
                m = (MergeBlock)o;
                if (m.contains(row, col))
                {
                    return m;
                }
            }
            return null;
        }

        public Merges getMerges()
        {
            if (this.merges == null)
            {
                this.merges = new Merges();
            }
            return this.merges;
        }

        /// <summary>
        /// Packs the row into the upper 32 bits and the column into the lower ones. Example: row 2,
        /// column 3 gives 2 * 2^32 + 3 = 8589934595.
        /// </summary>
        private long getCellsHashKey(int row, int col)
        {
            return ((long)row) << 32 | col;
        }

        private bool isValidRowCol(int row, int col)
        {
            return (row >= 0 && row <= int.MaxValue) && (col >= 0 && col <= int.MaxValue);
        }
        public override void UpdateView()
        {
            base.PainterView = TableCellView.createPainterView();
        }

        /// <summary>
        /// Each column adds its width plus one and the total starts at one, so n columns add n + 1
        /// units beyond their widths. Example: two columns of 70 give 1 + 71 + 71 = 143; three rows
        /// of 20 give 1 + 21 * 3 = 64.
        /// </summary>
        public void updateWidthHeight()
        {
            float width = 1;
            float height = 1;
            for (int i = 0; i < this.columns.Length; i++)
            {
                width = width + this.columns[i] + 1;
            }
            for (int j = 0; j < this.rows.Length; j++)
            {
                height = height + this.rows[j] + 1;
            }
            this.setWidth(width);
            this.setHeight(height);
        }

        /// <summary>
        /// Replaces the array reference, and with it the row count, without resizing the canvas; in
        /// Xml2Painter the bounds come from parseCommon instead.
        /// </summary>
        public void setRows(float[] rowsHeight)
        {
            this.rows = rowsHeight;
        }

        public void setColumns(float[] columnsHeight)
        {
            this.columns = columnsHeight;
        }

        /// <summary>
        /// Holds MergeBlock objects in insertion order; enumeration yields them as plain objects,
        /// which getMerge casts back.
        /// </summary>
        public class Merges : IEnumerable
        {
            private ArrayList merges = new ArrayList();

            public MergeBlock addMerge(int row, int col, int row2, int col2)
            {
                MergeBlock b = new MergeBlock(row, col, row2, col2);
                this.merges.Add(b);
                return b;
            }

            public IEnumerator GetEnumerator()
            {
                return this.merges.GetEnumerator();
            }
        }

        /// <summary>
        /// An inclusive rectangle from (row, col) to (row2, col2); its anchor cell is (row, col).
        /// </summary>
        public class MergeBlock
        {
            private int row;
            private int col;
            private int row2;
            private int col2;

            public MergeBlock(int row, int col, int row2, int col2)
            {
                this.row = row;
                this.col = col;
                this.row2 = row2;
                this.col2 = col2;
            }

            /// <summary>
            /// Both bounds are inclusive. Example: a block (1,1)-(2,3) contains (2,3) but not
            /// (3,1).
            /// </summary>
            public bool contains(int arow, int acol)
            {
                if (((arow >= this.row) && (arow <= this.row2)) && ((acol >= this.col) && (acol <= this.col2)))
                {
                    return true;
                }
                return false;
            }

            public int getRow()
            {
                return this.row;
            }

            public int getCol()
            {
                return this.col;
            }

            public int getRow2()
            {
                return this.row2;
            }

            public int getCol2()
            {
                return this.col2;
            }
        }

    }
}
