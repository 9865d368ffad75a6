/*
 * Turns a write-back rule's current and history source rows into two outputs: delta rows in
 * RealSourceRows, which carry the amounts to apply, and snapshot rows in SRs, which the rule keeps
 * as its new history. CalcRealAmount clears both outputs first. When CanWriteBack is already
 * false, it only copies history into SRs. Otherwise it compares the two input lists and picks one
 * of three virtual steps: empty history means a new bill, empty current means a deletion, and
 * anything else is an edit. Edits pair rows by the CId of their SId through
 * SyncWriteBackSourceRow, turning each pair, addition or removal into a difference, a full amount
 * or a negated amount. Record-type rules emit zero-valued rows instead of amounts.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
    /// <summary>
    /// 反写操作控制器(各种算法一个控制器)
    /// </summary>
    /// <typeparam name="T">数据库表示符的泛型</typeparam>
    public abstract class WriteBackOperationController<T> where T : IDbIdentifier<T>
    {
        /// <summary>
        /// 检查能否被反写
        /// </summary>
        /// <param name="row">反写规则</param>
        public abstract void CheckCanWriteBack(WRule<T> row);

        /// <summary>
        /// 执行计算时要根据的操作选项，有时候需要先填充默认值再计算，有时候需要判断当前值填充默认值再计算
        /// </summary>
        public Kingdee.BOS.Orm.OperateOption Option { get; set; }

        /// <summary>
        /// 计算实际数量
        /// </summary>
        /// <param name="writebackrow">反写规则</param>
        public void CalcRealAmount(WRule<T> writebackrow)
        {
            // Both outputs are rebuilt from scratch on every call, so calling it twice for the
            // same rule does not double-count rows.
            writebackrow.RealSourceRows.Clear();
            writebackrow.SRs.Clear();
            // No row reaches RealSourceRows when writing back is not allowed, so no delta is
            // applied. The history rows still go into SRs so the earlier snapshot survives.
            if (!writebackrow.CanWriteBack)
            {
                foreach (var row in writebackrow.HistorySourceRows)
                {
                    writebackrow.SRs.Add(row.Clone());
                }
                return;
            }
            //新增单据
            if (writebackrow.HistorySourceRows.Count == 0)
            {
                // No history means a new bill. If both lists are empty, this branch still runs and
                // simply produces no rows.
                CalcNewWriteBackRowRealAmount(writebackrow);
            }
            //删除单据
            else if (writebackrow.CurrSourceRows.Count == 0)
            {
                // Reached only with non-empty history, so an empty current list means every
                // previously linked source row was removed.
                CalcDeleteWriteBackRowRealAmount(writebackrow);
            }
            //编辑单据
            else
            {
                // Both lists are non-empty, so rows may have been changed, added or dropped.
                CalcEditWriteBackRowRealAmount(writebackrow);
            }
        }

        /// <summary>
        /// 计算新增第二步的实际数量
        /// </summary>
        /// <param name="writebackrow"></param>
        protected virtual void CalcNewWriteBackRowRealAmount(WRule<T> writebackrow)
        {
            // For Record-type rules the source rows are registered with a zero amount, so they are
            // tracked without changing any quantity.
            if (writebackrow.WT == (int)WriteBackOpType.Record)
            {
                foreach (var row in writebackrow.CurrSourceRows)
                {
                    var cloneRow = row.Clone();
                    cloneRow.Val = 0m;

                    writebackrow.RealSourceRows.Add(cloneRow);
                    // The same clone object is stored in both lists here, so a change made through
                    // one entry shows through the other. The edit step stores separate clones.
                    writebackrow.SRs.Add(cloneRow);
                }
            }
            else
            {
                foreach (var row in writebackrow.CurrSourceRows)
                {
                    // Non-record rules push the full current amount as the delta, since there is
                    // no earlier value to subtract.
                    var cloneRow = row.Clone();

                    writebackrow.RealSourceRows.Add(cloneRow);
                    writebackrow.SRs.Add(cloneRow);
                }
            }
        }

        /// <summary>
        /// 计算编辑第二步的实际数量
        /// </summary>
        /// <param name="writebackrow"></param>
        protected virtual void CalcEditWriteBackRowRealAmount(WRule<T> writebackrow)
        {
            // Record-type edits emit zero-valued copies of every current row and ignore the
            // history, as for a new bill.
            if (writebackrow.WT == (int)WriteBackOpType.Record)
            {
                foreach (var row in writebackrow.CurrSourceRows)
                {
                    var cloneRow = row.Clone();
                    cloneRow.Val = 0m;

                    writebackrow.RealSourceRows.Add(cloneRow.Clone());
                    writebackrow.SRs.Add(cloneRow.Clone());
                }
            }
            else if (writebackrow.CurrSourceRows.Count == 1 && writebackrow.HistorySourceRows.Count == 1)
            {
                // Shortcut for exactly one row on each side, which avoids building the
                // dictionaries in SyncWriteBackSourceRow.
                var currRow = writebackrow.CurrSourceRows[0];
                var histRow = writebackrow.HistorySourceRows[0];

                var sId = currRow.SId;
                // Same CId means the same source row was edited, so only the difference is written
                // back. For example, history 5 and current 8 give a delta of 3 in BuildRealRow.
                if (sId.CId.Equals(histRow.SId.CId))
                {
                    BuildRealRow(writebackrow, currRow, histRow);
                }
                else
                {
                    // A different CId means the link moved to another source row. The new row gets
                    // its full amount and becomes the snapshot.
                    writebackrow.RealSourceRows.Add(currRow.Clone());
                    writebackrow.SRs.Add(currRow.Clone());
                    //复制一份供计算比较使用
                    var cloneRow = histRow.Clone();
                    // The old row gets a reversal: history Val 5 yields a row with MaxVal 5 and
                    // Val -5. It is not put into SRs because it is no longer linked.
                    cloneRow.MaxVal = histRow.Val;
                    cloneRow.Val = -1 * histRow.Val;
                    writebackrow.RealSourceRows.Add(cloneRow);
                }
            }
            else
            {
                // General case: rows are paired by CId. Pairs emit differences, current-only rows
                // emit their full amounts, and history-only rows emit negated amounts.
                var addDeleteInfo = SyncWriteBackSourceRow(writebackrow.CurrSourceRows, writebackrow.HistorySourceRows);
                foreach (var item in addDeleteInfo.EditList)
                {
                    BuildRealRow(writebackrow, item.Item1, item.Item2);
                }
                foreach (var item in addDeleteInfo.AddList)
                {
                    writebackrow.RealSourceRows.Add(item.Clone());
                    writebackrow.SRs.Add(item.Clone());
                }

                // Dropped rows are reversed as in the single-row case and, being gone from the
                // bill, never enter SRs.
                foreach (var item in addDeleteInfo.DeleteList)
                {
                    var cloneRow = item.Clone();
                    cloneRow.MaxVal = item.Val;
                    cloneRow.Val = -1 * item.Val;
                    writebackrow.RealSourceRows.Add(cloneRow);
                }
            }
        }

        /// <summary>
        /// Emits a difference row when the amount changed or when the repeat-write condition holds.
        /// It always records the current row in SRs.
        /// </summary>
        private void BuildRealRow(WRule<T> writebackrow, WSRow<T> currRow, WSRow<T> histRow)
        {
            // Even with unchanged amounts, a row with delta 0 is emitted when the rule allows more
            // than one write, this CId has already been written and no writes remain.
            if (currRow.Val != histRow.Val
                || (writebackrow.WriteTimes > 1
                && writebackrow.CIdIsWrited
                && writebackrow.LeftWriteTimes == 0))
            {
                var row = currRow.Clone();

                // MaxVal 0 is treated as unset and filled with the current amount. For example,
                // current 8, history 5 and MaxVal 0 give MaxVal 8 and Val 3.
                if (row.MaxVal == 0m)
                {
                    row.MaxVal = currRow.Val;
                }
                row.Val = currRow.Val - histRow.Val;
                writebackrow.RealSourceRows.Add(row);
            }
            // SRs gets the current row whether or not a delta was emitted, so the new snapshot
            // covers every paired row.
            writebackrow.SRs.Add(currRow.Clone());
        }

        /// <summary>
        /// 删除实际数量计算
        /// </summary>
        /// <param name="writebackrow"></param>
        protected virtual void CalcDeleteWriteBackRowRealAmount(WRule<T> writebackrow)
        {
            // Record-type deletions pass the history rows through with their amounts unchanged,
            // not negated.
            if (writebackrow.WT == (int)WriteBackOpType.Record)
            {
                foreach (var row in writebackrow.HistorySourceRows)
                {
                    var cloneRow = row.Clone();
                    writebackrow.RealSourceRows.Add(cloneRow);
                }
            }
            else
            {
                //最大数量置原有数量
                if (writebackrow.CurrSourceRows.Count == 0)
                {
                    // Each history row becomes a reversal, e.g. Val 4 gives MaxVal 4 and Val -4.
                    // SRs stays empty, so the rule keeps no snapshot after a deletion.
                    foreach (var row in writebackrow.HistorySourceRows)
                    {
                        var cloneRow = row.Clone();
                        cloneRow.MaxVal = row.Val;
                        cloneRow.Val = -1 * row.Val;
                        writebackrow.RealSourceRows.Add(cloneRow);
                    }
                }
            }
        }

        /// <summary>
        /// 同步WriteBackRow的SourceRows
        /// </summary>
        /// <param name="currentSourceRows">编辑后的业务主表</param>
        /// <param name="historySourceRows">编辑前的业务主表</param>
        protected static AED<WSRow<T>> SyncWriteBackSourceRow(WSRows<T> currentSourceRows, WSRows<T> historySourceRows)
        {
            // Matches current and history rows by the CId of their SId. Pairs go to EditList,
            // current-only rows to AddList and history-only rows to DeleteList.
            var addDeleteInfo = new AED<WSRow<T>>();
            Dictionary<string, WSRow<T>> currentSourceRowsCache = new Dictionary<string, WSRow<T>>();
            Dictionary<string, WSRow<T>> historysourceRowsCache = new Dictionary<string, WSRow<T>>();
            foreach (var item in currentSourceRows)
            {
                var partId = item.SId.CId;
                // Assigning through the indexer means a later row with a duplicate CId replaces
                // the earlier one, so only the last row for each CId takes part.
                currentSourceRowsCache[partId] = item;
            }
            foreach (var hItem in historySourceRows)
            {
                var partId = hItem.SId.CId;
                historysourceRowsCache[partId] = hItem;
            }
            foreach (var item in currentSourceRowsCache)
            {
                var partId = item.Key;
                var wsRow = item.Value;
                WSRow<T> historyWsRow;
                if (historysourceRowsCache.TryGetValue(partId, out historyWsRow))
                {
                    addDeleteInfo.EditList.Add(Tuple.Create(wsRow, historyWsRow));
                    // Removing each matched key leaves only the unmatched history rows for the
                    // delete pass below.
                    historysourceRowsCache.Remove(partId);
                }
                else
                {
                    addDeleteInfo.AddList.Add(wsRow);
                }
            }
            // Dictionary enumeration order is not guaranteed, so callers should not rely on the
            // order of the output lists.
            foreach (var hItem in historysourceRowsCache)
            {
                var hwsRow = hItem.Value;
                addDeleteInfo.DeleteList.Add(hwsRow);
            }
            return addDeleteInfo;
        }
    }
}
