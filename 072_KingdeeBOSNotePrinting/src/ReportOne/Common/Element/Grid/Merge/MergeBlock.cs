using System;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge
{
    /// <summary>
    /// A merged block of grid cells: columns left..right and rows top..bottom (inclusive). A block
    /// whose bottom is above its top, or right left of its left, is invalid (merges nothing).
    /// </summary>
    [Serializable]
    public class MergeBlock
    {
        private int _left;
        private int _right;
        private int _top;
        private int _bottom;

        protected MergeBlock(int left, int right, int top, int bottom)
        {
            this._left = left;
            this._right = right;
            this._top = top;
            this._bottom = bottom;
        }

        public static MergeBlock create(int left, int right, int top, int bottom)
        {
            return new MergeBlock(left, right, top, bottom);
        }

        public int getLeft() { return this._left; }

        public int getRight() { return this._right; }

        public int getTop() { return this._top; }

        public int getBottom() { return this._bottom; }

        public void setLeft(int left) { this._left = left; }

        public void setRight(int right) { this._right = right; }

        public void setTop(int top) { this._top = top; }

        public void setBottom(int bottom) { this._bottom = bottom; }

        /// <summary>
        /// True when the block covers no cell at all.
        /// </summary>
        public bool isInvalid()
        {
            return this._bottom < this._top || this._right < this._left;
        }

        /// <summary>
        /// True for the block's top-left cell, the one that shows the merged content.
        /// </summary>
        public bool isFirstCell(int row, int col)
        {
            return row == this._top && col == this._left;
        }

        /// <summary>
        /// The same test for a cell index as AbstractGrid.getIndexOfCell gives it (X row, Y column).
        /// </summary>
        public bool isFirstCell(System.Drawing.Point cellIndex)
        {
            return this.isFirstCell(cellIndex.X, cellIndex.Y);
        }

        public bool IsSameInstance(MergeBlock other)
        {
            return object.ReferenceEquals(this, other);
        }

        public MergeBlock clone()
        {
            return new MergeBlock(this._left, this._right, this._top, this._bottom);
        }

        /// <summary>
        /// Height of the block in lom: the sum of its rows' heights.
        /// </summary>
        public int getBlockHeightLom(AbstractGrid grid)
        {
            int h = 0;
            for (int r = this._top; r <= this._bottom; r++) h += grid.getRow(r).getHeightLom();
            return h;
        }

        /// <summary>
        /// Width of the block in lom: the sum of its columns' widths.
        /// </summary>
        public int getBlockWidthLom(AbstractGrid grid)
        {
            int w = 0;
            for (int c = this._left; c <= this._right; c++) w += grid.getColumn(c).getWidthLom();
            return w;
        }

        public int getBlockHeight(AbstractGrid grid)
        {
            return Kingdee.BOS.NotePrinting.ReportOne.Common.Utils.Util.lom2Pixel(this.getBlockHeightLom(grid));
        }

        public int getBlockWidth(AbstractGrid grid)
        {
            return Kingdee.BOS.NotePrinting.ReportOne.Common.Utils.Util.lom2Pixel(this.getBlockWidthLom(grid));
        }
    }
}
