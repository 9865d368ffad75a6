/*
 * Adds rectangular merged blocks to the auto-growing grid. merge writes one shared MergeInfo into
 * every covered slot, recording the block's top-left position, its spans and the content that was
 * in the top-left cell. The overridden getCell, getSureCell and setCell hide this by reading or
 * writing that shared content, so any covered cell reports the block's content, while getMergeInfo
 * and the base-class calls see the raw slots. split puts the saved content back and empties the
 * block. NextMergingCells and MergingCellsIterator walk the grid so that each block counts as one
 * cell, visited at its top-left position.
 */
using System;
using System.Text;

namespace Kingdee.BOS.NotePrinting.ReportOne.Form.Engine.X.Common
{
    public class MergingGrid : AutoGrowGrid
    {
        /// <summary>
        /// A single instance is shared by every slot of one block. merge fills all its fields, and
        /// MergingGrid.setCell later replaces its cell.
        /// </summary>
        public class MergeInfo
        {
            //单元格位置
            internal int rowIndex;
            internal int colIndex;
            //合并的单元格数
            internal int rowSpan;
            internal int colSpan;
            //原单元格原始内容
            internal Object cell;

            internal MergeInfo()
            {
            }

            public Object getCell()
            {
                return cell;
            }

            public int getColIndex()
            {
                return colIndex;
            }

            public int getColSpan()
            {
                return colSpan;
            }

            public int getRowIndex()
            {
                return rowIndex;
            }

            public int getRowSpan()
            {
                return rowSpan;
            }

            /// <summary>
            /// For example, a block at row 1, column 2 spanning 2 rows and 3 columns with content A
            /// prints {1,2-2x3}A.
            /// </summary>
            public override String ToString()
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("{");
                sb.Append(rowIndex);
                sb.Append(",");
                sb.Append(colIndex);
                sb.Append("-");
                sb.Append(rowSpan);
                sb.Append("x");
                sb.Append(colSpan);
                sb.Append("}");
                if (cell != null)
                    sb.Append(cell);
                return sb.ToString();
            }
        }

        /// <summary>
        /// A cursor that walks cells in row-major order and yields each merged block once, at its
        /// top-left cell, and each unmerged cell once. After next returns true, rowIdx and colIdx
        /// give the position, cell gives its content and mi gives the block, or null for an
        /// unmerged cell. colIdx starts at -1 so the first step lands on (0,0).
        /// </summary>
        private class NextMergingCells
        {
            internal Object cell;

            private MergingGrid mergingGrid;
            //当前位置
            internal int rowIdx = 0;
            internal int colIdx = -1;
            internal MergeInfo mi = null;

            public NextMergingCells(MergingGrid mergingGrid)
            {
                this.mergingGrid = mergingGrid;
            }

            internal Boolean next()
            {
                while (true)
                {
                    //向右、向下移动mi.span个格子
                    if (mi != null)
                    {
                        // After a block narrower than the grid, the cursor jumps past the block's
                        // width on the current row and wraps only when it lands exactly on the
                        // column count. For example, with 4 columns and a 2x2 block at (0,1), the
                        // cursor moves from (0,1) to (0,3). On row 1, the covered cell (1,1) sets
                        // mi without returning, and the next pass jumps to (1,3).
                        if (mi.colSpan < mergingGrid.getColCount())
                        {
                            colIdx += mi.colSpan;
                            if (colIdx == mergingGrid.getColCount())
                            {
                                rowIdx++;
                                colIdx = 0;
                            }
                        }
                        else
                        {
                            // A block at least as wide as the grid covers whole rows, so the
                            // cursor skips all of its rows and restarts at column 0. For example,
                            // with 3 columns, merge(0,0,2,3) is visited at (0,0) and the next cell
                            // is (2,0).
                            rowIdx += mi.rowSpan;
                            colIdx = 0;
                        }
                        // Cleared so that the following step moves by one cell unless another
                        // block is met.
                        mi = null;
                    }
                    else
                    {
                        // Without a pending block, the cursor steps one column and wraps to the
                        // start of the next row at the column count.
                        colIdx++;
                        if (colIdx == mergingGrid.getColCount())
                        {
                            rowIdx++;
                            colIdx = 0;
                        }
                    }
                    //越过底限
                    if (rowIdx == mergingGrid.getRowCount())
                    {
                        break;
                    }
                    Object obj;
                    try
                    {
                        // A slot holding a MergeInfo is taken as a block; otherwise the cell's
                        // content is used.
                        obj = (Object)mergingGrid.getMergeInfo(rowIdx, colIdx) ?? mergingGrid.getCell(rowIdx, colIdx);
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                    if (obj is MergeInfo)
                    {
                        // A covered cell that is not the block's origin keeps mi and loops, so the
                        // next pass skips the rest of the block's width.
                        mi = (MergeInfo)obj;
                        //定形在单元格起始位置，合并单元格应当作一个单元格处理
                        if (mi.rowIndex == rowIdx && mi.colIndex == colIdx)
                        {
                            // Returning leaves mi set, so the next call skips the block's width
                            // instead of stepping into it.
                            cell = mi.cell;
                            return true;
                        }
                    }
                    else
                    {
                        cell = obj;
                        return true;
                    }
                }
                // Reached only when rowIdx equals the row count, meaning the walk has moved past
                // the last row.
                return false;
            }
        }

        /// <summary>
        /// An explicit hasNext/next iterator that stays one step ahead of NextMergingCells. The
        /// constructor primes the cursor on the first cell, and next hands out that cell before
        /// advancing. GetEnumerator is inherited from CellsIterator, so a foreach over this object
        /// visits every cell one by one and does not collapse blocks.
        /// </summary>
        public class MergingCellsIterator : CellsIterator
        {
            private NextMergingCells ctx;
            private MergingGrid mergingGrid;
            private MergeInfo mi = null;

