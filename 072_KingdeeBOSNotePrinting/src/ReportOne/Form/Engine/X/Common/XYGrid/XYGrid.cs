/*
 * Lays out cells on a row-and-column grid whose cells may span several rows and columns; the grid
 * is itself a cell whose bean is itself, so grids nest. initLayout runs only while the changed
 * flag is set. It merges grid-wide and per-item styles, gives rows and columns their margins and
 * padding, grows each one's sizes to fit its single-span cells, and totals them into the grid's
 * size bounds. setBeanBounds then shares width and height over columns and rows with XYArrange,
 * turns sizes into offsets and places each cell. The size getters and layout call initLayout
 * first.
 */
#region

using System.Collections;
using Kingdee.BOS.NotePrinting.ReportOne.Form.Engine.X.Common.CSS;

#endregion

namespace Kingdee.BOS.NotePrinting.ReportOne.Form.Engine.X.Common.XYGrid
{
    public class XYGrid : XYCell, IXYBean
    {
        public XYGrid()
        {
        }

        public XYGrid(int rowCount, int colCount)
        {
            init(rowCount, colCount);
        }

        /// <summary>
        /// A new MergingGrid replaces any earlier one, so cells and merges set before are dropped,
        /// and each row and column gets a fresh XYInfo.
        /// </summary>
        public void init(int rowCount, int colCount)
        {
            grid = new MergingGrid();
            grid.setColCount(colCount);
            grid.setRowCount(rowCount);
            for (var i = 0; i < colCount; i++)
            {
                grid.setCol(i, new XYInfo());
            }

            for (var i = 0; i < rowCount; i++)
            {
                grid.setRow(i, new XYInfo());
            }

            maxTotalSize = default(System.Drawing.Size);
            minTotalSize = default(System.Drawing.Size);
            prefTotalSize = default(System.Drawing.Size);
            totalSize = default(System.Drawing.Size);

            // Being its own bean lets the inherited XYCell size and bounds calls reach the IXYBean
            // methods here, with the grid's own margins and padding applied.
            setBean(this);
        }

        public System.Drawing.Size getMaxBeanSize()
        {
            initLayout();
            return maxTotalSize;
        }


        public System.Drawing.Size getMinBeanSize()
        {
            initLayout();
            return minTotalSize;
        }


        public System.Drawing.Size getPrefBeanSize()
        {
            initLayout();
            return prefTotalSize;
        }

        /// <summary>
        /// The inherited setBounds takes off the grid's own margins and padding before
        /// setBeanBounds runs.
        /// </summary>
        public void layout(int width, int height)
        {
            initLayout();
            setBounds(0, 0, width, height);
        }


        /// <summary>
        /// Columns are sized from width and rows from height by separate arrangers, and totalXY
        /// sets offsets; both must finish before the cell loop reads positions and sizes.
        /// </summary>
        public void setBeanBounds(int x, int y, int width, int height)
        {
            var arranger = new XYArrange();
            arranger.init(grid.getColCount(), grid.iterateCols());
            arranger.arrange(width);

            arranger = new XYArrange();
            arranger.init(grid.getRowCount(), grid.iterateRows());
            arranger.arrange(height);

            totalXY(grid.iterateCols(), true);
            totalXY(grid.iterateRows(), false);

            var rowCount = grid.getRowCount();
            var colCount = grid.getColCount();
            for (var r = 0; r < rowCount; r++)
            {
                var rowInfo = (XYInfo) grid.getRow(r);
                for (var c = 0; c < colCount; c++)
                {
                    var cell = (XYCell) grid.getCell(r, c);
                    if (cell == null) continue;
                    // Only the top-left cell of a merged block is placed; the other covered
                    // positions are skipped.
                    var mergeInfo = grid.getMergeInfo(r, c);
                    if (mergeInfo != null &&
                        (mergeInfo.getRowIndex() != r || mergeInfo.getColIndex() != c))
                        continue; //处理过了

                    var colInfo = colXYInfo(c);
                    int w, h;
                    if (mergeInfo != null)
                    {
                        //计算宽高

                        var lastCidx = c + mergeInfo.getColSpan() - 1;
                        var lastRidx = r + mergeInfo.getRowSpan() - 1;
                        //起始减掉margin,padding
                        w = -colXYInfo(c).getBeforeContent() - colXYInfo(lastCidx).getAfterContent();
                        h = -rowXYInfo(r).getBeforeContent() - rowXYInfo(lastRidx).getAfterContent();
                        for (var i = c; i <= lastCidx; i++)
                            w += colXYInfo(i).getCxy();

                        for (var i = r; i <= lastRidx; i++)
                            h += rowXYInfo(i).getCxy();
                    }
                    else
                    {
                        w = colInfo.getContentCxy();
                        h = rowInfo.getContentCxy();
                    }

                    // Offsets are relative to x and y, the content origin handed over by
                    // setBounds.
                    cell.setBounds(x + colInfo.getContentXY(), y + rowInfo.getContentXY(), w, h);
                }
            }
        }

