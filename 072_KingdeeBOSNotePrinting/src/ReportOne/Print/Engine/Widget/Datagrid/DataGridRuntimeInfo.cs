/*
 * Tracks merged cells that span several design rows while a data grid is printed. Design-time
 * blocks are read once in the constructor. BeginRunDesignRow opens a runtime entry when a block's
 * first row starts. CalcReLargeMergeBlock adds each output row's height and candidate rows to
 * every open entry. When the block's last design row is reached, the entry is closed, and any
 * height the merged cell still lacks is spread over the stored adjustable rows and added to
 * CurUseHeight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.LayoutGrid.Context;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid
{
    class DataGridRuntimeInfo
    {
        public readonly int InitUseHeight;
        public readonly int MaxUseHeight;
        public readonly PWDataGrid DesignDataGrid;
        public readonly PWDataGrid RuntimeDataGrid;

        /// <summary>
        /// Starts equal to InitUseHeight and grows by the extra height that ModifyLinkRowHeight
        /// gives stretched rows.
        /// </summary>
        public int CurUseHeight;
        public bool BackwardOcupyDetail;
        public readonly List<DesignMergeInfo> DesignMergeInfos = new List<DesignMergeInfo>();
        /// <summary>
        /// Blocks whose first design row has started and whose last design row has not yet closed
        /// them.
        /// </summary>
        private readonly List<RuntimeMergeInfo> RuntimeMergeInfos = new List<RuntimeMergeInfo>();
        /// <summary>
        /// A short-lived buffer: FinishMergeBlocks fills it and ModifyLinkRowHeight empties it on
        /// every call.
        /// </summary>
        private readonly List<RuntimeMergeInfo> FinishMergeInfos = new List<RuntimeMergeInfo>();
        public Func<bool> CheckMereBlock;


        public DataGridRuntimeInfo(int curUseHeight, int maxUseHeight, PWDataGrid designDataGrid, PWDataGrid runtimeDataGrid)
        {
            this.InitUseHeight = curUseHeight;
            this.CurUseHeight = curUseHeight;
            this.MaxUseHeight = maxUseHeight;
            this.DesignDataGrid = designDataGrid;
            this.RuntimeDataGrid = runtimeDataGrid;

            this.InitDesignInfo();
        }

        #region Design Row And Merge Info

        /// <summary>
        /// Builds one DesignMergeInfo for each non-null block that spans more than one row, holding
        /// the IDs of the design rows it covers.
        /// </summary>
        private void InitDesignInfo()
        {
            var mergeBlocks = this.DesignDataGrid.getMergeBlocks();
            foreach (var mergeBlock in mergeBlocks)
            {
                if (mergeBlock == null)
                {
                    continue;
                }
                var mbStartRowIndex = mergeBlock.getTop();
                var mbEndRowIndex = mergeBlock.getBottom();
                // A block whose top and bottom are the same row is skipped, so merges inside a
                // single row never get runtime tracking.
                if (mbStartRowIndex == mbEndRowIndex)
                {
                    continue; //暂时不支持某一行进行合并单元格
                }
                var designRowIds = new List<string>();
                // The bounds are inclusive, so a block from row 2 to row 4 collects the IDs of
                // rows 2, 3 and 4, skipping any row that getRow returns as null.
                for (var i = mbStartRowIndex; i <= mbEndRowIndex; i++)
                {
                    var designRow = this.DesignDataGrid.getRow(i);
                    if (designRow == null)
                    {
                        continue;
                    }
                    designRowIds.Add(designRow.ID);
                }
                // StartRow and EndRow are the first and last collected IDs; they are what later
                // matching against design rows uses.
                var designMergeInfo = new DesignMergeInfo()
                {
                    MergeBlock = mergeBlock,
                    DesignRowIds = designRowIds,
                    StartRow = designRowIds.FirstOrDefault(),
                    EndRow = designRowIds.LastOrDefault()
                };
                this.DesignMergeInfos.Add(designMergeInfo);
            }
        }
        #endregion

        #region Runtime Row And Merge Info

        /// <summary>
        /// 完成合并单元格，设置输出行高至最高
        /// </summary>
        /// <param name="designRow"></param>
        /// <param name="force"></param>
        internal void FinishMergeBlocks(AbstractPWDataGridRow designRow, bool force)
        {
            // Walks backwards, so RemoveAt(i) only shifts entries that have already been visited.
            for (int i = this.RuntimeMergeInfos.Count - 1; i >= 0; i--)
            {
                var rtMergeInfo = this.RuntimeMergeInfos[i];
                if (rtMergeInfo == null)
                {
                    continue;
                }
                // With force set, every open block is closed whatever designRow is, and designRow
                // may be null; otherwise only blocks whose last design row ID matches are closed.
                if (force || (designRow != null && rtMergeInfo.LinkEndOutputRowId == designRow.ID))
                {
                    this.FinishMergeInfos.Add(rtMergeInfo);
                    this.RuntimeMergeInfos.RemoveAt(i);
                }
            }

            this.ModifyLinkRowHeight();
        }

        /// <summary>
        /// Each call for a design row that starts a block adds a fresh runtime entry for that
        /// block, with no accumulated height and an empty row store.
        /// </summary>
        private void RegistMergeBlockAndCell(AbstractPWDataGridRow designRow)
        {
            if (designRow == null)
                return;
            foreach (var dmMergeInfo in this.DesignMergeInfos)
            {
                if (dmMergeInfo == null)
                {
                    continue;
                }
                if (dmMergeInfo.StartRow != designRow.ID)
                {
                    continue;
                }
                var rtMergeInfo = new RuntimeMergeInfo()
                {
                    BeloneMergeBlock = dmMergeInfo.MergeBlock,
                    AppendRowHeight = 0,
                    OutputRowStore = new HashSet<AbstractPWDataGridRow>(),
                    LinkEndOutputRowId = dmMergeInfo.EndRow
                };
                this.RuntimeMergeInfos.Add(rtMergeInfo);
            }
        }

        private static bool test = false;//单元格合并期间,是否不论行能否调整高度都记录为合并输出行
        private void ModifyLinkRowHeight()
        {
            // Among all blocks closed in this pass, only the largest shortfall is applied, not the
            // sum. The rows of all of them are joined in one set, so a row shared by two blocks is
            // stretched once.
            if (this.FinishMergeInfos.Count > 0)
            {
                int maxMergeRowHeight = 0;
                var finalNeedModifyOutputRowStore = new HashSet<AbstractPWDataGridRow>();
                foreach (var mergeInfo in this.FinishMergeInfos)
                {
                    // Shortfall is the height the merged cell needs minus the height the spanned
                    // rows already give, e.g. 300 − 250 = 50; a negative value never beats the
                    // start value of 0.
                    var notModifyHeight = mergeInfo.MergeCellNeedHeight - mergeInfo.AppendRowHeight;
                    maxMergeRowHeight = Math.Max(maxMergeRowHeight, notModifyHeight);
                    foreach (var outputRow in mergeInfo.OutputRowStore)
                    {
                        // Rows that cannot adjust their height are left out again here, even if
                        // they were stored while open.
                        if (!outputRow.isAdjustHeight())
                        {
                            continue;
                        }
                        finalNeedModifyOutputRowStore.Add(outputRow);
                    }
                }
                // With no shortfall or no adjustable rows, nothing changes and CurUseHeight stays
                // as it was.
                if (maxMergeRowHeight > 0 && finalNeedModifyOutputRowStore.Count > 0)
                {
                    // The whole shortfall is added before it is spread across the rows.
                    this.CurUseHeight += maxMergeRowHeight;
                    // Integer division plus one, so the shares never fall short: for 10 spread
                    // over 3 rows the share is 10/3 + 1 = 4.
                    var avgModifyRowHeight = maxMergeRowHeight / finalNeedModifyOutputRowStore.Count + 1;
                    foreach (var outputRow in finalNeedModifyOutputRowStore)
                    {
                        // Each row takes the share or whatever is left, whichever is smaller: with
                        // 10 and share 4 the rows get 4, 4 and then 2, which adds up to exactly
                        // 10.
                        var canIncreaseHeight = maxMergeRowHeight > avgModifyRowHeight ? avgModifyRowHeight : maxMergeRowHeight;
                        maxMergeRowHeight -= canIncreaseHeight;

                        var outPutRowHeight = outputRow.getHeight() + canIncreaseHeight;
                        outputRow.setHeight(outPutRowHeight);
                        // Each non-null cell is resized to the new row height so it fills the
                        // stretched row.
                        for (int colIndex = 0, colCount = outputRow.getCellCount(); colIndex < colCount; colIndex++)
                        {
                            var outputCell = outputRow.getCell(colIndex);
                            if (outputCell != null)
                            {
                                outputCell.SetRectangleByRowHeight(outPutRowHeight);
                            }
                        }
                    }
                }
            }
            // Cleared even when nothing was stretched, so closed blocks are never processed twice.
            this.FinishMergeInfos.Clear();
        }

        /// <summary>
        /// Returns the largest shortfall over the still-open blocks; it is 0 when none are open or
        /// when the rows already cover every merged cell.
        /// </summary>
        public int GetMergeNeedHeight()
        {
            int mergeNeedHeightMax = 0;
            foreach (var mergeInfo in this.RuntimeMergeInfos)
            {
                var notModifyHeight = mergeInfo.MergeCellNeedHeight - mergeInfo.AppendRowHeight;
                mergeNeedHeightMax = Math.Max(mergeNeedHeightMax, notModifyHeight);
            }
            return mergeNeedHeightMax;
        }
        #endregion

        #region Event
        internal void BeginRunDesignRow(AbstractPWDataGridRow row, string instanceId)
        {
            this.RegistMergeBlockAndCell(row);
        }

        internal void EndRuntDesignRow(AbstractPWDataGridRow row, string instanceId)
        {
            if (row == null)
                return;
            //明细行才进行处理
            if (row.GetType() == typeof(PWDetailRow))
            {
                this.CalcFinishMergeBlock(row);
            }
        }

        /// <summary>
        /// A hidden non-detail row outputs nothing, but blocks ending on it must still close, or
        /// their rows would never be stretched.
        /// </summary>
        internal void HideDesignRow(AbstractPWDataGridRow designRow)
        {
            if (designRow != null && designRow.GetType() != typeof(PWDetailRow))
            {
                //不构建行数据
                //但需要计算行合并，修正行高
                this.CalcFinishMergeBlock(designRow);
            }
        }

        internal void CalcFinishMergeBlock(AbstractPWDataGridRow designRow)
        {
            this.FinishMergeBlocks(designRow, false);
        }

        internal void CalcReLargeMergeBlock(AbstractPWDataGridRow outputRow)
        {
            // The row's height is read after its child widgets have been laid out.
            var outputRowUsedHeightAfterOutPutChildWidget = outputRow.getHeight();
            var designMergeBlockOutPutDataGridCellDic = new Dictionary<MergeBlock, MergeOutputDataGridCell>();
            //从输出行遍历， 找到需要元素合并并修正高度的格子，并找到对应的合并信息
            for (int colIndex = 0, colCount = outputRow.getCellCount(); colIndex < colCount; colIndex++)
            {
                var cell = outputRow.getCell(colIndex) as MergeOutputDataGridCell;
                if (cell == null || cell.LinkDesignMergeBlock == null)
                {
                    continue;
                }
                if (designMergeBlockOutPutDataGridCellDic.ContainsKey(cell.LinkDesignMergeBlock))
                {
                    continue;
                }
                designMergeBlockOutPutDataGridCellDic[cell.LinkDesignMergeBlock] = cell;
            }

            foreach (var mergeInfo in this.RuntimeMergeInfos)
            {
                MergeOutputDataGridCell dataGridCell;
                if (designMergeBlockOutPutDataGridCellDic.ContainsKey(mergeInfo.BeloneMergeBlock))
                {
                    dataGridCell = designMergeBlockOutPutDataGridCellDic[mergeInfo.BeloneMergeBlock];
                    // Only a row that holds the block's merged cell refreshes the needed height
                    // and the cell used for the pagination check; the latest such row wins.
                    mergeInfo.MergeCellNeedHeight = dataGridCell.MergeCellNeedHeight;
                    mergeInfo.outPutGridCell = dataGridCell;                    
                }

                // Each open block adds this row's height, whether or not the row holds the block's
                // cell. This running total is what the shortfall is measured against.
                mergeInfo.AppendRowHeight += outputRowUsedHeightAfterOutPutChildWidget;
                // While the static switch is off, only rows that can adjust their height are kept
                // as candidates for stretching.
                if (test || outputRow.isAdjustHeight())
                {
                    mergeInfo.OutputRowStore.Add(outputRow);
                }
            }

        }

        /// <summary>
        /// Returns false for a null block, for a block with no open entry, or for an entry whose
        /// merged cell has not been output yet.
        /// </summary>
        internal bool IsMergeBlockNeedPagination(MergeBlock mergeBlock)
        {
            if (mergeBlock == null)
                return false;
            foreach (var mergeInfo in this.RuntimeMergeInfos)
            {
                if (mergeInfo == null)
                {
                    continue;
                }
                if (!mergeInfo.BeloneMergeBlock.IsSameInstance(mergeBlock))
                {
                    continue;
                }
                // Answers from the first open entry for the same block instance.
                return mergeInfo.IsNeedPagination;
            }
            return false;
        }
        #endregion
    }

    class DesignMergeInfo
    {
        public MergeBlock MergeBlock;
        public List<string> DesignRowIds;
        public string StartRow, EndRow;
    }

    class RuntimeMergeInfo
    {
        public MergeBlock BeloneMergeBlock;
        public MergeOutputDataGridCell outPutGridCell;
        /// <summary>
        /// Sum of the heights of the output rows passed to CalcReLargeMergeBlock since the block
        /// opened.
        /// </summary>
        public int AppendRowHeight;
        /// <summary>
        /// Copied from the merged output cell each time a row carrying that cell is processed.
        /// </summary>
        public int MergeCellNeedHeight;
        /// <summary>
        /// Output rows that may be stretched when the block closes; the set holds each row only
        /// once.
        /// </summary>
        public HashSet<AbstractPWDataGridRow> OutputRowStore;
        /// <summary>
        /// Design row ID of the block's last row; FinishMergeBlocks compares it with the design row
        /// being closed.
        /// </summary>
        public string LinkEndOutputRowId;
        public bool IsNeedPagination
        {
            get
            {
                return outPutGridCell != null && outPutGridCell.IsNeedPagination;
            }
        }
    }
}
