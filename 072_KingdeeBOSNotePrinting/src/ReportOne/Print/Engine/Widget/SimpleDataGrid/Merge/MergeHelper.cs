/*
 * Keeps a list of merge blocks consistent when grid rows are inserted or deleted by shifting,
 * growing, copying or shrinking each block's top and bottom row indexes. Deleting the first row of
 * a multi-row block also re-points the next row's cell at the block's left column to the block's
 * anchor cell.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge;
using System.Collections;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.Merge
{
    /// <summary>
    /// 合并单元格的帮助类。
    /// </summary>
    public class MergeHelper
    {
        /// <example>
        /// ABC|CDEF 插入行,插入点为插入行的上面或下面<p>
        /// ABC|CDEF 如果行{ABC和CDEF}处于合并块内,则插入行后,扩展合并块.其它地方不受影响.<p>
        ///          0123            1234<p>
        /// 如 ABC|CDEF 和第1行插入后得到ABC CDEF. {ABC CDEF}扩展为{0,0,3},{1,1,3}<p>
        ///                 
        /// 如 ABC|CDEF 和第2行插入后得到ABC CDEF{4,4} [4,5,5,9] {6,7,4}.  ABC##CDEF执行后  ABC  ##  CDEF<p>
        ///          0123            1234.        
        /// </example>
        /// 
        public static void adjustInserRow(IList mergeBlocks, int index, bool isGrow)
        {
            if (mergeBlocks == null)
            {
                return;
            }
            // When growing, a block that ends on the row just above the insertion point also
            // extends. Otherwise only blocks the new row falls strictly inside extend. Example:
            // block rows 1..3 with an insert at 4 gets bottom 4 when isGrow is set and stays
            // unchanged when it is not.
            int deltaIndex = isGrow ? (index - 1) : index;

            // Starts from the original last block and walks backward, so copies appended below are
            // not visited again.
            for (int i = mergeBlocks.Count - 1; i >= 0; i--)
            {
                MergeBlock mb = (MergeBlock)mergeBlocks[i];
                if (isGrow)
                {
                    // A one-row block on the row above is copied onto the new row instead of being
                    // stretched. For example, a block on row 2 with an insert at 3 gets a clone
                    // placed on row 3.
                    if (index - 1 == mb.getTop() &&
                        index - 1 == mb.getBottom())
                    {
                        MergeBlock newMB = (MergeBlock)mb.clone();
                        newMB.setTop(index);
                        newMB.setBottom(index);
                        mergeBlocks.Add(newMB);
                        continue;
                    }
                }

                // Blocks at or below the insertion point move down one row; rows 4..5 become 5..6
                // when inserting at 4.
                if (index <= mb.getTop())
                {
                    mb.setTop(mb.getTop() + 1);
                    mb.setBottom(mb.getBottom() + 1);
                    continue;
                }
                if (deltaIndex <= mb.getBottom())
                {
                    mb.setBottom(mb.getBottom() + 1);

                    continue;
                }

            }
        }

        /// <example>
        /// ABC #,CDEF 删除行
        ///          0123           1 23
        /// 如 ABC #CDEF 和第2行插入后{4,4}[4,5,5,9]{6,7,4}. ABC ##CDEF 执行后{4,1}[4,2,2,9]{5,7,4}<p>
        /// </example> 
        /// 
        public static void adjustDeleteRow(IList mergeBlocks, int index, PWSimpleDataGrid grid, AbstractPWSimpleDataGridRow oriRow)
        {
            if (mergeBlocks == null)
            {
                return;
            }

            // Walks backward so that RemoveAt does not skip the next block.
            for (int i = mergeBlocks.Count - 1; i >= 0; i--)
            {
                MergeBlock mb = (MergeBlock)mergeBlocks[i];
                // Blocks wholly below the deleted row move up one row.
                if (index < mb.getTop())
                {
                    mb.setTop(mb.getTop() - 1);
                    mb.setBottom(mb.getBottom() - 1);
                }
                else
                {
                    if (index <= mb.getBottom())
                    {
                        // When the top row of a multi-row block is deleted, the cell in the
                        // following grid row at the block's left column becomes the one that
                        // refers back to the anchor.
                        if (index == mb.getTop() && index != mb.getBottom())
                        {
                            if (oriRow != null)//处理第一行被删除
                            {
                                int tableIdx = grid.getIndexOfRow(oriRow);
                                grid.getRow(tableIdx + 1).getCell(mb.getLeft()).setReferCell(referFirstCell(grid, tableIdx, mb.getLeft()));
                            }
                        }
                        // The block loses one row and is removed if it then reports itself
                        // invalid.
                        mb.setBottom(mb.getBottom() - 1);
                        if (mb.isInvalid())
                        {
                            mergeBlocks.RemoveAt(i);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns the anchor that the deleted row's cell pointed to, clearing that pointer, or the
        /// cell's own position if it had none.
        /// </summary>
        private static RowColIdx referFirstCell(PWSimpleDataGrid grid, int row, int col)
        {//处理第一行被删除
            PWSimpleDataGridCell cell = grid.getRow(row).getCell(col);
            RowColIdx firstIdx = cell.getReferCell();
            if (firstIdx == null)
                return new RowColIdx(row, col);
            else
            {
                cell.setReferCell(null);//避免多重删除被删，引用另一单元导致不刷新而丢失引用 
                return firstIdx;
            }
        }
    }
}
