/*
 * Keeps a list of merge blocks in step with rows inserted into or deleted from a data grid or a
 * layout grid. adjustInserRow shifts, stretches or copies blocks around an inserted row. The two
 * adjustDeleteRow overloads shift or shrink blocks around a deleted row, move the merged cell's
 * reference down when a block's top row is removed, and drop blocks that isInvalid reports. Each
 * method walks the list backward, so blocks appended or removed during the pass do not disturb the
 * blocks still to be visited.
 */
using System.Collections;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.LayoutGrid;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Merge
{
    public class MergeHelper
    {
        /// <summary>
        /// A null list is ignored. With isGrow, the row above the insert point decides membership,
        /// so a block ending on that row grows into the new row.
        /// </summary>
        public static void adjustInserRow(IList mergeBlocks, int index, bool isGrow)
        {
            if (mergeBlocks == null)
            {
                return;
            }
            // 增长插入时以上一行判断是否落在合并块中
            int deGrow = isGrow ? index - 1 : index;
            for (var i = mergeBlocks.Count - 1; i >= 0; i--)
            {
                var block = (MergeBlock)mergeBlocks[i];
                if (isGrow)
                {
                    // Example with isGrow and index 5: a block covering only row 4 is cloned onto
                    // row 5 and is itself left unchanged, while a block from 2 to 4 becomes 2 to
                    // 5.
                    if (index - 1 == block.getTop() && index - 1 == block.getBottom())
                    {
                        // 单行合并块随行增长复制到新插入的行
                        var newBlock = (MergeBlock)block.clone();
                        newBlock.setTop(index);
                        newBlock.setBottom(index);
                        mergeBlocks.Add(newBlock);
                        continue;
                    }
                }
                // Without isGrow at index 5, a block from 5 to 6 moves to 6 to 7, a block from 3
                // to 6 becomes 3 to 7, and a block from 2 to 4 is untouched.
                if (index <= block.getTop()) // 如果指定行在合并块上方
                {
                    block.setTop(block.getTop() + 1);
                    block.setBottom(block.getBottom() + 1);
                }
                else if (deGrow <= block.getBottom()) // 如果指定行在合并块中
                {
                    block.setBottom(block.getBottom() + 1);
                }
            }
        }

        /// <summary>
        /// A null list is ignored. Example deleting row 3: a block from 6 to 8 moves to 5 to 7, a
        /// block from 3 to 5 becomes 3 to 4, and blocks above the row are left alone.
        /// </summary>
        public static void adjustDeleteRow(IList mergeBlocks,
                                           int index,
                                           PWDataGrid grid,
                                           AbstractPWDataGridRow oriRow)
        {
            if (mergeBlocks == null)
            {
                return;
            }
            for (var i = mergeBlocks.Count - 1; i >= 0; i--)
            {
                var block = (MergeBlock)mergeBlocks[i];
                if (index < block.getTop())
                {
                    block.setTop(block.getTop() - 1);
                    block.setBottom(block.getBottom() - 1);
                }
                else if (index <= block.getBottom())
                {
                    // 如果删除行是合并块的首行，并且合并块至少有两行（留下的首行如果为剔除合并单元格的引用行时，其首行会变为空）
                    if (index == block.getTop() && index != block.getBottom() && oriRow != null)
                    {
                        // The row below is found from oriRow's position in the grid plus one, and
                        // its cell in the block's left column is pointed at the cell the merge
                        // should now refer to; if that row or cell is missing, nothing is
                        // re-pointed.
                        int rowIndex = grid.getIndexOfRow(oriRow);
                        // 将引用此单元格的其他单元格改成新的被引用单元格
                        AbstractPWDataGridRow nextGridRow = grid.getRow(rowIndex + 1);
                        if (nextGridRow != null)
                        {
                            PWDataGridCell ce = nextGridRow.getCell(block.getLeft());
                            if (ce != null)
                            {
                                ce.setReferCell(referFirstCell(grid, rowIndex, block.
                                                                                     getLeft()));
                            }
                        }

                    }
                    block.setBottom(block.getBottom() - 1);
                    // The block is checked only after shrinking, and the backward loop means
                    // RemoveAt does not shift blocks that have not been visited yet.
                    if (block.isInvalid())
                    {
                        mergeBlocks.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// 引用单元格替代删除行所有被引用的单元格
        /// </summary>
        /// <param name="grid">当前GridLayout</param>
        /// <param name="row">需要删除行号</param>
        /// <param name="col">需要删除列号</param>
        /// <returns></returns>
        private static RowColIdx referFirstCell(PWDataGrid grid, int row, int col)
        {
            // Returns the deleted cell's existing reference and clears it on that cell; a cell
            // with no reference yields its own row and column instead.
            var ce = grid.getRow(row).getCell(col);
            var referCellIndex = ce.getReferCell();
            // 如果删除的块，不能合并，则应该是单独的块，
            if (referCellIndex == null)
            {
                return new RowColIdx(row, col);
            }
            ce.setReferCell(null);
            return referCellIndex;
        }

        /// <summary>
        /// Works like the data grid overload, except that the row below is used without null checks
        /// and each removed block is also passed to grid.AddRuntimeRemoveMergeBlocks.
        /// </summary>
        public static void adjustDeleteRow(
            IList mergeBlocks, int index, PWLayoutGrid grid, PWLayoutGridRow oriRow)
        {
            if (mergeBlocks == null)
            {
                return;
            }
            for (var i = mergeBlocks.Count - 1; i >= 0; i--)
            {
                var block = (MergeBlock)mergeBlocks[i];
                if (index < block.getTop())
                {
                    block.setTop(block.getTop() - 1);
                    block.setBottom(block.getBottom() - 1);
                }
                else if (index <= block.getBottom())
                {
                    // 如果删除行是合并块的首行，并且合并块至少有两行（留下的首行是合并单元格的引用行，其首行会变为空）
                    if (index == block.getTop() && index != block.getBottom() && oriRow != null)
                    {
                        int rowIndex = grid.getIndexOfRow(oriRow);
                        // 将引用此单元格的其他单元格改成新的被引用单元格
                        grid.getRow(rowIndex + 1).getCell(block.getLeft())
                            .setReferCell(referFirstCell(grid, rowIndex, block.
                                                                             getLeft()));
                    }
                    block.setBottom(block.getBottom() - 1);
                    if (block.isInvalid())
                    {
                        mergeBlocks.RemoveAt(i);
                        grid.AddRuntimeRemoveMergeBlocks(block);
                    }
                }
            }
        }

        /// <summary>
        /// 引用单元格替代删除行所有被引用的单元格
        /// </summary>
        /// <param name="grid">当前GridLayout</param>
        /// <param name="row">需要删除行号</param>
        /// <param name="col">需要删除列号</param>
        /// <returns></returns>
        private static RowColIdx referFirstCell(PWLayoutGrid grid, int row, int col)
        {
            // Same lookup as the data grid version, done on the layout grid's rows.
            var ce = grid.getRow(row).getCell(col);
            var referCellIndex = ce.getReferCell();
            // 如果删除的块，不能合并，则应该是单独的块，
            if (referCellIndex == null)
            {
                return new RowColIdx(row, col);
            }
            ce.setReferCell(null);
            return referCellIndex;
        }
    }
}
