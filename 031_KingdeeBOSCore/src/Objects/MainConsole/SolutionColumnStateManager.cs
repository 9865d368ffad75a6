/*
 * Specializes the keyed-list manager for card layout columns: keys are column numbers and children
 * are card details whose ColumnIndex, ColumnOrder and ColumnColsSum are rewritten as cards move.
 * Init makes the caller's dictionary the live state and a copied HistorySolutionColumnStateManager
 * the snapshot, and later moves update both. AppendCards merges cards from chosen columns into one
 * target column, restoring columns dropped from the selection from History, then recomputes every
 * column's width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.DataEntity.KDH5Card;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Objects.MainConsole
{
    public class SolutionColumnStateManager: MultiListStateManager<int,H5LayoutCadDetail>
    {
        /// <summary>
        /// Static instance shared by every caller; its state lasts between calls until Init runs
        /// again.
        /// </summary>
        public static SolutionColumnStateManager Current = new SolutionColumnStateManager();
        public override void Init(Dictionary<int, List<H5LayoutCadDetail>> cardList)
        {
            Clear();
            // The caller's dictionary is used as is, so later moves change the caller's lists,
            // while History gets separate list copies of the same cards and so keeps the original
            // membership.
            _keyChildenDic = cardList;
            var solutionColumnStateManager= new HistorySolutionColumnStateManager();
            solutionColumnStateManager.Init(cardList);
            History = solutionColumnStateManager;
        }

        /// <summary>
        /// Next free order is one above the highest ColumnOrder among cards that are not deleted;
        /// e.g. orders 1 and 3 give 4, and an empty column gives 1.
        /// </summary>
        protected override int InitialIndex(int key)
        {
            var columns = GetChildren(key);
            var index = 1;
            if (columns.Count > 0)
            {
                index += columns.Max(t => t.IsDeleteCard ? 0 : t.ColumnOrder);
            }

            return index;
        }

        protected override void SetChildIndex(int key, H5LayoutCadDetail child, ref int index)
        {
            if (!child.IsDeleteCard)
            {
                child.ColumnIndex =key;
                child.ColumnColsSum = 1;
                // Pre-increment: with index 4 the card gets order 5 and index is 5 for the next
                // card. Deleted cards are left untouched and do not advance the number.
                child.ColumnOrder =index += 1;
            }
        }

        /// <summary>
        /// Unlike the base, moves through MoveTwoDimension so the card's column and order fields
        /// are updated and History follows.
        /// </summary>
        public override void SwapChild(H5LayoutCadDetail child, int targetKey, int targetIndex = -1)
        {
            if (child != null)
            {
                var oldKey = this.FindKey(child);
                if (!oldKey.Equals(targetKey))
                {
                    this.MoveTwoDimension(oldKey, child, targetKey, targetIndex);
                }
            }
        }
        
        public void MoveTwoDimension(int sourceIndex,H5LayoutCadDetail currentItem, int targetIndex, int targetIndex2)
        {
            var currentList = GetChildren(sourceIndex);
            var targetList = GetChildren(targetIndex);

            // Dimension 0 reads and writes ColumnIndex, any other dimension ColumnOrder; the last
            // callback moves the item from the source list to the end of the target list.
            ListUtils.MoveTwoDimension(currentList,targetList, currentItem, targetIndex, targetIndex2,
                        (item, d) => d == 0 ? item.ColumnIndex : item.ColumnOrder,
                        (item, d,value) =>
                        {
                            if (d == 0)
                            {
                                item.ColumnIndex = value;
                            }
                            else
                            {
                                item.ColumnOrder = value;
                            }
                        },
            item =>
            {
                currentList.Remove(item);
                targetList.Add(item);
            });

            // History's SwapChild is the base one and changes only list membership; the card
            // object is shared, so its updated fields already show there.
            if (History != null)
            {
                History.SwapChild(currentItem, targetIndex,targetIndex2);
            }

        }
        
        public void RefreshAllColumnColsSum()
        {
            foreach (var column in _keyChildenDic)
            {
                RefreshColumnColsSum(column.Value);
            }
        }

        /// <summary>
        /// Every card in the column gets the largest CardColsSum among its cards that are not
        /// deleted; e.g. 2, 3 and a deleted 5 give 3 to all three.
        /// </summary>
        public void RefreshColumnColsSum(List<H5LayoutCadDetail> colCardList)
        {
            if (colCardList != null && colCardList.Count > 0)
            {
                var max = colCardList.Max(t => t.IsDeleteCard ? 0 : t.CardColsSum);
                foreach (var cardDetail in colCardList)
                {
                    cardDetail.ColumnColsSum = max;
                }
            }
        }
        
        /// <summary>
        /// Acts only when the target column and order are positive and the column exists; columns
        /// in appendColIndexs are merged into the target, those in noAppendColIndexs are left out,
        /// and columns named last time but now in neither list are restored from History. Init must
        /// run first, as History is used.
        /// </summary>
        public void AppendCards(List<int> appendColIndexs, List<int> noAppendColIndexs, int targetColIndex, int targetColOrder)
        {
            // Columns named by the previous call, merged or not.
            var colIndexs = new List<int>();
            colIndexs.AddRange(_tempAppendColIndexs);
            colIndexs.AddRange(_tempNoAppendColIndexs);
            List<H5LayoutCadDetail> cols;
            if (appendColIndexs != null&&noAppendColIndexs!=null&&
                targetColIndex > 0 &&targetColOrder>0 &&
                _keyChildenDic.TryGetValue(targetColIndex, out cols) 
                )
            {
                // Card at the target position; null when no live card there has that order.
                var targetColCard = cols.FirstOrDefault(x => !x.IsDeleteCard && x.ColumnOrder == targetColOrder);
                // A change in the total count, in the merged count or in the columns themselves
                // means the selection differs from the last call.
                if (appendColIndexs.Count+noAppendColIndexs.Count != colIndexs.Count ||
                    appendColIndexs.Count != _tempAppendColIndexs.Count ||
                    !new HashSet<int>(appendColIndexs).SetEquals(_tempAppendColIndexs) ||
                    !new HashSet<int>(noAppendColIndexs).SetEquals(_tempNoAppendColIndexs))
                {
                    // Sorting also reorders the caller's list, which is stored below.
                    appendColIndexs.Sort();
                    var toRecover = colIndexs.Except(appendColIndexs).Except(noAppendColIndexs);
                    this.Recover(toRecover, targetColCard);

                    // E.g. last call appended {2} and this one {2, 3}: nothing is restored,
                    // toRemove is {3}, column 2's History cards leave the target column, column 3
                    // is emptied, and AddRange puts into the target the History cards of 2 and 3
                    // that no column now holds.
                    var toRemove = appendColIndexs.Except(_tempAppendColIndexs);
                    if (toRemove.Count()>0)
                    {
                        var others = colIndexs.Except(toRecover);
                        this.RemoveRangeFromHistory(targetColIndex, others);
                        this.RemoveRange(toRemove);
                        this.AddRange(targetColIndex, appendColIndexs);
                    }
                    // The caller's lists are kept by reference for the next comparison.
                    _tempAppendColIndexs = appendColIndexs;
                    _tempNoAppendColIndexs = noAppendColIndexs;
                    RefreshAllColumnColsSum();
                }

                // Runs on every accepted call, even with an unchanged selection, recording the
                // target card under the target column in History.
                History.SwapChild(targetColCard, targetColIndex,-1 );
            }
        }
    }
}