        public bool isChanged()
        {
            return changed;
        }

        /// <summary>
        /// Marks the layout stale so the next size query or layout reruns initLayout, which clears
        /// the flag.
        /// </summary>
        public void change()
        {
            changed = true;
        }


        public CSS.Style getCellStyle()
        {
            return cellStyle;
        }

        public void setCellStyle(CSS.Style cellStyle)
        {
            this.cellStyle = cellStyle;
        }

        public CSS.Style getColStyle()
        {
            return colStyle;
        }

        public void setColStyle(CSS.Style colStyle)
        {
            this.colStyle = colStyle;
        }

        public CSS.Style getRowStyle()
        {
            return rowStyle;
        }

        public void setRowStyle(CSS.Style rowStyle)
        {
            this.rowStyle = rowStyle;
        }

        public void initLayout()
        {
            // Row and column sizes are not reset, so values from an earlier run stay and can only
            // grow.
            if (!changed) return;
            changed = false;
            setRuntimeStyle(getStyle());
            var rc = grid.getRowCount();
            var cc = grid.getColCount();
            // The grid-wide style goes first and the item's own style second when
            // CssUtil.addStyles combines them.
            CSS.Style[] ss = new CSS.Style[2];
            for (var ci = 0; ci < cc; ci++)
            {
                var col = (XYInfo) grid.getCol(ci);
                ss[0] = colStyle;
                ss[1] = col.getStyle();
                var st = CssUtil.addStyles(ss);
                // A null combined style leaves the column's previous runtime style and margins in
                // place; rows behave the same.
                if (st != null)
                {
                    col.setRuntimeStyle(st);
                    col.setMarginBefore(st.getMarginLeft());
                    col.setMarginAfter(st.getMarginRight());
                    col.setPaddingBefore(st.getPaddingLeft());
                    col.setPaddingAfter(st.getPaddingRight());
                }
            }

            for (var ri = 0; ri < rc; ri++)
            {
                var row = (XYInfo) grid.getRow(ri);
                ss[0] = rowStyle;
                ss[1] = row.getStyle();
                var st = CssUtil.addStyles(ss);
                if (st != null)
                {
                    row.setRuntimeStyle(st);
                    row.setMarginBefore(st.getMarginTop());
                    row.setMarginAfter(st.getMarginBottom());
                    row.setPaddingBefore(st.getPaddingTop());
                    row.setPaddingAfter(st.getPaddingBottom());
                }

                for (var ci = 0; ci < cc; ci++)
                {
                    var cell = (XYCell) grid.getCell(ri, ci);
                    if (cell == null) continue;
                    var mergeInfo = grid.getMergeInfo(ri, ci);
                    if (mergeInfo != null &&
                        (mergeInfo.getRowIndex() != ri || mergeInfo.getColIndex() != ci))
                        continue; //处理过了

                    var col = (XYInfo) grid.getCol(ci);
                    ss[0] = cellStyle;
                    ss[1] = cell.getStyle();
                    cell.setRuntimeStyle(CssUtil.addStyles(ss));

                    var prefSize = cell.getPrefSize();
                    var minSize = cell.getMinSize();
                    var maxSize = cell.getMaxSize();
                    //计算出这个cell的宽高，并且更新col，row的宽高
                    if (mergeInfo == null || mergeInfo.getColSpan() == 1)
                    {
                        if (!col.isPrefCxy())
                        {
                            // A preferred size of zero or less is replaced outright, otherwise it
                            // grows to the largest cell value; min and max also take the largest
                            // cell value.
                            if (col.prefCxy <= 0 || col.prefCxy < prefSize.Width)
                            {
                                col.prefCxy = prefSize.Width;
                            }
                        }

                        if (!col.isMinCxy())
                            if (col.minCxy < minSize.Width)
                                col.minCxy = minSize.Width;

                        if (!col.isMaxCxy())
                            if (col.maxCxy < maxSize.Width)
                                col.maxCxy = maxSize.Width;
                    }

                    //row
                    if (mergeInfo == null || mergeInfo.getRowSpan() == 1)
                    {
                        if (!row.isPrefCxy())
                        {
                            if (row.prefCxy <= 0 || row.prefCxy < prefSize.Height)
                            {
                                row.prefCxy = prefSize.Height;
                            }
                        }

                        if (!row.isMinCxy())
                            if (row.minCxy < minSize.Height)
                                row.minCxy = minSize.Height;

                        if (!row.isMaxCxy())
                            if (row.maxCxy < maxSize.Height)
                                row.maxCxy = maxSize.Height;
                    }
                }
            }

            // Validation runs before totalling, so the grid's bounds use corrected values.
            validateXYInfo(grid.iterateCols());
            validateXYInfo(grid.iterateRows());
            totalXYInfo(grid.iterateCols(), true);
            totalXYInfo(grid.iterateRows(), false);
        }

