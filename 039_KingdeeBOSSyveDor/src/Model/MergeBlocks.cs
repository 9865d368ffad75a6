/*
 * Keeps a sheet's merged regions as a sorted set of cell blocks and keeps the merged flag on each
 * region's first cell in step with that set. Insert takes only multi-cell blocks not yet held and
 * flags their first cell. RemoveByPos clears that flag when the cell exists. CalActualBlock widens
 * a block until it fully covers every merged block it touches. Insdel moves, clips or drops merged
 * blocks after rows or columns are inserted or deleted at a block, and returns the blocks whose
 * merge was lost or changed.
 */
using System;
using Kingdee.BOS.SyveDor.Util;

namespace Kingdee.BOS.SyveDor.Model
{
    public class MergeBlocks : SortedCellBlockArray
    {
        /// <summary>
        /// Sheet whose cells receive the merged flag; it is fixed at construction.
        /// </summary>
        private KDSheet _sheet;

        public MergeBlocks(KDSheet sheet)
        {
            this._sheet = sheet;
        }

        public new object Insert(object obj)
        {
            CellBlock cbNew = (CellBlock)obj;
            // dont merge one cell
            if (!cbNew.IsSingleCell())
            {
                // Null comes back both for a single cell and for a block already held, so a
                // non-null result means a new merge was recorded.
                if (!this.Contains(cbNew))
                {
                    // merge this
                    cbNew = (CellBlock)base.Insert(cbNew);
                    // CREATE makes the first cell if none exists yet, so the flag always has a
                    // cell to land on.
                    _sheet.GetFirstCell(cbNew, KDSheet.CREATE).SetMerged(true);
                    return cbNew;
                }
                return null;
            }
            // not merge one cell
            return null;
        }

        public CellBlock Remove(CellBlock cb)
        {
            // Delegates to the base removal only; unlike RemoveByPos, this overload does not
            // itself touch the first cell's merged flag.
            cb = base.Remove(cb);
            return cb;
        }

        public new object RemoveByPos(int pos)
        {
            object o = base.RemoveByPos(pos);
            if (o != null)
            {
                // NOT_CREATE avoids making a cell only to clear its flag; a missing cell is
                // skipped.
                KDCell kdc = _sheet.GetFirstCell((CellBlock)o, KDSheet.NOT_CREATE);
                if (kdc != null)
                {
                    kdc.SetMerged(false);
                }
            }
            return o;
        }

        public void Remove(SortedCellBlockArray mergeBlocks)
        {
            // Walks the given array from its last block down and removes each one through
            // Remove(CellBlock).
            for (int i = mergeBlocks.Size - 1; i >= 0; i--)
            {
                this.Remove(mergeBlocks.GetBlock(i));
            }
        }

        public bool IsMerged(CellBlock cb)
        {
            // A block counts as merged only when SearchBlock returns the same non-null held block
            // for both its top-left corner and its bottom-right corner.
            CellBlock tmp = this.SearchBlock(cb.Row, cb.Col);
            return tmp != null && (tmp == this.SearchBlock(cb.Row2, cb.Col2));
        }

        /// <summary> Calculate the actual merged block by adjusting the original searched block which might touch/overlap others. </summary>
        /// <param name="block"> The original block - might or might not be changed after the call returns. 
        ///                      The changed block describe an actual merged block.
        /// </param>
        /// <returns> the actual block (may or may not be the same as the original block) </returns>
        public CellBlock CalActualBlock(CellBlock block)
        {
            // Repeats until stable, mutating the passed block. For example, a block covering rows
            // 2-3 that touches a merge over rows 3-5 grows to 2-5. If that then touches a merge
            // over 5-7, it grows to 2-7. The loop returns once every touched merge already fits
            // inside.
            for (; ; )
            {
                SortedCellBlockArray tb = this.GetTouchedBlocks(block);
                if (tb.IsEmpty())
                {
                    return block;
                }
                CellBlock tbb = tb.GetBounds();
                if (block.Contains(tbb))
                {
                    return block;
                }
                block.Union(tbb);
            }
        }

