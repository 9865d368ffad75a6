/*
 * Turns a designed grid of group rows, detail rows and columns into the rows printed on one page,
 * reading records from a named data source until the height runs out or the data ends. Copy makes
 * the output widget, which shares the design row and column tables but gets its own output columns
 * and merge block clones. Executing runs on the design grid with that copy as outputWidget. It
 * walks the design rows, fills detail rows through executeDetailRows and executeRow, and jumps
 * back to a group's first row when a group ends. It then sizes merged cells and the grid
 * rectangle. Pagination state lives in one CustomGridExecuteContext that Executing,
 * executeDetailRows and executeRow all read and write.
 */
using System;
using System.Collections;
using System.Drawing;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Merge;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.NotePrinting.ReportOne.Print;
using Kingdee.BOS.Resource;
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid {
    /// <summary>
    /// Printable grid widget. It serves both as the design grid and, through Copy, as the per-page
    /// output grid that receives executed rows.
    /// </summary>
    public class PWCustomDataGrid : AbstractPrintWidget, IPaginationSupport, IDatasourceSupport {
        /// <summary>
        /// Key for the minimum number of detail rounds. It is read from the detail row's context,
        /// then from the grid, then from an executed row. It is written back when a page stops
        /// early and cleared once the loop completes.
        /// </summary>
        private const string ExtProp_DetailRowMinLoopTimes = "minLoopTimes";
        /// <summary>
        /// Flag key read from output rows' extension properties. checkSinkToBottom also reuses it
        /// on the grid to store the computed sink distance.
        /// </summary>
        public const string ExtProp_SinkToBottom = "sinkToBottom";
        
        /// <summary>
        /// Design rows keyed by boxed int index, filled as 0..n-1 in creation order. Copy hands the
        /// same Hashtable to the output grid, so both grids read the same design rows.
        /// </summary>
        private System.Collections.Hashtable _rows;
        /// <summary>
        /// Design columns keyed by int index in creation order. Copy shares this table too, while
        /// output widths live in _outputColumns.
        /// </summary>
        private System.Collections.Hashtable _columns;
        private string _ds;
        /// <summary>
        /// Merge blocks in row/column coordinates. They hold design coordinates on the design grid
        /// and output-row coordinates on the output grid after copyGroupMergeBlocks and outputRow
        /// adjust them.
        /// </summary>
        private System.Collections.IList _mergeBlocks;
        /// <summary>
        /// Rows produced for this page in print order. A row's position in this list is the row
        /// index that output merge blocks and calculateMerge use.
        /// </summary>
        private System.Collections.ArrayList _outputRows;
        /// <summary>
        /// Only assigned in Copy, so on a grid that was never produced by Copy this stays null and
        /// the output column getters cannot be used.
        /// </summary>
        private System.Collections.ArrayList _outputColumns;
        
        public PWCustomDataGrid() : 
                base() {
            this._rows = new System.Collections.Hashtable();
            this._columns = new System.Collections.Hashtable();
            this._outputRows = new System.Collections.ArrayList();
            this._mergeBlocks = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// Type 2 makes a detail row and type 1 a group row. The new row takes the next free index,
        /// so indices stay contiguous from 0.
        /// </summary>
        public AbstractPWDataGridRow addRow(int type) {
            return this.createRow(type, this._rows.Count);
        }
        
        /// <summary>
        /// A new row starts with one cell per existing column; columns added later insert cells
        /// into it. Any type other than 1 or 2 throws ArgumentException before anything is stored.
        /// </summary>
        private AbstractPWDataGridRow createRow(int type, int rowIndex) {
            AbstractPWDataGridRow row;
            if ((type == 2)) {
                row = new PWDetailRow(this._columns.Count);
            }
            else {
                if ((type == 1)) {
                    row = new PWGroupRow(this._columns.Count);
                }
                else {
                    throw new System.ArgumentException("Type error.");
                }
            }
            this._rows.Add(rowIndex, row);
            return row;
        }
        
        public int getRowsCount() {
            return this._rows.Count;
        }
        
        public AbstractPWDataGridRow getRow(int rowIndex) {
            return ((AbstractPWDataGridRow)(this._rows[rowIndex]));
        }
        
        /// <summary>
        /// Reverse lookup by a linear scan with Equals. A row that is not in the table yields 0,
        /// which looks the same as the first design row.
        /// </summary>
        public int getIndexOfRow(AbstractPWDataGridRow row) {
            foreach (System.Collections.DictionaryEntry de in this._rows) {
                if (row.Equals(de.Value)) {
                    return ((int)(de.Key));
                }
            }
            return 0;
        }
        
        public PWDataGridColumn addColumn() {
            return this.createColumn(this._columns.Count);
        }
        
        /// <summary>
        /// Each existing row gets a cell inserted at the new column's index, so every row keeps one
        /// cell per column whichever order rows and columns were added in.
        /// </summary>
        private PWDataGridColumn createColumn(int colIndex) {
            PWDataGridColumn column = new PWDataGridColumn();
            this._columns.Add(colIndex, column);
            // insert cell for every row.
            for (int i = 0, count = this.getRowsCount(); (i < count); i = (i + 1)) {
                this.getRow(i).insertCell(colIndex);
            }
            return column;
        }
        
        public int getColumnCount() {
            return this._columns.Count;
        }
        
        public PWDataGridColumn getColumn(int colIndex) {
            return ((PWDataGridColumn)(this._columns[colIndex]));
        }
        
        public System.Collections.IList getMergeBlocks() {
            return this._mergeBlocks;
        }
        
        public System.Collections.IList getOutputRows() {
            return this._outputRows;
        }
        
        /// <summary>
        /// The index is a position in the output list, not a design row index.
        /// </summary>
        public AbstractPWDataGridRow getOutputRow(int idx) {
            return ((AbstractPWDataGridRow)(this.getOutputRows()[idx]));
        }
        
        public System.Collections.IList getOutputColumns() {
            return this._outputColumns;
        }
        
        public PWDataGridColumn getOutputColumn(int colIndex) {
            return ((PWDataGridColumn)(this._outputColumns[colIndex]));
        }
        
        public void setDatasource(string ds) {
            this._ds = ds;
        }
        
        public string getDatasource() {
            return this._ds;
        }
        
        /// <summary>
        /// Scans top-down for the first design row at this group level, or returns -1. With design
        /// levels 0,1,2,1,0 (detail at level 2), level 1 gives 1.
        /// </summary>
        private int getFirstRowOfGroupLevel(int level) {
            for (int i = 0, count = this.getRowsCount(); (i < count); i = (i + 1)) {
                if ((level == this.getRow(i).getGroupLevel())) {
                    return i;
                }
            }
            return -1;
        }
        
        /// <summary>
        /// Bottom-up counterpart of getFirstRowOfGroupLevel. With levels 0,1,2,1,0, level 1 gives
        /// 3, the group's closing row.
        /// </summary>
        private int getLastRowOfGroupLevel(int level) {
            for (int i = (this.getRowsCount() - 1); (i >= 0); i = (i - 1)) {
                if ((level == this.getRow(i).getGroupLevel())) {
                    return i;
                }
            }
            return -1;
        }
        
        /// <summary>
        /// Resets the output-once flag on rows at this level and every deeper level, so their
        /// headers and footers can print again for the next group.
        /// </summary>
        private void clearOutputOnceMark(int level) {
            for (int rowIndex = 0, rowCount = this.getRowsCount(); (rowIndex < rowCount); rowIndex = (rowIndex + 1)) {
                AbstractPWDataGridRow row = this.getRow(rowIndex);
                if ((row.getGroupLevel() >= level)) {
                    row.setOutputOnce(false);
                }
            }
        }
        
        /// <summary>
        /// Picks the first detail row that is not a backward/forward row. Executing derives the
        /// group depth from its level. With no such row it throws the localized message.
        /// </summary>
        private int getDetailRowIndex() {
            for (int rowIndex = 0, rowCount = this.getRowsCount(); (rowIndex < rowCount); rowIndex = (rowIndex + 1)) {
                AbstractPWDataGridRow row = this.getRow(rowIndex);
                if (((row is PWDetailRow) 
                            && (row.isBackwardForward() == false))) {
                    return rowIndex;
                }
            }
            throw new Exception(ResManager.LoadKDString("没有数据行", "002024030007204", SubSystemType.RPT, new object[0]));
        }
        
        public bool IsOutputEnd() {
            return this.getGridExecuteContext().isOutputEnd();
        }
        
        /// <summary>
        /// The copy shares _rows and _columns with this grid, so row executions on either see the
        /// same design rows and cells. Output columns are fresh copies, so width changes in
        /// RecursionChildrenFill only touch the copy.
        /// </summary>
        public override IPrintWidget Copy() {
            PWCustomDataGrid copy = ((PWCustomDataGrid)(base.Copy()));
            copy._rows = this._rows;
            copy._columns = this._columns;
            copy._outputColumns = new System.Collections.ArrayList();
            for (int i = 0, count = this._columns.Count; (i < count); i = (i + 1)) {
                copy._outputColumns.Add(((PWDataGridColumn)(this._columns[i])).Copy());
            }
            copy.setDatasource(this.getDatasource());
            if ((this.getMergeBlocks() != null)) {
                for (int i = 0, count = this.getMergeBlocks().Count; (i < count); i = (i + 1)) {
                    copy.getMergeBlocks().Add(((Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge.MergeBlock)(this.getMergeBlocks()[i])).clone());
                }
            }
            return copy;
        }
        
        public override ExecuteContext GetContext() {
            return this.getGridExecuteContext();
        }
        
        /// <summary>
        /// Lazily creates the grid context in the inherited _executeContext field on first use.
        /// GetContext returns this same object, so the grid and its callers share one state.
        /// </summary>
        private Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context.CustomGridExecuteContext getGridExecuteContext() {
            if ((this._executeContext == null)) {
                this._executeContext = new Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context.CustomGridExecuteContext(this);
            }
            return ((Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context.CustomGridExecuteContext)(this._executeContext));
        }
        
        /// <summary>
        /// Output a row that finished calculated.
        /// </summary>
        private void outputRow(AbstractPWDataGridRow rowToOutput, bool isGrow, Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context.TemporaryOutput tempOutput) {
            // The row goes both to the page output and to the temporary per-level output. A row
            // from a later detail round (isGrow) also makes MergeHelper.adjustInserRow account for
            // a row inserted at its new index.
            this.getOutputRows().Add(rowToOutput);
            tempOutput.addRow(rowToOutput);
            if (isGrow) {
                Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Merge.MergeHelper.adjustInserRow(this.getMergeBlocks(), (this.getOutputRows().Count - 1), true);
            }
        }
        
        /// <summary>
        /// Uses the current output count as the position the hidden row would have taken.
        /// </summary>
        private void hideRow(AbstractPWDataGridRow oriRow) {
            this.hideRow(this.getOutputRows().Count, oriRow);
        }
        
        private void hideRow(int idx, AbstractPWDataGridRow oriRow) {
        }
        
        /// <summary>
        /// Since the output copy shares the design row table, outputGrid.getRow(i) and
        /// this.getRow(i) are the same design row. The loop index i is therefore a design row index
        /// that may jump back to a group start.
        /// </summary>
        protected override void Executing(IWidgetExecuteHelper helper, IPrintWidget outputWidget) {
            PWCustomDataGrid outputGrid = ((PWCustomDataGrid)(outputWidget));
            // A dead context produces a zero-height widget and reports output as finished without
            // touching the data source.
            if (this.getGridExecuteContext().IsDead) {
                outputWidget.Rectangle = new System.Drawing.Rectangle(outputWidget.Rectangle.Location, new System.Drawing.Size(outputWidget.Rectangle.Width, 0));
                this.getGridExecuteContext().setOutputEnd(true);
                return;
            }
            // Running bottom edge, starting at the grid's top. executeDetailRows compares it with
            // the allowed height and advances it by each printed row.
            int addedY = outputGrid.Rectangle.Y;
            int maxHeightToAdjust = (this.GetContext().isAdjustHeight() ? this.GetContext().getMaxHeightToAdjust() : this.GetContext().getContainerHeight());
            AuxExecuteDetail auxParam = new AuxExecuteDetail();
            int currentLevel = 0;
            int i = 0;
            int dataRowCount = outputGrid.getRowsCount();
            bool canBreak = false;
            int continueGroup = -1;
            // A pending tail-group shortage from the previous page is read and cleared here, so
            // this run starts fresh. While it is set, detail rows are skipped until the current
            // group closes.
            bool isNotEnoughThisGroup = this.getGridExecuteContext().isNotEnoughOutputTailGroupRow();
            this.getGridExecuteContext().setNotEnoughOutputTailGroupRow(false);
            // obtain the detail row index
            int detailIdx = this.getDetailRowIndex();
            // One slot per group level up to the detail level. A detail row at level 2 gives depth
            // 3, matching how dealIllogicalEnd indexes isIllogical by group level.
            int groupDepth = (outputGrid.getRow(detailIdx).getGroupLevel() + 1);
            Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context.TemporaryOutput tempOutput = new Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context.TemporaryOutput(groupDepth);
            // data printing
            bool isOntoGrowGroups = false;
            while ((i < dataRowCount)) {
                AbstractPWDataGridRow row = outputGrid.getRow(i);
                currentLevel = row.getGroupLevel();
                bool isLastRowOfGrid = (i == (dataRowCount - 1));
                if ((row is PWDetailRow)) {
                    // While a divide-page group has ended or the previous page ran short, the
                    // detail row is not executed. It still counts as containing detail, so later
                    // checks treat detail as printed.
                    if ((isNotEnoughThisGroup || (continueGroup >= 0))) {
                        outputGrid.hideRow(row);
                        tempOutput.markContainsDetail();
                        auxParam.setDetailOutputed(true);
                    }
                    else {
                        PWDetailRow detailRow = ((PWDetailRow)(row));
                        auxParam.setAddedY(addedY);
                        // True when the detail loop stopped for space, end of data, remaining
                        // content or a finished fixed repeat count.
                        canBreak = PWCustomDataGrid.executeDetailRows(helper, this, outputGrid, detailRow, auxParam, tempOutput, isOntoGrowGroups, null);
                        addedY = auxParam.getAddedY();
                    }
                }
                // Group-end level left by the detail loop: 0 when data is exhausted, -1 while
                // records remain, int.MinValue after backToGroupStart.
                int endLevel = this.getGridExecuteContext().getLevelOfGroupEnd();
                // A tail group that did not fit on this page makes every remaining design row pass
                // without further action.
                if (this.getGridExecuteContext().isNotEnoughOutputTailGroupRow()) {
                    i = (i + 1);
                    continue;
                }
                // After a divide-page group closes, nothing more is executed on this page. The
                // scan only resets state when it reaches the closing row of the level that ended,
                // and continueGroup stays set.
                if ((continueGroup >= 0)) {
                    if (((currentLevel == endLevel) 
                                && (i == outputGrid.getLastRowOfGroupLevel(currentLevel)))) {
                        // the level of group is ended, and move forward (back to the next group).
                        this.backToGroupStart(currentLevel);
                        tempOutput.accept(currentLevel);
                        isNotEnoughThisGroup = false;
                        isOntoGrowGroups = false;
                    }
                    i = (i + 1);
                    continue;
                }
                // Data is exhausted, so the remaining design rows are only walked past.
                if ((endLevel == 0)) {
                    i = (i + 1);
                    continue;
                }
                if ((endLevel >= currentLevel)) {
                    // The closing row of the group that just ended. The cast assumes the last row
                    // at that level is a group row.
                    if (((currentLevel == endLevel) 
                                && (i == outputGrid.getLastRowOfGroupLevel(currentLevel)))) {
                        continueGroup = (((PWGroupRow)(row)).getGroupDesc().isDividePageWhenDifferent() ? currentLevel : -1);
                        // When the group forces a page break or the detail loop already stopped,
                        // the scan resets the group and moves on past it. Otherwise it loops back
                        // to print the next group.
                        if (((continueGroup >= 0) 
                                    || canBreak)) {
                            this.backToGroupStart(currentLevel);
                            tempOutput.accept(currentLevel);
                            isNotEnoughThisGroup = false;
                            isOntoGrowGroups = false;
                            i = (i + 1);
                        }
                        else {
                            // i returns to the group's first design row so the group's headers and
                            // details run again for the next key. The design merge blocks are
                            // copied for the rows about to be produced.
                            i = this.backToGroupStart(currentLevel);
                            tempOutput.accept(currentLevel);
                            isNotEnoughThisGroup = false;
                            isOntoGrowGroups = false;
                            this.copyGroupMergeBlocks(outputGrid, currentLevel);
                        }
                    }
                    else {
                        i = (i + 1);
                    }
                }
                else {
                    i = (i + 1);
                }
            }
            // Order matters. Illogical ends are repaired first, merges are sized from final row
            // heights, and then the grid height is summed. All design refer cells are cleared
            // before the sink distance is computed from those heights.
            outputGrid.dealIllogicalEnd(tempOutput);
            outputGrid.calculateMerge();
            outputGrid.syncOutputRectangle();
            outputGrid.clearReferCell(0, (outputGrid.getRowsCount() - 1));
            outputGrid.checkSinkToBottom();
            // A cell still paginating its children keeps the grid unfinished so the next page
            // continues. Otherwise output ends only when data ran out (level 0) and no tail group
            // is pending.
            if (this.getGridExecuteContext().isChildrenPaginating()) {
                this.getGridExecuteContext().setOutputEnd(false);
            }
            else {
                this.getGridExecuteContext().setOutputEnd(((this.getGridExecuteContext().getLevelOfGroupEnd() == 0) 
                                && (this.getGridExecuteContext().isNotEnoughOutputTailGroupRow() == false)));
            }
            for (int colIndex = 0, count = outputGrid.getOutputColumns().Count; (colIndex < count); colIndex = (colIndex + 1)) {
                helper.RunScript(outputGrid.getOutputColumn(colIndex), IWidgetExecuteHelperConst.ScriptType_Post);
            }
            // Only pages that printed rows record overdo data for the data source under this
            // grid's output path. It is removed again once output has ended.
            if ((outputGrid.getOutputRows().Count > 0)) {
                TreePath outputedParent = R1PrintEngine.CreateOutputedParent(outputGrid.GetOutputedParent(), outputGrid);
                helper.GetDataContext().AddOverdoData(outputGrid.getDatasource(), outputedParent, this.getGridExecuteContext().isNotEnoughOutputTailGroupRow());
                if (this.getGridExecuteContext().isOutputEnd()) {
                    helper.GetDataContext().RemoveOverdoData(outputGrid);
                }
            }
        }
        
        /// <summary>
        /// Grid height becomes the sum of output row heights, keeping location and width. Rows of
        /// 20, 20 and 30 give 70.
        /// </summary>
        private void syncOutputRectangle() {
            int height = 0;
            foreach (object obj in this.getOutputRows()) {
                AbstractPWDataGridRow row = ((AbstractPWDataGridRow)(obj));
                height = (height + row.getHeight());
            }
            this.Rectangle = new System.Drawing.Rectangle(this.Rectangle.Location, new System.Drawing.Size(this.Rectangle.Width, height));
        }
        
        /// <summary>
        /// True when level is at or below a known (non-negative) group end. With end 1, level 2
        /// gives true; with end -1 every level gives false.
        /// </summary>
        private bool isLevelGroupEnd(int level) {
            return ((level >= this.getGridExecuteContext().getLevelOfGroupEnd()) 
                        && (this.getGridExecuteContext().getLevelOfGroupEnd() >= 0));
        }
        
        /// <summary>
        /// When any group level was left in an illogical state, the last output rows are paired
        /// backwards with the temporary outputs. For each pairing whose row sits at a flagged
        /// level, the output-once flag is cleared on that level's design rows that are neither
        /// printable nor activated, so they print again. Afterwards the tail-group shortage is
        /// cleared.
        /// </summary>
        private void dealIllogicalEnd(Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context.TemporaryOutput tempOutput) {
            bool anyIllogical = false;
            bool[] illogical = tempOutput.isIllogical();
            for (int i = 0; (i < illogical.Length); i = (i + 1)) {
                anyIllogical = (anyIllogical 
                            || illogical[i]);
            }
            if (anyIllogical) {
                // Assumes the temporary output holds no more entries than the page has output
                // rows, since row steps down once per entry.
                int row = getOutputRows().Count - 1;
                for (int j = tempOutput.getOutputsSize() - 1; (j >= 0); j = (j - 1)) {
                    AbstractPWDataGridRow desginRow = getOutputRow(row);
                    if (illogical[desginRow.getGroupLevel()]) {
                        for (int i = 0; (i < getRowsCount()); i = (i + 1)) {
                            AbstractPWDataGridRow row1 = getRow(i);
                            if ((((row1.getGroupLevel() == desginRow.getGroupLevel()) 
                                        && !row1.IsPrintable)
                                        && !row1.IsActivated)) {
                                row1.setOutputOnce(false);
                            }
                        }
                    }
                    row--;
                }
                this.getGridExecuteContext().setNotEnoughOutputTailGroupRow(false);
            }
        }
        
        /// <summary>
        /// Back to the first row of the start of the group, and mark forward;
        /// </summary>
        private int backToGroupStart(int level) {
            int indexForward = this.getFirstRowOfGroupLevel(level);
            this.getGridExecuteContext().setLevelOfGroupEnd(int.MinValue);
            this.clearOutputOnceMark(level);
            return indexForward;
        }
        
        // 拷贝合并单元格相关信息.
        private void copyGroupMergeBlocks(PWCustomDataGrid outputGrid, int level) {
            if ((this.getMergeBlocks().Count == 0)) {
                return;
            }
            int groupFirstRow = this.getFirstRowOfGroupLevel(level);
            int groupLastRow = this.getLastRowOfGroupLevel(level);
            // The group's rows will start at this output index, the current output count.
            int outputRowIdx = outputGrid.getOutputRows().Count;
            // One adjustInserRow call per design row of the group, all at the same output index,
            // so a group spanning design rows 1..3 makes three calls.
            for (int i = groupFirstRow; (i <= groupLastRow); i = (i + 1)) {
                Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Merge.MergeHelper.adjustInserRow(outputGrid.getMergeBlocks(), outputRowIdx, false);
            }
            // 针对当前需要输出的组, 清楚设计合并单元格块中缓存的单元格.
            outputGrid.clearReferCell(groupFirstRow, groupLastRow);
            // 拷贝合并单元格块.
            for (int i = (this.getMergeBlocks().Count - 1); (i >= 0); i = (i - 1)) {
                // Only blocks lying wholly inside the group's design rows are copied, shifted to
                // the output position. With group rows 1..3, a block at rows 2..3 and outputRowIdx
                // 10, the copy covers output rows 11..12 with the same columns.
                Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge.MergeBlock srcMerge = ((Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge.MergeBlock)(this.getMergeBlocks()[i]));
                // 忽略列合并的情况.
                if (((srcMerge.getTop() >= groupFirstRow) 
                            && (srcMerge.getBottom() <= groupLastRow))) {
                    // 不能跨行, 合并单元格.
                    int offset = (srcMerge.getTop() - groupFirstRow);
                    int newTop = (outputRowIdx + offset);
                    int newBottom = (newTop + (srcMerge.getBottom() - srcMerge.getTop()));
                    Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge.MergeBlock copy = Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge.MergeBlock.create(srcMerge.getLeft(), srcMerge.getRight(), newTop, newBottom);
                    outputGrid.getMergeBlocks().Add(copy);
                }
            }
        }
        
        /// <summary>
        /// 针对当前需要输出的组, 清除设计合并单元格块中缓存的单元格.
        /// </summary>
        private void clearReferCell(int fromRow, int toRow) {
            // Both bounds are inclusive design row indices. executeRow follows refer cells, so
            // clearing them stops a later group from being redirected to a stale cell.
            for (int i = fromRow; (i <= toRow); i = (i + 1)) {
                AbstractPWDataGridRow desginRow = this.getRow(i);
                for (int j = 0, count = desginRow.getCellCount(); (j < count); j = (j + 1)) {
                    desginRow.getCell(j).setReferCell(null);
                }
            }
        }
        
        /// <summary>
        /// Return infomation of a merget block.
        /// </summary>
        /// <returns>[0]is adjust：boolean, [1]size:System.Drawing.Size</returns>
        private object[] getMergeInfos(int rowIdx, int colIdx, bool isGrow) {
            // Finds the block whose top-left corner is (rowIdx, colIdx). It returns null when
            // there is none, or when a grown row meets a block spanning several rows. Size sums
            // design row heights and design column widths: rows of 20 and 25 over columns of 50
            // and 60 give 110 by 45. isAdjust is true if any covered row adjusts its height.
            bool isAdjust = false;
            foreach (object obj in this.getMergeBlocks()) {
                Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge.MergeBlock merge = ((Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge.MergeBlock)(obj));
                if (((merge.getLeft() == colIdx) 
                            && (merge.getTop() == rowIdx))) {
                    if ((isGrow && (merge.getBottom() > rowIdx))) {
                        return null;
                    }
                    int height = 0;
                    for (int row = merge.getTop(); (row <= merge.getBottom()); row = (row + 1)) {
                        if (this.getRow(row).isAdjustHeight()) {
                            isAdjust = true;
                        }
                        height = (height + this.getRow(row).getHeight());
                    }
                    int width = 0;
                    for (int col = merge.getLeft(); (col <= merge.getRight()); col = (col + 1)) {
                        width = (width + this.getColumn(col).getWidth());
                    }
                    return new object[] {
                            isAdjust, 
                            new System.Drawing.Size(width, height)};
                }
            }
            return null;
        }
        
        /// <returns>boolean True if breaked</returns>
        private static bool executeDetailRows(IWidgetExecuteHelper helper, PWCustomDataGrid grid, PWCustomDataGrid outputGrid, PWDetailRow detailRow, AuxExecuteDetail auxParam, Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context.TemporaryOutput tempOutput, bool isBackwardOccupyDetail, AbstractPWDataGridRow forwardRow) {
            // Each call runs one or more rounds, one record per round. Fill mode (repeat count 0)
            // continues while space and data last, and fixed mode runs exactly the repeat count.
            Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context.CustomGridExecuteContext outputGridContext = outputGrid.getGridExecuteContext();
            string ds = outputGrid.getDatasource();
            int repeats = detailRow.getRepeatAtPage();
            bool calculateForOutput = detailRow.IsAutoAdjustRows;
            // Lookup order for the minimum round count: the detail row's context first, then the
            // output grid's properties. Later, an executed row can supply it too.
            int minLoopTimes = detailRow.GetContext().getExtProps().getInt(ExtProp_DetailRowMinLoopTimes, 0);
            if ((minLoopTimes == 0)) {
                minLoopTimes = outputGrid.getExtProps().getInt(ExtProp_DetailRowMinLoopTimes, 0);
            }
            bool isFirst = false;
            // Before any row has been executed in this context, a cursor at BOF with no next
            // record in fill mode means an empty source. With a minimum count it prints blank
            // rows; otherwise it hides the row, ends data (level 0) and stops.
            if ((((!outputGridContext.isChristmas() 
                        && helper.DataHelper.IsBOF(ds)) 
                        && (helper.DataHelper.HasNext(ds) == false)) 
                        && (repeats == 0))) {
                if ((minLoopTimes > 0)) {
                    isFirst = true;
                }
                else {
                    // no data in datasource.
                    tempOutput.markContainsDetail();
                    outputGrid.hideRow(detailRow);
                    outputGridContext.setLevelOfGroupEnd(0);
                    return true;
                }
            }
            int payedThisWhile = 0;
            int forwardHeight = ((forwardRow != null ? forwardRow.IsPrintable : false) ? forwardRow.getHeight() : 0);
            int outputtedOutside = 0;
            int remainHeight = 0;
            // Fill mode reserves room for printable group rows below the detail row that appear on
            // every page. With a limit of 500, addedY 120 and footers of 30, 350 remain.
            if ((repeats == 0)) {
                for (int i = (outputGrid.getRowsCount() - 1); (i >= 0); i = (i - 1)) {
                    AbstractPWDataGridRow designRow = outputGrid.getRow(i);
                    if ((designRow is PWDetailRow)) {
                        break;
                    }
                    if ((designRow.IsPrintable && ((PWGroupRow)(designRow)).isAppearEveryPage())) {
                        outputtedOutside = (outputtedOutside + designRow.getHeight());
                    }
                }
                ExecuteContext c = grid.GetContext();
                int maxHeightToAdjust = (c.isAdjustHeight() ? c.getMaxHeightToAdjust() : c.getContainerHeight());
                remainHeight = ((maxHeightToAdjust - auxParam.getAddedY()) - outputtedOutside);
                // When no room is left and a detail row already printed on this page, it stops at
                // once without executing anything.
                if (!((remainHeight - forwardHeight) > 0)) {
                    if (auxParam.isDetailOutputed()) {
                        outputGrid.hideRow(detailRow);
                        return true;
                    }
                }
            }
            bool isContinue = false;
            int round = 0;
            do {
                AbstractPWDataGridRow tempDg = null;
                bool isAdjustThisCell = detailRow.isAdjustHeight();
                int rowHeight = -1;
                // For adjusting rows, the cell limit is what is left after rows already paid this
                // call. If that is below the design height, no row is executed and rowHeight stays
                // -1, which ends the loop below.
                if (isAdjustThisCell) {
                    int maxHeight = ((remainHeight - payedThisWhile) - forwardHeight);
                    // 单元格自调高模式，如果 (剩余高度-累计高度) 小于原始高度，则跳出.
                    if ((maxHeight < detailRow.getHeight())) {
                        tempDg = null;
                    }
                    else {
                        tempDg = PWCustomDataGrid.executeRow(helper, grid, outputGrid, detailRow, isFirst, (round > 0), maxHeight, false);
                        rowHeight = tempDg.getHeight();
                        if ((minLoopTimes == 0)) {
                            minLoopTimes = tempDg.getExtProps().getInt(ExtProp_DetailRowMinLoopTimes, 0);
                        }
                    }
                }
                else {
                    rowHeight = detailRow.getHeight();
                }
                // A non-positive height or a printable row overflowing the remaining height stops
                // the loop, hiding the row only in the first round. Any unfinished minimum count
                // is stored for the next page: a minimum of 5 stopped at round 2 stores 3.
                if ((repeats == 0)) {
                    if ((rowHeight >= 0)) {
                        payedThisWhile = (payedThisWhile + rowHeight);
                    }
                    // If exceed the height left, break;
                    int whileMaxHeight = remainHeight;
                    if (((rowHeight <= 0) 
                                || (detailRow.IsPrintable 
                                && (payedThisWhile > whileMaxHeight)))) {
                        if ((round == 0)) {
                            outputGrid.hideRow(detailRow);
                        }
                        if (((minLoopTimes > 0) 
                                    && !isFirst)) {
                            detailRow.GetContext().putExt(ExtProp_DetailRowMinLoopTimes, (minLoopTimes - round));
                        }
                        return true;
                    }
                }
                // Non-adjusting rows are executed only after the fit check, so a row that does not
                // fit never runs its cells.
                if (tempDg == null) {
                    tempDg = PWCustomDataGrid.executeRow(helper, grid, outputGrid, detailRow, isFirst, (round > 0), detailRow.getHeight(), false);
                    if ((minLoopTimes == 0)) {
                        minLoopTimes = tempDg.getExtProps().getInt(ExtProp_DetailRowMinLoopTimes, 0);
                    }
                }
                // After this call, isChristmas is set, so the empty-source check above no longer
                // applies to later calls.
                outputGridContext.christmas();
                auxParam.setDetailOutputed(true);
                // Printable rows join the output and advance addedY by their executed height. A
                // row with remaining content sets the group end to -1 and stops, so the next page
                // continues it.
                if (detailRow.IsPrintable) {
                    if ((!calculateForOutput || calculateForOutput)) {
                        outputGrid.outputRow(tempDg, (round > 0), tempOutput);
                        auxParam.setAddedY((auxParam.getAddedY() + tempDg.getHeight()));
                        if (tempDg.isRemainContent()) {
                            auxParam.setRemainContent(true);
                            outputGridContext.setLevelOfGroupEnd(-1);
                            return true;
                        }
                    }
                }
                else {
                    // A non-printable detail row still counts as detail for the temporary output.
                    tempOutput.markContainsDetail();
                    if ((round == 0)) {
                        outputGrid.hideRow(detailRow);
                    }
                }
                // Blank rounds leave the cursor alone. At EOF there is no next record. Otherwise
                // the row stays on the same record when its children are still paginating, or the
                // cursor moves on.
                if ((isFirst == false)) {
                    bool hasNext;
                    if (helper.DataHelper.IsEOF(ds)) {
                        hasNext = false;
                    }
                    else {
                        if (helper.DataHelper.HasNext(ds)) {
                            hasNext = true;
                        }
                        else {
                            hasNext = false;
                        }
                        if (tempDg.GetContext().isChildrenPaginating()) {
                            hasNext = true;
                            helper.DataHelper.SetStay(ds, true);
                        }
                        else {
                            helper.DataHelper.Next(ds);
                        }
                    }
                    // The end level written is always -1 here, so isFirst becomes false and the
                    // next round reads a record. Exhausted data sets level 0 and makes later
                    // rounds blank.
                    if (hasNext) {
                        int endLevel = -1;
                        // 声明组结束位置.
                        outputGridContext.setLevelOfGroupEnd(endLevel);
                        isFirst = (endLevel > 0);
                    }
                    else {
                        isFirst = true;
                        outputGridContext.setLevelOfGroupEnd(0);
                    }
                }
                round = (round + 1);
                // if isAdjust height and not repeat , should be executed one by one(until blank found)
                // because the datasource's cursor moved.
                if ((repeats == 0)) {
                    isContinue = ((isFirst == false) || (round < minLoopTimes));
                }
                else {
                    isContinue = (round < repeats);
                }
            }
            while (isContinue);
            // 清除额外的执行次数标记.
            if ((minLoopTimes > 0)) {
                detailRow.GetContext().putExt(ExtProp_DetailRowMinLoopTimes, null);
            }
            // A normal exit reports a break only in fixed-repeat mode.
            return (repeats > 0);
        }
        
        private static int getPropheticGroupEnd(IWidgetExecuteHelper helper, Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context.GroupRuntimeValue groupRuntimeValue, string ds) {
            Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data.DataHelperExchanger exchanger = new Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data.DataHelperExchanger();
            Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data.DataHelperWrapper propheticHelper = new Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data.DataHelperWrapper(helper, false, ds);
            exchanger.Exchange(helper, propheticHelper);
            int level = -1;

            exchanger.UnExchange();
            
            return level;
        }
        
        private static AbstractPWDataGridRow executeRow(IWidgetExecuteHelper helper, PWCustomDataGrid grid, PWCustomDataGrid outputGrid, AbstractPWDataGridRow row, bool isBlankRow, bool isGrow, int maxHeightToAdjust, bool isBeforeDetail) {
            // Works on a copy of the design row. It records the design index and exposes the grid
            // context under "gridContext" before the pre script runs.
            AbstractPWDataGridRow output = ((AbstractPWDataGridRow)(row.Copy()));
            output.setFromDesignIdx(outputGrid.getIndexOfRow(row));
            output.GetContext().putExt("gridContext", grid.GetContext());
            helper.RunScript(output, IWidgetExecuteHelperConst.ScriptType_Pre);
            bool isChanged = false;
            bool isChildrenPaginating = false;
            int pageIdx = 0;
            int height = row.getHeight();
            int j = 0;
            
            for (int count = row.getCellCount(); (j < count); j = (j + 1)) {
                int rowIdx = output.getFromDesignIdx();
                PWDataGridCell cell = row.getCell(j);
                // resolved refered cell.
                if ((cell.getReferCell() != null)) {
                    rowIdx = cell.getReferCell().getRow();
                    int colIdx = cell.getReferCell().getCol();
                    cell = outputGrid.getRow(rowIdx).getCell(colIdx);
                    ((Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context.CellExecuteContext)(cell.GetContext())).setOutputedWhenAdjustHeight(false);
                }
                int width;
                int refRowHeight;
                bool isAdjust2Cell;
                // For a merged cell, the width comes from the block. With no block info, a null
                // placeholder keeps later cells in their column positions.
                if (cell.isBeMerged()) {
                    object[] mergeInfos = grid.getMergeInfos(rowIdx, j, isGrow);
                    if ((mergeInfos == null)) {
                        output.addCell(null);
                        continue;
                    }
                    // size : System.Drawing.Size
                    System.Drawing.Size tempSize = ((System.Drawing.Size)(mergeInfos[1]));
                    width = tempSize.Width;
                    refRowHeight = row.getHeight();
                    isAdjust2Cell = row.isAdjustHeight();
                }
                else {
                    // Non-merged cells take the copy's output column width, which may differ from
                    // the design width after resizing.
                    width = outputGrid.getOutputColumn(j).getWidth();
                    refRowHeight = row.getHeight();
                    isAdjust2Cell = row.isAdjustHeight();
                }
                cell.setDatasource(outputGrid.getDatasource());
                
                // 构造单元格的上下文.
                Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context.CustomGridExecuteContext gridContext = outputGrid.getGridExecuteContext();
                Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context.CellExecuteContext cellContext = ((Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context.CellExecuteContext)(cell.GetContext()));
                // Each cell context gets the row's adjust mode, height limit, container size,
                // owner, output path, level, blank flag and current group end before it executes.
                cellContext.setAdjustHeight(isAdjust2Cell);
                cellContext.setMaxHeightToAdjust(maxHeightToAdjust);
                cellContext.setContainerHeight(refRowHeight);
                cellContext.setContainerWidth(width);
                cellContext.setOwner(gridContext.getOwner());
                cellContext.setOutputedParent(R1PrintEngine.CreateOutputedParent(outputGrid.GetOutputedParent(), outputGrid));
                int groupLevel = row.getGroupLevel();
                cellContext.setLevel(groupLevel);
                cellContext.setBlankRow(isBlankRow);
                cellContext.setLevelOfGroupEnd(gridContext.getLevelOfGroupEnd());
                
                if (row.isBackwardForward()) {
                    // Backward/forward rows tell the cell whether they run before the detail (-1)
                    // or after it (1).
                    cellContext.setRowType((isBeforeDetail ? -1 : 1));
                }
                
                PWDataGridCell period = new PWDataGridCell();
                try {
                    period = ((PWDataGridCell)(cell.Execute(helper)));
                }
                catch (Exception ex) {
                    throw new Exception(String.Format(ResManager.LoadKDString("当前页第{0}行第{1}列出现异常,错误信息为:", "002024030027966", SubSystemType.RPT, new object[0]) + "\r\n" + ex.Message, rowIdx, (j + 1)));
                }
                // While the data source stays on the same record, detail text is blanked so the
                // continued row does not repeat its values.
                if (((row is PWDetailRow) 
                            && helper.DataHelper.GetStay(outputGrid.getDatasource()))) {
                    if (((period.getOutputText() != null) 
                                && (string.IsNullOrEmpty(period.getOutputText()) == false))) {
                        period.setOutputText("");
                    }
                }
                
                // The output row stops being blank as soon as any cell yields non-whitespace text.
                if (output.IsBlankRow) {
                    string outputText = period.getOutputText();
                    if ((string.IsNullOrWhiteSpace(outputText) == false)) {
                        output.IsBlankRow = false;
                    }
                }
                
                output.addCell(period);
                // 单元格会改变行高, 设置单元格是否会自动调整高度.
                if (row.isAdjustHeight()) {
                    if ((period.getOutputText() == "ThrowAway")) {
                        isChanged = true;
                        pageIdx = j;
                        break;
                    }
                    if ((height < period.Rectangle.Height)) {
                        height = period.Rectangle.Height;
                    }
                    if (cell.isRemainContent()) {
                        output.setRemainContent(true);
                        cellContext.setChildrenPaginating(true);
                    }
                }
                isChildrenPaginating = (isChildrenPaginating || cellContext.isChildrenPaginating());
            }
            // Children pagination from any cell is published on both contexts. Executing reads it
            // from the output grid's to decide whether output ended.
            grid.GetContext().setChildrenPaginating(isChildrenPaginating);
            outputGrid.GetContext().setChildrenPaginating(isChildrenPaginating);
            
            // 判断是否有单元格改变行高.
            if (output.isAdjustHeight()) {
                // Cells before the stopping column push their output text in front of their peer's
                // text and mark it as remaining, so it prints later. The height of 999999 exceeds
                // any remaining space, so executeDetailRows stops.
                if (isChanged) {
                    for (int i = 0; (i < pageIdx); i = (i + 1)) {
                        PWDataGridCell c = output.getCell(i);
                        if ((c != null)) {
                            PWDataGridCell origCell = ((PWDataGridCell)(c.getPeer()));
                            string pre = c.getOutputText();
                            string after = origCell.getOutputText();
                            origCell.setOutputText(((pre == null) ? "" : pre) + ((after == null) ? "" : after));
                            origCell.setRemainContent(true);
                            ((Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context.CellExecuteContext)(origCell.GetContext())).setOutputedWhenAdjustHeight(false);
                        }
                    }
                    output.setHeight(999999);
                }
                else {
                    // 设置自适高度
                    if ((output.isRemainContent() == false)) {
                        for (int i = 0, count = row.getCellCount(); (i < count); i = (i + 1)) {
                            PWDataGridCell designCell = row.getCell(i);
                            Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context.CellExecuteContext cellContext = ((Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context.CellExecuteContext)(designCell.GetContext()));
                            cellContext.setOutputedWhenAdjustHeight(false);
                        }
                    }
                    output.setHeight(height);
                    // resolve heights of cells.
                    for (int i = 0, count = output.getCellCount(); (i < count); i = (i + 1)) {
                        PWDataGridCell outputCell = output.getCell(i);
                        if ((outputCell != null)) {
                            int delta = (height - outputCell.Rectangle.Height);
                            if ((delta != 0)) {
                                outputCell.Rectangle = new System.Drawing.Rectangle(outputCell.Rectangle.Location, new System.Drawing.Size(outputCell.Rectangle.Width, height));
                                outputCell.RecursionChildrenFill(false, 0, true, delta);
                            }
                        }
                    }
                }
            }
            helper.MarkOutputId(output);
            // run post expression.
            helper.RunScript(output, IWidgetExecuteHelperConst.ScriptType_Post);
            return output;
        }
        
        /// <summary>
        /// Block sizes come from output row heights and output column widths. The top-left output
        /// cell is resized, and its children receive the deltas.
        /// </summary>
        private void calculateMerge() {
            System.Collections.IList mergeBlocks = this.getMergeBlocks();
            // Blocks are sized from the actual output rows; a block reaching past the last output
            // row is skipped, since later rows are not printed on this page.
            for (int i = (mergeBlocks.Count - 1); (i >= 0); i = (i - 1)) {
                Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge.MergeBlock block = ((Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge.MergeBlock)(mergeBlocks[i]));
                int height = 0;
                int width = 0;
                for (int rowIdx = block.getTop(), maxRowIdx = block.getBottom(); (rowIdx <= maxRowIdx); rowIdx = (rowIdx + 1)) {
                    if ((rowIdx >= this.getOutputRows().Count)) {
                        height = -1;
                        break;
                    }
                    AbstractPWDataGridRow row = this.getOutputRow(rowIdx);
                    height = (height + row.getHeight());
                }
                if ((height < 0)) {
                    continue;
                }
                for (int colIdx = block.getLeft(), maxColIdx = block.getRight(); (colIdx <= maxColIdx); colIdx = (colIdx + 1)) {
                    width = (width + this.getOutputColumn(colIdx).getWidth());
                }
                PWDataGridCell dgCell = this.getOutputRow(block.getTop()).getCell(block.getLeft());
                System.Drawing.Rectangle rect = dgCell.Rectangle;
                int horizontalDelta = (width - rect.Width);
                int verticalDelta = (height - rect.Height);
                bool horizontalAdjusted = false;
                bool verticalAdjusted = false;
                if ((horizontalDelta != 0)) {
                    rect.Width = width;
                    horizontalAdjusted = true;
                }
                if ((verticalDelta != 0)) {
                    rect.Height = height;
                    verticalAdjusted = true;
                }
                dgCell.Rectangle = rect;
                if ((horizontalAdjusted || verticalAdjusted)) {
                    dgCell.RecursionChildrenFill(horizontalAdjusted, horizontalDelta, verticalAdjusted, verticalDelta);
                }
            }
        }
        
        /// <summary>
        /// Spreads the deltas over rows and columns with rounding, and the last row or column takes
        /// the remainder. A vertical delta of 10 over 3 rows gives 3, 3 and 4. curHorizontal holds
        /// a row's vertical share and curVertical a column's horizontal share. Column widths change
        /// only while the first row is processed.
        /// </summary>
        public override void RecursionChildrenFill(bool isDealHorizontal, int deltaHorizontal, bool isDealVertical, int deltaVertical) {
            System.Collections.IList rows = this.getOutputRows();
            System.Collections.IList cols = this.getOutputColumns();
            int rowCount = rows.Count;
            int colCount = cols.Count;
            int avgHorizontal = ((int)((((float)(deltaHorizontal)) 
                        / ((float)(colCount))) + 0.5));
            int avgVertical = ((int)((((float)(deltaVertical)) 
                        / ((float)(rowCount))) + 0.5));
            for (int i = 0; (i < rowCount); i = (i + 1)) {
                int curHorizontal = avgVertical;
                if ((i == (rowCount - 1))) {
                    curHorizontal = (deltaVertical - (avgVertical * (rowCount - 1)));
                }
                AbstractPWDataGridRow row = ((AbstractPWDataGridRow)(rows[i]));
                if (isDealVertical) {
                    row.setHeight((row.getHeight() + curHorizontal));
                }
                for (int j = 0; (j < colCount); j = (j + 1)) {
                    int curVertical = avgHorizontal;
                    if ((j == (colCount - 1))) {
                        curVertical = (deltaHorizontal - (avgHorizontal * (colCount - 1)));
                    }
                    if (((i == 0) 
                                && isDealHorizontal)) {
                        PWDataGridColumn column = ((PWDataGridColumn)(cols[j]));
                        column.setWidth((column.getWidth() + curVertical));
                    }
                    PWDataGridCell cell = row.getCell(j);
                    if ((cell != null)) {
                        System.Drawing.Rectangle rect = cell.Rectangle;
                        if (isDealHorizontal) {
                            rect.Width += curVertical;
                        }
                        if (isDealVertical) {
                            rect.Height += curHorizontal;
                        }
                        cell.Rectangle = rect;
                        cell.RecursionChildrenFill(isDealHorizontal, curVertical, isDealVertical, curHorizontal);
                    }
                }
            }
        }
        
        /// <summary>
        /// Fields resolve against this grid's data source.
        /// </summary>
        public override object GetFieldValue(string field) {
            return this.getFieldValue(this.getDatasource(), field);
        }
        
        public void secondBirth() {
            this.getGridExecuteContext().requestSecondBirth();
        }
        
        public void relive() {
            this.getGridExecuteContext().requestRelive();
        }
        
        /// <summary>
        /// Skipped in adjust-height mode. If any output row asks to sink, the grid stores container
        /// height minus its top minus the rows' total. A container of 800, top 100 and rows of 500
        /// store 200.
        /// </summary>
        private void checkSinkToBottom() {
            if (GetContext().isAdjustHeight()) {
                // not support it in adjust height model.
                return;
            }
            IList cells = getOutputRows();
            int height = 0;
            bool needsSink = false;
            for (int i = cells.Count - 1; (i >= 0); i--) {
                AbstractPWDataGridRow cell = (AbstractPWDataGridRow)(cells[i]);
                height += cell.getHeight();
                if (cell.getExtProps().getBoolean(ExtProp_SinkToBottom, false)) {
                    needsSink = true;
                }
            }
            if (needsSink) {
                int sink = GetContext().getContainerHeight() - this.Rectangle.Y - height;
                this.getExtProps().put(ExtProp_SinkToBottom, sink);
            }
        }
        
        /// <summary>
        /// Every-page group rows are suppressed once a known group end (&gt;= 0) is shallower than
        /// the row's level. With end 1 a level-2 row gives false, and with end -1 it gives true.
        /// </summary>
        private bool isGroupRowAppearEveryPage(IWidgetExecuteHelper helper, PWGroupRow row) {
            if (row.isAppearEveryPage()) {
                Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context.GroupRuntimeValue grv = this.getGridExecuteContext().getGroupRuntimeValue();
                int groupEnd = grv.getLevelOfGroupEnd(helper, this.getDatasource());
                if (((groupEnd >= 0) 
                            && (groupEnd < row.getGroupLevel()))) {
                    return false;
                }
                else {
                    return true;
                }
            }
            else {
                return false;
            }
        }
        /// <summary>
        /// Mutable state that one Executing pass shares with executeDetailRows: the running Y,
        /// whether detail was already output, and whether content remains.
        /// </summary>
        private class AuxExecuteDetail {
            
            private int _addedY;
            
            private bool _isDetailOutputed = false;
            
            private bool _isRemainContent = false;
            
            public int getAddedY() {
                return this._addedY;
            }
            
            public void setAddedY(int y) {
                this._addedY = y;
            }
            
            public bool isDetailOutputed() {
                return this._isDetailOutputed;
            }
            
            public void setDetailOutputed(bool isDetailOutputed) {
                this._isDetailOutputed = isDetailOutputed;
            }
            
            public bool isRemainContent() {
                return this._isRemainContent;
            }
            
            public void setRemainContent(bool isRemainContent) {
                this._isRemainContent = isRemainContent;
            }
        }
    }
}