            public MergingCellsIterator(MergingGrid mergingGrid)
                : base(mergingGrid)
            {
                this.mergingGrid = mergingGrid;
                ctx = new NextMergingCells(mergingGrid);
                ctx.next();
            }

            /// <summary>
            /// True while the primed cursor is still on a row inside the grid.
            /// </summary>
            public Boolean hasNext()
            {
                return ctx.rowIdx < mergingGrid.getRowCount();
            }

            /// <summary>
            /// Copies position, content and block from the cursor before advancing it, so rowIdx,
            /// colIdx and getMergeInfo describe the cell just returned.
            /// </summary>
            public Object next()
            {
                if (!hasNext())
                    throw new Exception("not next");
                Object o = ctx.cell;
                rowIdx = ctx.rowIdx;
                colIdx = ctx.colIdx;
                mi = ctx.mi;
                ctx.next();
                return o;
            }

            /// <summary>
            /// Returns null when the last cell returned by next is not merged.
            /// </summary>
            public MergeInfo getMergeInfo()
            {
                return mi;
            }
        }

        public MergingGrid()
        {
        }

        /// <summary>
        /// Writes the same MergeInfo into rowSpan × colSpan slots starting at (rowIdx, colIdx),
        /// growing rows as needed through the base setCell. For example, merge(1,2,2,3) covers rows
        /// 1 and 2, columns 2 to 4, six slots in all. The top-left content is saved first and is
        /// null when that row does not exist yet.
        /// </summary>
        public void merge(int rowIdx, int colIdx, int rowSpan, int colSpan)
        {
            MergeInfo info = new MergeInfo();
            info.rowIndex = rowIdx;
            info.colIndex = colIdx;
            info.rowSpan = rowSpan;
            info.colSpan = colSpan;
            //old cell
            info.cell = rowIdx < getRowCount() ? base.getCell(rowIdx, colIdx) : null;
            int rowTo = rowIdx + rowSpan;
            int colTo = colIdx + colSpan;
            for (int i = rowIdx; i < rowTo; i++)
                for (int j = colIdx; j < colTo; j++)
                    base.setCell(i, j, info);
        }

        /// <summary>
        /// Acts only when the given cell holds a MergeInfo. The spans are counted from the block's
        /// top-left cell, and the saved content is put back there.
        /// </summary>
        public void split(int rowIdx, int colIdx)
        {
            Object obj = base.getCell(rowIdx, colIdx);
            if (obj is MergeInfo)
            {
                MergeInfo info = (MergeInfo)obj;
                int rowTo = info.rowIndex + info.rowSpan;
                int colTo = info.colIndex + info.colSpan;
                for (int i = info.rowIndex; i < rowTo; i++)
                {
                    for (int j = info.colIndex; j < colTo; j++)
                        base.setCell(i, j, null);
                }
                base.setCell(info.rowIndex, info.colIndex, info.cell);
            }
        }

        /// <summary>
        /// Reads the raw slot, so any covered cell of a block returns the shared MergeInfo. The row
        /// must already exist.
        /// </summary>
        public MergeInfo getMergeInfo(int rowIdx, int colIdx)
        {
            Object obj = base.getCell(rowIdx, colIdx);
            if (obj is MergeInfo)
                return (MergeInfo)obj;
            return null;
        }

        /// <summary>
        /// Turns a block slot into the block's shared content and passes any other value through
        /// unchanged.
        /// </summary>
        private Object parseCell(Object obj)
        {
            if (obj is MergeInfo)
                return ((MergeInfo)obj).cell;
            return obj;
        }

        /// <summary>
        /// Creates missing rows first, then unwraps a block slot to its shared content.
        /// </summary>
        public override Object getSureCell(int rowIdx, int colIdx)
        {
            return parseCell(base.getSureCell(rowIdx, colIdx));
        }

        public override Object getCell(int rowIdx, int colIdx)
        {
            return parseCell(base.getCell(rowIdx, colIdx));
        }

        /// <summary>
        /// For an existing row whose slot belongs to a block, the value goes into the shared
        /// content. The slot keeps its MergeInfo, and every cell of the block then reports the new
        /// value. A row not yet created holds no block, so the base call grows the grid and writes
        /// the slot directly.
        /// </summary>
        public override void setCell(int rowIdx, int colIdx, Object cell)
        {

            if (rowIdx < getRowCount())
            {
                Object obj = base.getCell(rowIdx, colIdx);
                if (obj is MergeInfo)
                {
                    ((MergeInfo)obj).cell = cell;
                    return;
                }
            }
            base.setCell(rowIdx, colIdx, cell);
        }

        public MergingCellsIterator iterateMergingCells()
        {
            return new MergingCellsIterator(this);
        }

        /// <summary>
        /// Uses the same layout as the base dump, but a block's top-left cell prints its MergeInfo
        /// and every other covered cell prints {-} followed by the shared content.
        /// </summary>
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            int rowsSize = getRowCount();
            int colsSize = getColCount();

            sb.Append("MERGING-GRID: ");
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
                    MergeInfo mi = getMergeInfo(i, j);
                    if (mi != null)
                    {
                        if (mi.getRowIndex() == i && mi.getColIndex() == j)
                        {
                            sb.Append(mi);
                        }
                        else
                        {
                            sb.Append("{-}");
                            if (mi.getCell() != null)
                                sb.Append(mi.getCell());
                        }
                    }
                    else
                    {
                        Object obj = getCell(i, j);
                        if (obj != null)
                            sb.Append(obj);
                    }
                }
                sb.Append("\r\n");
            }
            return sb.ToString();
        }
    }
}