        /// <summary>
        /// yDir true means rows are inserted or deleted; false means columns. Returns null when no
        /// merges are held or none had to be removed or clipped.
        /// </summary>
        public SortedCellBlockArray Insdel(CellBlock block, bool bInsert, bool yDir)
        {
            if (this.Size == 0)
            {
                return null;
            }
            var msg = new SortedCellBlockArray();
            var xfix = new SortedCellBlockArray();
            // Signed shift amount. For example, inserting at a block 3 rows high gives cnt 3, and
            // deleting it gives -3.
            int cnt = (yDir ? block.Height : block.Width) * (bInsert ? 1 : -1);
            int row = block.Row;
            int col = block.Col;
            int row2 = block.Row2;
            int col2 = block.Col2;
            // Walks backwards so removeByPos(i) shifts only entries already visited.
            for (int i = this.Size - 1; i >= 0; i--)
            {
                var cb = this.GetBlock(i);
                if (yDir)
                {
                    int brow2 = cb.Row2;
                    // Merges that end above the edit row are unaffected and stay where they are.
                    if (brow2 >= row)
                    {
                        int bcol = cb.Col;
                        int bcol2 = cb.Col2;
                        // Only merges whose columns overlap the edited block's columns are
                        // considered.
                        if (bcol <= col2 && bcol2 >= col)
                        {
                            // A merge lying within the edited columns is moved or clipped. One
                            // that straddles the column edge cannot stay rectangular, so it is
                            // dropped below and reported in msg.
                            if (block.ContainsCol(bcol) && block.ContainsCol(bcol2))
                            {
                                int brow = cb.Row;
                                // The top moves only when the merge starts at or below the edit
                                // row; the bottom always moves by cnt.
                                int brow1 = (brow >= row) ? brow + cnt : brow;
                                int brow2p = cb.Row2 + cnt;
                                if (bInsert)
                                {
                                    // After an insert, a merge pushed wholly past ROW_MAX is
                                    // dropped. One pushed partly past has its bottom clipped to
                                    // ROW_MAX, and a copy of its old extent goes into msg.
                                    if (brow1 > KDSheet.ROW_MAX)
                                    {
                                        msg.insert(this.removeByPos(i));
                                    }
                                    else if (brow2p > KDSheet.ROW_MAX)
                                    {
                                        msg.insert(CellBlock.GetNewCellBlock(cb));
                                        cb.Row = brow1;
                                        cb.Row2 = KDSheet.ROW_MAX;
                                        xfix.insert(this.removeByPos(i));
                                    }
                                    else
                                    {
                                        cb.Offset(cnt, 0);
                                        xfix.insert(this.removeByPos(i));
                                    }
                                }
                                else
                                {
                                    // Delete rows 5-7 (cnt -3): a merge over 5-6 gives brow2p 3,
                                    // which is below 5, so it is dropped. A merge over 4-9 gives
                                    // brow1 4 and brow2p 6 and becomes 4-6. A merge over 6-10
                                    // becomes 5-7.
                                    if (brow2p < row)
                                    {
                                        msg.insert(this.removeByPos(i));
                                    }
                                    else if (brow1 < row)
                                    {
                                        // Top overlapped the deleted rows, so it is clipped to
                                        // start at the edit row unless it began above it.
                                        msg.insert(CellBlock.GetNewCellBlock(cb));
                                        cb.Row = Math.Min(brow, row);
                                        cb.Row2 = brow2p;
                                        xfix.insert(this.removeByPos(i));
                                    }
                                    else
                                    {
                                        cb.Offset(cnt, 0);
                                        xfix.insert(this.removeByPos(i));
                                    }
                                }
                            }
                            else
                            {
                                // Merges that straddle the edited columns are taken out and
                                // reported in msg.
                                msg.insert(this.removeByPos(i));
                            }
                        }
                    }
                }
                else
                {
                    int bcol2 = cb.Col2;
                    if (bcol2 >= col)
                    {
                        int brow = cb.Row;
                        int brow2 = cb.Row2;
                        if (brow <= row2 && brow2 >= row)
                        {
                            // Mirrors the row branch, with rows and columns swapped and COL_MAX as
                            // the limit.
                            if (block.ContainsRow(brow) && block.ContainsRow(brow2))
                            {
                                int bcol1 = cb.Col;
                                int bcol = (bcol1 >= col) ? bcol1 + cnt : bcol1;
                                int bcol2p = cb.Col2 + cnt;
                                if (bInsert)
                                {
                                    if (bcol > KDSheet.COL_MAX)
                                    {
                                        msg.insert(this.removeByPos(i));
                                    }
                                    else if (bcol2p > KDSheet.COL_MAX)
                                    {
                                        msg.Insert(CellBlock.GetNewCellBlock(cb));
                                        cb.Col = bcol;
                                        cb.Col2 = KDSheet.COL_MAX;
                                        xfix.Insert(this.RemoveByPos(i));
                                    }
                                    else
                                    {
                                        cb.Offset(0, cnt);
                                        xfix.insert(this.removeByPos(i));
                                    }
                                }
                                else
                                {
                                    if (bcol2p < col)
                                    {
                                        msg.insert(this.removeByPos(i));
                                    }
                                    else if (bcol < col)
                                    {
                                        msg.insert(CellBlock.GetNewCellBlock(cb));
                                        cb.Col = Math.Min(bcol1, col);
                                        cb.Col2 = bcol2p;
                                        xfix.insert(this.removeByPos(i));
                                    }
                                    else
                                    {
                                        cb.Offset(0, cnt);
                                        xfix.Insert(this.removeByPos(i));
                                    }
                                }
                            }
                            else
                            {
                                msg.insert(this.removeByPos(i));
                            }
                        }
                    }
                }
            }
            // Moved and clipped blocks were taken out during the walk and are reinserted together
            // here, so the sorted order is rebuilt only after every position has changed.
            this.InsertAll(xfix);
            if (msg.Size == 0)
            {
                msg = null;
            }
            return msg;
        }
    }
}
