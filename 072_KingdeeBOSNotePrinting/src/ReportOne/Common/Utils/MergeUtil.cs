/*
 * Keeps merge blocks in line with a grid after a row or column is inserted or deleted. Each method
 * gathers the distinct blocks referenced by cells, then shifts blocks lying entirely beyond the
 * index, and grows or shrinks blocks spanning it. The insert methods bind the cells at the new
 * index to the spanning block, so the new row or column must already exist in the grid when they
 * are called.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge;
using System.Collections;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Utils
{
    public class MergeUtil
    {
        /// <summary>
        /// 独占表格的内存，提取表格中单元格指向的所有合并块的内存
        /// </summary>
        /// <param name="grid"></param>
        /// <returns></returns>
        private static IList pickupMergeBlock(AbstractGrid grid)
        {
            // All cells of a merged area share one block, so deduplicating means each block is
            // adjusted exactly once per call.
            ArrayList recordList = new ArrayList();
            for (int i = 0, n = grid.getRowsCount(); i < n; i++)
            {
                AbstractRow row = grid.getRow(i);
                for (int j = 0, m = row.getCellCount(); j < m; j++)
                {
                    MergeBlock block = row.getCell(j).getMergeBlock();
                    if (block != null && !recordList.Contains(block))
                    {
                        recordList.Add(block);
                    }
                }
            }
            return recordList;
        }

        /// <summary>
        /// 插入行后，调整合并块
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="index"></param>
        public static void adjustInserRow(AbstractGrid grid, int index)
        {
            foreach (MergeBlock block in pickupMergeBlock(grid))
            {
                // A block starting at or below the inserted row moves down whole: rows 2..4 with
                // an insert at 2 become 3..5. An insert at 5 leaves it unchanged.
                if (index <= block.getTop())
                {
                    block.setTop(block.getTop() + 1);
                    block.setBottom(block.getBottom() + 1);
                }
                else if (index <= block.getBottom())
                {
                    // An insert inside the block, for example at 3, stretches rows 2..4 to 2..5.
                    // The new row's cells in columns left..right then join the block.
                    block.setBottom(block.getBottom() + 1);
                    for (int i = block.getLeft(); i <= block.getRight(); i++)
                    {
                        AbstractCell cell = grid.getCell(index, i);
                        cell.setMergeBlock(block);
                    }
                }
            }
        }

        /// <summary>
        /// 删除行后，调整合并块
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="index"></param>
        public static void adjustDeleteRow(AbstractGrid grid, int index)
        {
            foreach (MergeBlock block in pickupMergeBlock(grid))
            {
                // The comparison is strict here: deleting a row above the top, such as row 1,
                // moves rows 2..4 to 1..3. Deleting at 2 instead shrinks the block to 2..3.
                if (index < block.getTop())
                {
                    block.setTop(block.getTop() - 1);
                    block.setBottom(block.getBottom() - 1);
                }
                else if (index <= block.getBottom())
                {
                    block.setBottom(block.getBottom() - 1);
                    //如果块层次跨度=0（不占任何层次），那么所有cell解绑这个块
                    if (block.isInvalid())
                    {
                        grid.getCell(block.getTop(), block.getLeft()).setMergeBlock(null);
                    }
                }
            }
        }

        /// <summary>
        /// 插入列后，调整合并块
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="index"></param>
        public static void adjustInserCol(AbstractGrid grid, int index)
        {
            foreach (MergeBlock block in pickupMergeBlock(grid))
            {
                // Same rule as for rows, applied to columns: left..right 2..4 with an insert at 2
                // becomes 3..5.
                if (index <= block.getLeft())
                {
                    block.setLeft(block.getLeft() + 1);
                    block.setRight(block.getRight() + 1);
                }
                else if (index <= block.getRight())
                {
                    // An insert between left and right widens the block, and the new column's
                    // cells in rows top..bottom join it.
                    block.setRight(block.getRight() + 1);
                    for (int i = block.getTop(); i <= block.getBottom(); i++)
                    {
                        AbstractCell cell = grid.getCell(i, index);
                        cell.setMergeBlock(block);
                    }
                }
            }
        }

        /// <summary>
        /// 删除列后，调整合并块
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="index"></param>
        public static void adjustDeleteCol(AbstractGrid grid, int index)
        {
            foreach (MergeBlock block in pickupMergeBlock(grid))
            {
                // Deleting a column before the block shifts it left. Deleting one between left and
                // right shrinks its right edge by one.
                if (index < block.getLeft())
                {
                    block.setLeft(block.getLeft() - 1);
                    block.setRight(block.getRight() - 1);
                }
                else if (index <= block.getRight())
                {
                    block.setRight(block.getRight() - 1);
                    //如果块层次跨度=0（不占任何层次），那么所有cell解绑这个块
                    if (block.isInvalid())
                    {
                        grid.getCell(block.getTop(), block.getLeft()).setMergeBlock(null);
                    }
                }
            }
        }
    }

}