        /// <summary>
        /// Clamps preferred into min..max; if min is not below max, max and preferred both become
        /// min. Example: min 40, max 30, pref 35 become max 40, pref 40. The getters include
        /// margins.
        /// </summary>
        private void validateXYInfo(ICollection list)
        {
            foreach (XYInfo info in list)
            {
                int minCxy = info.getMinCxy();
                int maxCxy = info.getMaxCxy();
                int prefCxy = info.getPrefCxy();

                if (minCxy < maxCxy)
                {
                    if (prefCxy < minCxy)
                        info.setPrefCxy(minCxy);
                    else if (prefCxy > maxCxy)
                        info.setPrefCxy(maxCxy);
                }
                else
                {
                    info.setMaxCxy(minCxy);
                    info.setPrefCxy(minCxy);
                }
            }
        }


        private void totalXYInfo(ICollection list, bool isX)
        {
            int minCxy = 0;
            long maxCxy = 0;
            int prefCxy = 0;
            foreach (XYInfo info in list)
            {
                minCxy += info.getMinCxy();
                maxCxy += info.getMaxCxy();
                prefCxy += info.getPrefCxy();
            }

            // getMaxCxy reports int.MaxValue for an unbounded item, so the sum is taken in long
            // and capped at int.MaxValue.
            int max = (maxCxy < int.MaxValue ? (int) maxCxy : int.MaxValue);
            if (isX)
            {
                minTotalSize.Width = minCxy;
                maxTotalSize.Width = max;
                prefTotalSize.Width = prefCxy;
            }
            else
            {
                minTotalSize.Height = minCxy;
                maxTotalSize.Height = max;
                prefTotalSize.Height = prefCxy;
            }
        }

        /// <summary>
        /// Each item's offset is the running sum of the sizes before it. Example: sizes 30, 50, 20
        /// give offsets 0, 30, 80 and a total of 100.
        /// </summary>
        private void totalXY(ICollection list, bool isX)
        {
            var xy = 0;
            foreach (XYInfo info in list)
            {
                info.setXY(xy);
                xy += info.getCxy();
            }

            if (isX)
                totalSize.Width = xy;
            else
                totalSize.Height = xy;
        }


        public int getColCount()
        {
            return grid.getColCount();
        }

        public int getRowCount()
        {
            return grid.getRowCount();
        }

        public XYInfo rowXYInfo(int rowIdx)
        {
            return (XYInfo) grid.getRow(rowIdx);
        }

        public XYInfo colXYInfo(int colIdx)
        {
            return (XYInfo) grid.getCol(colIdx);
        }

        /// <summary>
        /// Returns the first cell whose name equals the argument by string value, or null.
        /// </summary>
        public XYCell findCell(string name)
        {
            foreach (XYCell cell in grid.iterateCells())
            {
                if (name == cell.getName())
                    return cell;
            }

            return null;
        }

        public XYCell cellXY(int rowIdx, int colIdx)
        {
            // An empty position gets a new cell stored in the grid, so later calls return the same
            // object.
            var cell = (XYCell) grid.getCell(rowIdx, colIdx);
            if (cell == null)
            {
                cell = new XYCell();
                grid.setCell(rowIdx, colIdx, cell);
            }

            return cell;
        }

        /// <summary>
        /// Merging and splitting do not set changed, so sizes from an earlier initLayout remain
        /// until change() is called.
        /// </summary>
        public void merge(int rowIdx, int colIdx, int rowSpan, int colSpan)
        {
            grid.merge(rowIdx, colIdx, rowSpan, colSpan);
        }

        public void split(int rowIdx, int colIdx)
        {
            grid.split(rowIdx, colIdx);
        }

        private MergingGrid grid;
        private CSS.Style rowStyle;
        private CSS.Style colStyle;
        private CSS.Style cellStyle;

        private System.Drawing.Size totalSize;
        //部分计算

        private System.Drawing.Size minTotalSize;
        private System.Drawing.Size maxTotalSize;
        private System.Drawing.Size prefTotalSize;
        private bool changed = true;
    }
}
