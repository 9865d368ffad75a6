/*
 * Lays out a grid of rows, columns and cells for print output, one page per call to Executing,
 * resuming from a row cursor kept in the grid's execute context. Executing runs on the design grid
 * and fills a copy made by Copy; the copy shares the design row and column lists but gets its own
 * output columns and cloned merge blocks. Each design row goes through executeRow, which copies
 * the row, executes each cell in a container sized by its column or merge block, then evens the
 * row height, while MergeBlockAcrossRow objects carry the height a vertically merged cell still
 * needs across later rows. A page stops when height runs out, a row asks for a page break, or a
 * child widget paginates; the cursor or a delayed row is saved for the next call. After the loop
 * calculateMerge resizes merged cells and syncOutputRectangle sets the grid height from the output
 * rows.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Collections;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.LayoutGrid.Context;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Merge;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.Framework.Config;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.LayoutGrid
{
    /// <summary>
    /// 表格构件
    /// </summary>
    public class PWLayoutGrid : AbstractPrintWidget, IPaginationSupport
    {
        #region 字段

       
        /// <summary>
        /// Key of a boolean extended property read from each executed row; when it is true,
        /// Executing ends the page right after that row and saves the cursor at the next row.
        /// </summary>
        private const string ExtProp_NewPageNextRow = "newPageNextRow";// ＃1605

        /// <summary>
        /// Design rows. addRow and addColumn keep one cell per column in every row, whichever of
        /// the two is called first.
        /// </summary>
        private System.Collections.ArrayList _rows;

        /// <summary>
        /// Design columns; their widths are summed to size merge blocks in getMergeInfos and
        /// GetBelongMergeInfos.
        /// </summary>
        private System.Collections.ArrayList _columns;

        /// <summary>
        /// 排版之后的行
        /// </summary>
        private System.Collections.ArrayList _outputRows;

        /// <summary>
        /// 排版之后的列
        /// </summary>
        private System.Collections.ArrayList _outputColumns;

        /// <summary>
        /// 合并块
        /// </summary>
        private System.Collections.IList _mergeBlocks;

        /// <summary>
        /// Maps each merge block that is tracked across rows to the output cell executed for its
        /// top-left position; AdjustOutputRow grows that cell when the rows it spans turn out
        /// taller than the cell. A later execution of the same block overwrites the entry.
        /// </summary>
        private Dictionary<MergeBlockAcrossRow, PWLayoutGridCell> mergeFirstCellList = new Dictionary<MergeBlockAcrossRow, PWLayoutGridCell>();
        /// <summary>
        /// 运行过程中属性是否初始化完成
        /// </summary>
        private bool isPropInit = true;

        /// <summary>
        /// 运行时需要删除的行列的合并块
        /// </summary>
        List<MergeBlock> RuntimeRemoveMergeBlocks = new List<MergeBlock>();
        #endregion 

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public PWLayoutGrid()
        {
            // _outputColumns is not created here; Copy assigns it on the copy, so getOutputColumns
            // returns null on a grid that was not produced by Copy.
            _rows = new System.Collections.ArrayList();
            _columns = new System.Collections.ArrayList();
            _outputRows = new System.Collections.ArrayList();
            _mergeBlocks = new System.Collections.ArrayList();
        }

        #endregion


        #region 表格属性

        /// <summary>
        /// 新增一行
        /// </summary>
        /// <returns>新增的行</returns>
        public PWLayoutGridRow addRow()
        {
            // The new row is created with one cell for each column that already exists, so rows
            // added after the columns match them.
            PWLayoutGridRow row = new PWLayoutGridRow(_columns.Count);
            _rows.Add(row);
            return row;
        }

        /// <summary>
        /// 获取行数
        /// </summary>
        /// <returns>行数</returns>
        public int getRowsCount()
        {
            return _rows.Count;
        }

        /// <summary>
        /// 获取指定计数器的行
        /// </summary>
        /// <param name="rowIndex">行计数器</param>
        /// <returns>指定计数器的行</returns>
        public PWLayoutGridRow getRow(int rowIndex)
        {
            return (PWLayoutGridRow)_rows[rowIndex];
        }

        /// <summary>
        /// 获取指定行的索引
        /// </summary>
        /// <param name="row">指定行</param>
        /// <returns>行的索引序号</returns>
        public int getIndexOfRow(PWLayoutGridRow row)
        {
            // Returns -1 when the row is not in the design list, following ArrayList.IndexOf.
            return _rows.IndexOf(row);
        }

        /// <summary>
        /// 添加列
        /// </summary>
        /// <returns>新增的列</returns>
        public PWLayoutGridColumn addColumn()
        {
            // Every existing row also gains a cell, keeping the one-cell-per-column rule that
            // executeRow relies on when it indexes output columns by cell position.
            PWLayoutGridColumn col = new PWLayoutGridColumn();
            _columns.Add(col);
            for (int i = 0, icount = getRowsCount(); i < icount; i++)
            {
                PWLayoutGridRow row = getRow(i);
                row.addCell();
            }
            return col;
        }

        /// <summary>
        /// 获取列数
        /// </summary>
        /// <returns>列数</returns>
        public int getColumnCount()
        {
            return _columns.Count;
        }

        /// <summary>
        /// 获取指定列
        /// </summary>
        /// <param name="colIndex">列的计数器</param>
        /// <returns>指定列</returns>
        public PWLayoutGridColumn getColumn(int colIndex)
        {
            return (PWLayoutGridColumn)_columns[colIndex];
        }

        /// <summary>
        /// 获取表格排版之后的行
        /// </summary>
        /// <returns>表格排版之后的行</returns>
        public IList getOutputRows()
        {
            return _outputRows;
        }

        /// <summary>
        /// 获取表格排版之后的指定行
        /// </summary>
        /// <param name="idx">行计数器</param>
        /// <returns>表格排版之后的指定行</returns>
        public PWLayoutGridRow getOutputRow(int idx)
        {
            // Indexes the rows appended during the current Executing call, so idx is a position on
            // this page, not a design row index.
            return (PWLayoutGridRow)getOutputRows()[idx];
        }

        /// <summary>
        /// 获取表格排版之后的列
        /// </summary>
        /// <returns>表格排版之后的列</returns>
        public IList getOutputColumns()
        {
            return _outputColumns;
        }

        /// <summary>
        /// 获取表格排版之后的指定列
        /// </summary>
        /// <param name="colIndex">列的计数器</param>
        /// <returns>表格排版之后的指定列</returns>
        public PWLayoutGridColumn getOutputColumn(int colIndex)
        {
            return (PWLayoutGridColumn)_outputColumns[colIndex];
        }

        /// <summary>
        /// 获取合并块
        /// </summary>
        /// <returns>合并块</returns>
        public IList getMergeBlocks()
        {
            return _mergeBlocks;
        }

        /// <summary>
        /// Blocks are only recorded once Executing has cleared isPropInit on the output grid; calls
        /// made while design properties are still being set are ignored. calculateMerge resizes
        /// these blocks along with the live ones.
        /// </summary>
        internal void AddRuntimeRemoveMergeBlocks(MergeBlock mergeBlock)
        {
            if (isPropInit) return;

            RuntimeRemoveMergeBlocks.Add(mergeBlock);
        }
        #endregion
        /**
         * <summary>拷贝</summary>
         * <returns>拷贝值</returns>
         */

        public override IPrintWidget Copy()
        {
            // The copy reuses the same design row and column objects, but receives a fresh copy of
            // each column as its output columns, so width changes from RecursionChildrenFill touch
            // only the copy's columns.
            PWLayoutGrid grid = (PWLayoutGrid)base.Copy();
            grid._rows = _rows;
            grid._columns = _columns;
            grid._outputColumns = new ArrayList();
            for (int i = 0, icount = _columns.Count; i < icount; i++)
            {
                grid._outputColumns.Add(((PWLayoutGridColumn)_columns[i]).Copy());
            }
            // Each merge block is cloned into the copy's list, so the shifting done by hideRow and
            // insertRowAtHead while laying out a page works on clones rather than on the design
            // block objects.
            if (getMergeBlocks() != null)
            {
                for (int i = 0, icount = getMergeBlocks().Count; i < icount; i++)
                {
                    grid.getMergeBlocks().Add(((MergeBlock)getMergeBlocks()[i]).clone());
                }
            }
            return grid;
        }

        /// <summary>
        /// 获取执行环境
        /// </summary>
        /// <returns>执行环境</returns>
        private LayoutGridExecuteContext getGridExecuteContext()
        {
            // Created on first use and then reused; it carries the row cursor and the delayed row
            // from one Executing call to the next, so the same grid instance must run every page.
            if (_executeContext == null)
            {
                _executeContext = new LayoutGridExecuteContext();
            }
            return (LayoutGridExecuteContext)_executeContext;
        }

        /**
         * <summary>获取执行环境</summary>
         * <returns>执行环境</returns>
         */

        public override ExecuteContext GetContext()
        {
            return getGridExecuteContext();
        }

        /// <summary>
        /// 输出是否结束
        /// </summary>
        /// <returns>true-已经输出完成, false-还有内容可以输出</returns>
        public bool IsOutputEnd()
        {
            // 计算结束-1
            return getGridExecuteContext().getRowCursorMemo() == -1;
        }
        
        /**
         * <summary>执行</summary>
         * <param name="helper">构造执行辅助</param>
         */

        protected override void Executing(IWidgetExecuteHelper helper, IPrintWidget outputWidget)
        {
            // 此时Rectangle是设计构件大小
            PWLayoutGrid outputGrid = (PWLayoutGrid)outputWidget;

            //Q: 存在以充满剩余高度为目的(verticalFill == true)的表格时，需要特殊处理。
            // 必须在首页构件产出时，在固定高度内完成布局计算。如次日构件产出时，再进行布布局计算，此时表格日
            // 的实际高度将不受第一遍剩余高度的限制。
            // A: 设计方案如下：
            // 1.在构件描绘时，其剩余高度设置成多大，urprintingFillHeight_ParentHeight应传入多大，不能放大
            // 2.在构件产出时，其剩余高度设置成多大，urprintingFillHeight_ParentHeight应传入多大，不能放大
            // 3.其他情况没考虑，比如行列合并(可能要考虑)、表格描绘兼有续打情况
            List<int> everyPageShowRows = new List<int>();
            // Height reserved for a row that repeats at the foot of each page. It is added to
            // currentY before any row is laid out, so the rows above stop early enough to leave it
            // room.
            int everyPageShowRowSumHeight = 0;
            // Only the last design row can be a repeating row, and only when it is a blank row
            // marked to show on every page.
            PWLayoutGridRow everyPageShowRow = outputGrid.getRow(outputGrid.getRowsCount() - 1);
            if (everyPageShowRow != null && everyPageShowRow.IsBlankRow && everyPageShowRow.isEveryPageShow())
            {
            
                everyPageShowRows.Add(outputGrid.getRowsCount() - 1);
                everyPageShowRowSumHeight += outputGrid.getRow(outputGrid.getRowsCount() - 1).getHeight();
            }
            // 列逻辑
            for (int i = 0, icount = outputGrid.getOutputColumns().Count; i < icount; i++)
            {
                // Column pre-scripts run before any row is laid out; the matching post-scripts run
                // after merge sizes are final.
                helper.RunScript(outputGrid.getOutputColumn(i),
                    IWidgetExecuteHelperConst.ScriptType_Pre);
            }
            // 标记outputId
            R1PrintEngine.MarkOutputId(helper, outputGrid._outputColumns);

            ExecuteContext executeContext = GetContext();
            LayoutGridExecuteContext gridExecuteContext = getGridExecuteContext();
            // Lower limit in the same coordinates as currentY: the maximum adjust height when the
            // context allows growing, otherwise the container height. For example, with a limit of
            // 1000, Rectangle.Y of 100 and a 30-high repeating row, currentY starts at 130 and the
            // first remainHeight is 870.
            int maxHeightToAdjust = (executeContext.isAdjustHeight() ? executeContext.getMaxHeightToAdjust() : executeContext.getContainerHeight());
            int maxWidthToAdjust = executeContext.getContainerWidth();
            // The row count includes the repeating tail row, since it is a design row.
            int rowsCunt = outputGrid.getRowsCount();

            // Cursor saved by the previous page; -1 means output finished or never started, and
            // either way layout begins at row 0.
            int rowStart = gridExecuteContext.getRowCursorMemo();
            if (rowStart == -1)
            {
                rowStart = 0;
            }
            // currentY starts at the grid's top and grows by each appended row's height.
            int currentY = outputGrid.Rectangle.Y;
            // #98006 表格如果末尾有填充行，会导致表格能隐藏的行变多
            currentY += everyPageShowRowSumHeight;
            // Set when a row that overflowed on the previous page is output first on this one; it
            // changes how many head rows are counted as hidden.
            bool hasDelayRow = false;
            // 获取这一页的报表组件信息
            IList mergeBlocksAcrossRow = new ArrayList();
            // 情况1: 表格中存在设置为充满一整页的行(verticalFillRow == true)
            // 将上一页未输出完的行进行输出，用于处理充满一整页的行
            PWLayoutGridRow delayRow = gridExecuteContext.getRowDelayOutput();
            // A delayed row was executed on the previous page but did not fit, so it is
            // re-executed here and placed first, before the cursor row.
            if (delayRow != null)
            {
                // 本次output之后不再delay
                gridExecuteContext.setRowDelayOutput(null);
                // 为避免Merge逻辑被改变，则插入一个空row
                outputGrid.insertRowAtHead(1);
                // The cursor was saved one past the delayed row, so rowStart - 1 is that row's
                // design index.
                int idx = rowStart - 1;
                PWLayoutGridRow row = getRow(idx);
                // The space passed is the height left below the reserved tail row, and
                // mbsAcrossRow collects any merge blocks the delayed row starts so that later rows
                // on this page see them.
                ReOutputDelayRow(helper, this, outputGrid, row, delayRow, idx,
                    maxHeightToAdjust - currentY, maxWidthToAdjust, mergeBlocksAcrossRow);
                // The row object from the previous page is reused; ReOutputDelayRow only replaced
                // the cells that needed it.
                outputGrid.getOutputRows().Add(delayRow);
                currentY += delayRow.getHeight();
                hasDelayRow = true;
            }
            // 隐藏上页已经展示的行
            // 这些行来自(1)上页已展示(2)取得verticalFillRow
            int rowsHideAtHead = 0;
            // Rows before the cursor were printed on earlier pages; hideRow drops them from the
            // copy's merge blocks, and rowsHideAtHead records how far design indices are shifted
            // from the block coordinates.
            if (rowStart > 0)
            {
                outputGrid.hideRow(0, rowStart - 1); // 包含两端
                rowsHideAtHead = rowStart;
                if (hasDelayRow)
                {
                    // The merge blocks were shifted down one row for the delayed row, so the
                    // offset is one less. For example, with the cursor at 5, rows 0 to 4 are
                    // hidden and one row is inserted, so design row 5 sits at block row 1 and the
                    // offset is 4.
                    rowsHideAtHead--; // #1653
                }
            }
            // jira#38519 暂时通过表格能否输出隐藏序列号解决
            outputGrid.isPropInit = false; // 设计属性已经赋值，运行器移除合并行不应为其赋值

            //判断是否需要采用行头展示高度
            bool layoutGridHeightCheck = false;
            // The helper and its engine may be null; the height-check option then stays off.
            R1PrintEngine printEngine = null != helper ? helper.GetCurPrintEngine() : null;
            if (null != printEngine && null != printEngine.CurrentRuntimeModel && null != printEngine.CurrentRuntimeModel.ConfigInstance)
            {
                // When on, every row is checked against its design height before execution; when
                // off, only rows that do not adjust their height are checked.
                layoutGridHeightCheck = RuntimeConfigArgUtil.LayoutGridHeightCheck(printEngine.CurrentRuntimeModel.ConfigInstance);
            }
            // 遍历行
            while (rowStart < rowsCunt)
            {
                // Recomputed for each row because currentY grows as rows are appended.
                int remainHeight = maxHeightToAdjust  - currentY;
                // ＃1605:表格尾行有固定显示的行，且剩余高度不够，把整行放到下一页中去
                if (rowStart != 0 && rowStart == rowsCunt - 1 && everyPageShowRows.Contains(rowStart))
                {
                    // 固定展示的
                    // 将需展示在当前页面的固定row放到该页最尾端
                    AddRowEveryPageShow(outputGrid, everyPageShowRows, helper, remainHeight, maxHeightToAdjust, mergeBlocksAcrossRow);
                    // Only reached when the repeating tail row is the next row and it is not the
                    // first: AddRowEveryPageShow outputs it, and moving rowStart to the row count
                    // lets the code after the loop mark output as finished.
                    rowStart += 1;
                    break;
                }
                //剩余高度不够，则返回,#1669-表格高度超出bug
                if (remainHeight <= 0)
                {
                    // Nothing fits on this page any more: the repeating row goes at the foot and
                    // the cursor stays on this row, so the next page starts with it.
                    AddRowEveryPageShow(outputGrid, everyPageShowRows, helper, remainHeight, maxHeightToAdjust, mergeBlocksAcrossRow);
                    gridExecuteContext.setRowCursorMemo(rowStart, true);
                    // 隐藏掉后面PWDataGrid未被输出的行
                    outputGrid.hideTailRow(rowStart, rowsHideAtHead);
                    // Blocks from this row to the end of the design are dropped from the copy,
                    // because those rows are not printed on this page.
                    break; //#1 结束，原代码为if‐continue
                }
                
                //先判断高度是否超出
                PWLayoutGridRow designRow = outputGrid.getRow(rowStart);

                // The condition below reduces to the check option being on or the row not
                // adjusting its height. Rows that do adjust are measured after execution instead.
                bool isAdjustHeight = designRow.isAdjustHeight();
                //Jira 337732 :根据是否采用行头展示高度设置来计算。true:按原高度计算，false：按总高度计算。
                if (layoutGridHeightCheck || (!layoutGridHeightCheck && !isAdjustHeight))
                {
                    // Example: with 40 left and a design height of 50, the page ends and the next
                    // page starts at this row.
                    if (remainHeight < designRow.getHeight()) // 剩余高度不足以支持本行内容推展
                    {
                        gridExecuteContext.setRowCursorMemo(rowStart, true);
                        // 隐藏掉后面PWDataGrid未被输出的行
                        outputGrid.hideTailRow(rowStart, rowsHideAtHead);
                        AddRowEveryPageShow(outputGrid, everyPageShowRows, helper, remainHeight, maxHeightToAdjust, mergeBlocksAcrossRow);
                        break; //#1 结束，原代码为if‐continue
                    }
                }
                // Cell state is reset only for rows past the saved cursor. A row resumed because
                // its children were paginating keeps its cells' paging state, so those children
                // continue where they stopped.
                if (rowStart > gridExecuteContext.getRowCursorMemo())
                {
                    resetCellContext(designRow);
                }
                //执行输出逻辑
                PWLayoutGridRow row = executeRow(helper, this, outputGrid, designRow, rowStart, remainHeight, maxWidthToAdjust, mergeBlocksAcrossRow);
                if (row.GetContext().isChildrenPaginating())
                {
                    // JIRA#27276 移除分页控件构件
                    helper.GetDataContext().RemoveOverdoData(outputGrid);
                }
                // Rows that adjust their height are measured here, after execution, because their
                // real height is only known now.
                if (isAdjustHeight)
                {
                    int rowActualHeight = row.getHeight();
                    if (rowActualHeight > remainHeight)
                    // 1.本行输出撑高表格后超出页面，则本行推迟至下一页输出
                    {
                        // The repeating row is appended before deciding whether this row moves to
                        // the next page.
                        AddRowEveryPageShow(outputGrid, everyPageShowRows, helper, remainHeight, maxHeightToAdjust, mergeBlocksAcrossRow);
                        // 如果没有包含空轮空值数据集，要马上输出本行
                        if (!IsContainNullDatagrid(row))
                        {
                            // The executed row is kept whole and output first on the next page, so
                            // the cursor skips past it; the next call finds it as rowStart - 1.
                            gridExecuteContext.setRowDelayOutput(row);
                            gridExecuteContext.setRowCursorMemo(rowStart + 1, false);
                            // 隐藏掉后面PWDataGrid未被输出的行
                            outputGrid.hideTailRow(rowStart, rowsHideAtHead);
                            break; // #1 结束，原代码为if‐continue
                        }
                    }
                }

                // 判断是否超出范围，PWDataGrid输出行范围是真正有文本的范围---Bug#44281
                if (outputGrid.IsPrintable && row.IsPrintable)
                {
                    // Only rows printable in both the grid and the row are appended; others have
                    // their merge blocks dropped below and add no height.
                    outputGrid.getOutputRows().Add(row);
                    currentY += row.getHeight();
                    // 一旦输出过一本行
                    if (everyPageShowRows.Contains(rowStart))
                    {
                        // The repeating row has been printed in its normal place, so it is removed
                        // from the list to stop AddRowEveryPageShow printing it again.
                        everyPageShowRows.Remove(rowStart); // jira#27276 避免在产出下一页时重复显示
                        // Its height was already reserved at the start, so it is taken back off to
                        // avoid counting it twice; for example, 30 reserved plus 30 added leaves a
                        // net 30.
                        currentY -= row.getHeight();
                    }
                    // 情况3.如果真强表格本行为整页撑开，则停止输出,输出中断，会在后面changeOutputy中将表格向上平移。
                    if (isAdjustHeight
                        && designRow.GetContext().isChildrenPaginating())
                    {
                        // #bug32192
                        AddRowEveryPageShow(outputGrid, everyPageShowRows, helper, remainHeight, maxHeightToAdjust, mergeBlocksAcrossRow);
                        // A child of this adjust-height row is still paginating, so the page ends
                        // here and the cursor stays on this row; the next page re-executes it and
                        // the child continues.
                        gridExecuteContext.setRowCursorMemo(rowStart, false);
                        // 隐藏掉后面PWDataGrid未被输出的行
                        outputGrid.hideTailRow(rowStart + 1, rowsHideAtHead);
                        // Hiding starts one row later than in the other exits, so this row's merge
                        // blocks stay on this page.
                        break; // #1 结束，原代码为if‐continue
                    }
                }
                else
                {
                    // A row that is not printed is removed from the merge blocks so the blocks
                    // stay aligned with the output rows.
                    outputGrid.hideRow(rowStart, rowStart);
                }

                // #1605
                // 1.输出完本行强制翻页到下一页
                if (row.getExtProps().getBoolean(ExtProp_NewPageNextRow, false))
                {
                    // The row asked for a page break after itself: the repeating row is added, and
                    // the cursor moves to the next row so it starts the next page.
                    AddRowEveryPageShow(outputGrid, everyPageShowRows, helper, remainHeight, maxHeightToAdjust, mergeBlocksAcrossRow);
                    // 保存游标
                    gridExecuteContext.setRowCursorMemo(rowStart + 1, true);
                    // 隐藏掉后面PWDataGrid未被输出的行
                    outputGrid.hideTailRow(rowStart + 1, rowsHideAtHead);
                    break; // #1 结束，原代码为if‐continue
                }

                rowStart++;
            } // 遍历行
            // 重设大小
            outputGrid.Rectangle
                = new Rectangle(outputGrid.Rectangle.Location,
                    new Size(outputGrid.Rectangle.Width, currentY - outputGrid.Rectangle.Y));
            // 如果循环结束，说明输出已经结束
            if (rowStart == rowsCunt)
            {
                // All rows are consumed: -1 makes IsOutputEnd true, and a later call starts again
                // from row 0.
                gridExecuteContext.setRowCursorMemo(-1, false);
                // #32476 清空固定展示数据
                helper.GetDataContext().RemoveOverdoData(outputGrid);
            }
            // Merge sizes are recomputed from the final output rows, then syncOutputRectangle
            // replaces the height set above with the sum of the output row heights.
            outputGrid.calculateMerge();
            outputGrid.syncOutputRectangle();
            // 列逻辑
            for (int i = 0, icount = outputGrid.getOutputColumns().Count; i < icount; i++)
            {
                // Column post-scripts run once the layout of this page is final.
                helper.RunScript(outputGrid.getOutputColumn(i),
                    IWidgetExecuteHelperConst.ScriptType_Post);
            }
        }

        /// <summary>
        /// 将之前所有固定在该页的每页显示数据放到最后出去
        /// </summary>
        /// <param name="outputGrid">整个表格组件</param>
        /// <param name="everyPageShow">缺失行</param>
        /// <param name="helper">构造执行辅助</param>
        /// <param name="remainHeight">当前表格剩余高度</param>
        /// <param name="parentWidth">表格组件宽度</param>
        /// <param name="mbsAcrossRow">每行合并数据</param>
        private void AddRowEveryPageShow(PWLayoutGrid outputGrid, List<int> everyPageShow, IWidgetExecuteHelper helper, int remainHeight, int parentWidth, IList mbsAcrossRow)
        {
            // 显示输出缺失的行部分
            foreach (int everyRow in everyPageShow)
            {
                // Each reserved row is executed fresh and appended at the current end of the
                // output rows, placing it after everything laid out so far. The list itself is not
                // changed here.
                PWLayoutGridRow everyPageShowRow = outputGrid.getRow(everyRow);
                PWLayoutGridRow row = executeRow(helper, this, outputGrid, everyPageShowRow, everyRow, remainHeight, parentWidth, mbsAcrossRow);
                outputGrid.getOutputRows().Add(row);
            }
        }

        /// <summary>
        /// Clears the paging and outputted-when-adjust-height flags of each cell so a row laid out
        /// for the first time starts clean. Every cell context is assumed to be a
        /// LayoutGridCellExecuteContext.
        /// </summary>
        private void resetCellContext(PWLayoutGridRow row)
        {
            for (int i = 0, icount = row.getCellCount(); i < icount; i++)
            {
                PWLayoutGridCell cell = row.getCell(i);
                ((LayoutGridCellExecuteContext)cell.GetContext()).setOutputedWhenAdjustHeight(false);
                ((LayoutGridCellExecuteContext)cell.GetContext()).setChildrenPaginating(false);
            }
        }
        /// <summary>
        /// 同步输出后大小及高度
        /// </summary>
        private void syncOutputRectangle()
        {
            // Example: output rows of 20, 35 and 0 give a height of 55, while location and width
            // stay the same.
            int totalHeight = 0;
            foreach (PWLayoutGridRow row in getOutputRows())
            {
                totalHeight += row.getHeight();
            }
            Rectangle = new Rectangle(Rectangle.Location, new Size(Rectangle.Width, totalHeight));
        }

        /// <summary>
        /// 执行表格单行
        /// </summary>
        /// <param name="grid">设计的表格对象</param>
        /// <param name="outputGrid">输出时表格的对象</param>
        /// <param name="row">输出前的表格行</param>
        /// <param name="rowIdx">输出前的行游标</param>
        /// <param name="maxHeightToAdjust">最大调整高度</param>
        /// <param name="rowWidth">当前行的总宽度</param>
        /// <param name="mbsAcrossRow">输出前设计上穿行的合并块</param>
        /// <returns>执行之后的表格行</returns>
        private static PWLayoutGridRow executeRow(IWidgetExecuteHelper helper, 
            PWLayoutGrid grid, PWLayoutGrid outputGrid, 
            PWLayoutGridRow row, int rowIdx, 
            int maxHeightToAdjust, int rowWidth, IList mbsAcrossRow)
        {
            // The design row stays unchanged; the copy collects output cells, and each loop pass
            // below appends exactly one entry to it, either a cell or null, so cell positions keep
            // matching column indices.
            PWLayoutGridRow outputRow = (PWLayoutGridRow)row.Copy();
            helper.RunScript(outputRow, IWidgetExecuteHelperConst.ScriptType_Pre);
            // A row hidden by its pre-script gets height 0 and is returned without executing cells
            // or running its post-script.
            if (!outputRow.IsPrintable)
            {
                outputRow.setHeight(0);
                return outputRow;
            }
            bool childrenPaginating = false;
            // -1 means no cell asked for a height change; AdjustOutputRow then leaves the row as
            // it is.
            int realMaxHeight = -1;
            // Merge blocks recorded on earlier rows that still span this row. Blocks started in
            // this row are added as cells are met, and the whole list is appended back to
            // mbsAcrossRow at the end so the rows that follow see them.
            IList mbsAcrossThisRow = createCurrentRowMBAR(mbsAcrossRow, rowIdx);
            for (int i = 0, icount = row.getCellCount(); i < icount; i++)
            {
                PWLayoutGridCell cell = row.getCell(i);
                int containerWidth = 0;
                int containerHeight = 0;
                bool adjustHeight = false;
                MergeBlockAcrossRow currentRowMBAR = null;
                bool isOutPut = true;
                MergeBlockAcrossRow designMbar = null;
                if (!cell.isBeMerged())
                {
                    // An unmerged cell is sized by its output column width and the design row
                    // height.
                    containerWidth = outputGrid.getOutputColumn(i).getWidth();
                    containerHeight = row.getHeight();
                    adjustHeight = row.isAdjustHeight();
                }
                else
                {
                    // 影响输出宽高,有问题(无法区分该cell在跨行上的情况)
                    Tuple<bool, PWLayoutGridCell, int, int, MergeBlockAcrossRow, bool> designMergeInfo = GetMergeDesignCellInfo(cell, row, grid, outputGrid, rowIdx, i);
                    // The cell is left empty when GetMergeDesignCellInfo finds another cell covers
                    // it, or when the block's executed cell is already in this row.
                    if (designMergeInfo == null || !designMergeInfo.Item1 || outputRow.IsOutPutByCellId(designMergeInfo.Item2))
                    {
                        outputRow.addCell(null);
                        // A tracked block that starts at this column still has its height checked
                        // below, even though no cell is executed here; otherwise the column is
                        // skipped.
                        currentRowMBAR = searchFirstColMBAR(mbsAcrossThisRow, i);
                        if (currentRowMBAR == null)
                            continue;
                        else
                            isOutPut = false;
                    }
                    else
                    {
                        // The cell executed may be the top-left cell of a block that began on an
                        // earlier page and was not printed there; its container is the block's
                        // remaining size.
                        cell = designMergeInfo.Item2;
                        containerWidth = designMergeInfo.Item3;
                        containerHeight = designMergeInfo.Item4;
                        designMbar = designMergeInfo.Item5;
                        currentRowMBAR = designMergeInfo.Item5;
                        adjustHeight = designMergeInfo.Item6;
                        if (currentRowMBAR != null)
                        {
                            mbsAcrossThisRow.Add(currentRowMBAR);
                        }
                    }
                }

                PWLayoutGridCell outputCell = null;
                if (isOutPut)
                {
                    outputCell = GetOutputCell(helper,cell, grid, outputGrid, row, containerWidth, containerHeight, adjustHeight, maxHeightToAdjust);
                    // Remembered so that AdjustOutputRow can grow this cell if the rows the block
                    // spans come out taller than the cell.
                    if (designMbar != null)
                    {
                        //第一页需要传递表格的输出宽度和高度，后面页需要将原来的宽度和高度传递,不渲染关联了vfill，实际输出时会有问题。
                        outputGrid.mergeFirstCellList[designMbar] = outputCell;
                    }
                    outputRow.addCell(outputCell);

                    // Once any cell paginates, the flag stays true for the rest of the row, so
                    // every later block in this row is also dropped from height tracking.
                    childrenPaginating = childrenPaginating || cell.GetContext().isChildrenPaginating();
                    // 情况1: 含分页Widget
                    if (childrenPaginating)
                    {
                        mbsAcrossThisRow.Remove(currentRowMBAR);
                        currentRowMBAR = null;
                    }
                    if (currentRowMBAR != null)
                    {
                        // The block's remaining height starts as the executed cell's full height,
                        // which the rows it spans must absorb.
                        currentRowMBAR.setHeightRemain(outputCell.Rectangle.Height);
                    }
                }

                if (currentRowMBAR != null)
                {
                    // For a tracked block, the row height comes from checkMergeBlockHeight; the
                    // largest value over the row's cells wins.
                    int prepAcceptHeight = checkMergeBlockHeight(mbsAcrossThisRow, rowIdx, i, grid);
                    realMaxHeight = (realMaxHeight < prepAcceptHeight ? prepAcceptHeight : realMaxHeight);
                }
                else
                {
                    // For an unmerged cell in an adjust-height row, the executed height counts
                    // when the cell adjusts, or any child is not a vertical-fill widget or
                    // supports height adjustment. For example, a 20-high row whose text cell
                    // executes to 45 raises realMaxHeight to 45.
                    if (row.isAdjustHeight())
                    {
                        //有可变化构件；
                        bool rowAdjust = false;
                        if (outputCell.HasChildren())
                        {
                            foreach (object obj in outputCell.GetChildren())
                            {

                                IPrintWidget pw = (IPrintWidget)obj;
                                //有可变化构件，且空间内最大高度小于单元格可联动高度联动，至少要撑起到单元格本身大小;
                                if (!pw.IsVerticalFill || pw is IAdjustHeightSupport || outputCell.isAdjustHeight())
                                {
                                    rowAdjust = true;
                                }
                            }
                        }
                        else if (outputCell.isAdjustHeight())
                        {
                            rowAdjust = true;
                        }
                        if (rowAdjust && realMaxHeight < outputCell.Rectangle.Height)
                            realMaxHeight = outputCell.Rectangle.Height;
                    }
                }
            }
            // Stored on the design row's context, which Executing reads to decide whether the page
            // ends after this row.
            row.GetContext().setChildrenPaginating(childrenPaginating);

            // Sets the row and its cells to the collected height, and grows merged cells whose
            // blocks run out of room.
            AdjustOutputRow(outputRow, outputGrid, mbsAcrossThisRow, realMaxHeight);
            foreach (Object obj in mbsAcrossThisRow)
            {
                mbsAcrossRow.Add(obj);
            }
            // Output ids are marked before the post-script runs, so the script sees the final row.
            helper.MarkOutputId(outputRow);
            helper.RunScript(outputRow, IWidgetExecuteHelperConst.ScriptType_Post);

            return outputRow;
        }

        /// <summary>
        /// 隐藏表格的行
        /// </summary>
        /// <param name="fromRow">开始行</param>
        /// <param name="toRow">结束行</param>
        private void hideRow(int fromRow, int toRow)
        {
            // Each row index is passed to MergeHelper.adjustDeleteRow along with this grid and the
            // row. Going from the highest index down keeps the lower indices valid while the
            // blocks shift.
            for (int r = toRow; r >= fromRow; r--)
            {
                PWLayoutGridRow row = getRow(r);
                MergeHelper.adjustDeleteRow(getMergeBlocks(), r, this, row);
            }
        }

        /// <summary>
        /// 隐藏表格尾行
        /// </summary>
        /// <param name="fromRow">开始隐藏的行</param>
        /// <param name="rowsHideAtHead">表格之前已有的展表行数</param>
        private void hideTailRow(int fromRow, int rowsHideAtHead)
        {
            // fromRow is a design index; subtracting the head offset turns it into block
            // coordinates. For example, with an offset of 4 and fromRow 9, rows from 5 to the end
            // are passed on.
            hideRow(fromRow - rowsHideAtHead, getRowsCount() - 1);
        }

        /// <summary>
        /// 表格首行新增
        /// </summary>
        /// <param name="count">行数</param>
        private void insertRowAtHead(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // Only merge blocks move down by one per count; no row object is added to the
                // grid.
                MergeHelper.adjustInserRow(getMergeBlocks(), 0, false);
            }
        }

        /// <summary>
        /// Finds the block whose top-left is the given cell and returns its adjust-height flag, its
        /// total design size and, when it spans several rows and any of them adjusts, a new
        /// MergeBlockAcrossRow. Returns null when no block starts there.
        /// </summary>
        private object[] getMergeInfos(int rowIdx, int colIdx)
        {
            bool adjustHeight = false;
            foreach (MergeBlock mergeBlock in getMergeBlocks())
            {
                if (mergeBlock.getLeft() == colIdx && mergeBlock.getTop() == rowIdx)
                {
                    int height = 0;
                    for (int r = mergeBlock.getTop(); r <= mergeBlock.getBottom(); r++)
                    {
                        if (getRow(r).isAdjustHeight())
                        {
                            adjustHeight = true;
                        }
                        height += getRow(r).getHeight();
                    }
                    int width = 0;
                    for (int c = mergeBlock.getLeft(); c <= mergeBlock.getRight(); c++)
                    {
                        width += getColumn(c).getWidth();
                    }
                    MergeBlockAcrossRow mbar = null;
                    if (adjustHeight && mergeBlock.getTop() != mergeBlock.getBottom())
                    {
                        // 产生MergeBlockAcrossRow
                        mbar = new MergeBlockAcrossRow(mergeBlock);
                    }
                    return new Object[] { adjustHeight, new Size(width, height), mbar };
                }
            }
            return null;
        }

        private Tuple<bool, Size, MergeBlock, MergeBlockAcrossRow, bool> GetBelongMergeInfos(int rowIdx, int colIdx, int lastOutputRowIdx = -1)
        {
            // By default, rows before the saved cursor count as already printed.
            if (lastOutputRowIdx == -1)
                lastOutputRowIdx = getGridExecuteContext().getRowCursorMemo();
            foreach (object objMerge in getMergeBlocks())
            {
                MergeBlock mergeBlock = objMerge as MergeBlock;
                if (mergeBlock == null)
                    continue;
                // The first block containing the cell is used, whether or not the cell is its
                // top-left.
                if (!(rowIdx >= mergeBlock.getTop() && rowIdx <= mergeBlock.getBottom() && colIdx >= mergeBlock.getLeft() && colIdx <= mergeBlock.getRight()))
                    continue;

                int height = 0;
                bool adjustHeight = false;
                for (int r = mergeBlock.getTop(); r <= mergeBlock.getBottom(); r++)
                {
                    // Rows printed on earlier pages add no height but force the adjust flag, so
                    // the block is sized only over the rows still to print. For example, a block
                    // over rows 3 to 6 with 20-high rows and the cursor at 5 gets height 40.
                    if (r < lastOutputRowIdx)
                        adjustHeight = true;
                    else
                    {
                        if (getRow(r).isAdjustHeight())
                        {
                            adjustHeight = true;
                        }
                        height += getRow(r).getHeight();
                    }
                }
                int width = 0;
                for (int c = mergeBlock.getLeft(); c <= mergeBlock.getRight(); c++)
                {
                    width += getColumn(c).getWidth();
                }
                MergeBlockAcrossRow mbar = null;
                // A block that adjusts and spans several rows is tracked across rows; a single-row
                // block never is.
                if (adjustHeight && mergeBlock.getTop() != mergeBlock.getBottom())
                {
                    // 产生MergeBlockAcrossRow
                    mbar = new MergeBlockAcrossRow(mergeBlock);
                }


                // Item5 tells callers whether the cell is the block's top-left, which decides
                // whether it is executed.
                bool firstCell = mergeBlock.getLeft() == colIdx && mergeBlock.getTop() == rowIdx;
                return new Tuple<bool, Size, MergeBlock, MergeBlockAcrossRow, bool>(adjustHeight, new Size(width, height), mergeBlock, mbar, firstCell);
            }
           return null;
        }
        /// <summary>
        /// 计算合并块
        /// </summary>
        private void calculateMerge()
        {
            // The copy's blocks are walked in reverse, then the blocks recorded at runtime. Block
            // row indices are read as positions in this page's output rows.
            IList tmpList = getMergeBlocks();
            for (int i = tmpList.Count - 1; i >= 0; i--)
            {
                MergeBlock mergeBlock = tmpList[i] as MergeBlock;
                if (mergeBlock == null)
                    continue;
                CalculateMergeBlock(mergeBlock);
            }
            foreach (MergeBlock mergeBlock in RuntimeRemoveMergeBlocks)
            {
                if (mergeBlock == null)
                    continue;
                CalculateMergeBlock(mergeBlock);
            }
        }

        /// <summary>
        /// Example: a block over rows 0 and 1 and columns 0 and 1, with output heights 20 and 30
        /// and widths 50 and 60, comes to 110 by 50.
        /// </summary>
        private void CalculateMergeBlock(MergeBlock mergeBlock)
        {
            int width = 0;
            int height = 0;
            for (int r = mergeBlock.getTop(); r <= mergeBlock.getBottom(); r++)
            {
                // Rows of the block beyond this page's output are not counted, so a block cut by a
                // page break is sized to its printed part.
                if (getOutputRows().Count <= r) continue;

                PWLayoutGridRow row = (PWLayoutGridRow)getOutputRow(r);
                height += row.getHeight();
                for (int c = mergeBlock.getLeft(); c <= mergeBlock.getRight(); c++)
                {
                    // Widths are summed only on the block's top row so each column counts once.
                    if (r == mergeBlock.getTop())
                        width += ((PWLayoutGridColumn)getOutputColumn(c)).getWidth();
                }
            }
            // 合并块的第一个元素
            if (getOutputRows().Count <= mergeBlock.getTop()) return;

            PWLayoutGridCell mergeBlockFirstCell
                = getOutputRow(mergeBlock.getTop()).getCell(mergeBlock.getLeft());
            // The top-left output position is null when it was left empty; nothing is resized
            // then.
            if (mergeBlockFirstCell == null) return;

            Rectangle rect = mergeBlockFirstCell.Rectangle;
            int deltaWidth = width - rect.Width;
            int deltaHeight = height - rect.Height;

            bool isDealHorizontal = false;
            bool isDealVertical = false;
            // 水平
            if (deltaWidth != 0)
            {
                rect.Width = width;
                isDealHorizontal = true;
            }
            // 垂直
            if (deltaHeight != 0)
            {
                rect.Height = height;
                isDealVertical = true;
            }
            mergeBlockFirstCell.Rectangle = rect;
            // For example, a first cell of 110 by 20 against a block of 110 by 50 grows by 30 in
            // height only, and its children are grown by the same amount.
            if (isDealHorizontal || isDealVertical)
            {
                // 递归处理子对象
                mergeBlockFirstCell.RecursionChildrenFill(isDealHorizontal, deltaWidth, isDealVertical, deltaHeight);
            }
        }
        // 充满父构件剩余高度
        public override void RecursionChildrenFill(bool isDealHorizontal, int deltaHorizontal,
            bool isDealVertical, int deltaVertical)
        {
            // Spreads a size change over the output rows and columns: each gets the rounded
            // average and the last one takes the remainder.
            IList rows = getOutputRows();
            IList cols = getOutputColumns();
            int rowsCount = rows.Count;
            int colsCount = cols.Count;
            // Example: 7 over 2 columns gives (int)(3.5 + 0.5) = 4, so the columns get 4 and 3.
            // For -10 over 3 rows the cast truncates -2.83 to -2, so the rows get -2, -2 and -6.
            int delta1 = (int)((float)deltaHorizontal / (float)colsCount + 0.5);
            int delta2 = (int)((float)deltaVertical / (float)rowsCount + 0.5);
            for (int i = 0; i < rowsCount; i++)
            {
                int deltH = delta2;
                if (i == rowsCount - 1)
                {
                    deltH = deltaVertical - delta2 * (rowsCount - 1);
                }
                PWLayoutGridRow row = (PWLayoutGridRow)rows[i];
                if (isDealVertical)
                {
                    row.setHeight(row.getHeight() + deltH);
                }
                for (int j = 0; j < colsCount; j++)
                {
                    int deltaW = delta1;
                    if (j == colsCount - 1)
                    {
                        deltaW = deltaHorizontal - delta1 * (colsCount - 1);
                    }
                    // Columns are shared by all rows, so they are widened only while on the first
                    // row.
                    if (i == 0 && isDealHorizontal)
                    {
                        // 列属于多行，应只处理一次
                        PWLayoutGridColumn col = (PWLayoutGridColumn)cols[j];
                        col.setWidth(col.getWidth() + deltaW);
                    }
                    PWLayoutGridCell cell = row.getCell(j);
                    // Empty positions in merged areas are skipped; each remaining cell passes its
                    // own share on to its children.
                    if (cell != null)
                    {
                        Rectangle rect = cell.Rectangle;
                        if (isDealHorizontal)
                        {
                            rect.Width += deltaW;
                        }
                        if (isDealVertical)
                        {
                            rect.Height += deltH;
                        }
                        // 仅修改当前的
                        cell.Rectangle = rect;
                        // 递归计算子的
                        cell.RecursionChildrenFill(isDealHorizontal, deltaW, isDealVertical, deltH);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the largest height asked for by the tracked blocks covering this cell, and
        /// stores each block's asked height on the block for AdjustOutputRow. Returns -1 when none
        /// cover it.
        /// </summary>
        private static int checkMergeBlockHeight(IList mbsAcrossThisRow, int rowIdx, int colIdx, PWLayoutGrid grid)
        {
            // 预备接纳高度，最大值
            int maxPrepAcceptHeight = -1;
            for (int i = mbsAcrossThisRow.Count - 1; i >= 0; i--)
            {
                MergeBlockAcrossRow mbar = (MergeBlockAcrossRow)mbsAcrossThisRow[i];
                if (!mbar.isInside(rowIdx, colIdx))
                    continue;

                // On the block's last row, the row must take all the height the block still needs.
                if (mbar.isLastRow(rowIdx))
                {
                    maxPrepAcceptHeight = markPrepAcceptHeight(mbar, mbar.getHeightRemain(), maxPrepAcceptHeight);
                    continue;
                }
                // 本行不为最后一行时，用__curRow来撑行，但要满足以下条件
                PWLayoutGridRow curRow = grid.getRow(rowIdx);
                // An adjustable row that is not the last one can take the block's remaining height
                // minus the fixed rows below it, but never less than its own height.
                if (curRow.isAdjustHeight())
                {
                    bool bNextSequenceFull = true;
                    int nextSequenceSumHeight = 0;
                    for (int j = rowIdx + 1; j <= mbar.getLastRowIdx(); j++)
                    {
                        if (grid.getRow(j).isAdjustHeight())
                        {
                            bNextSequenceFull = false;
                            break;
                        }
                        nextSequenceSumHeight += grid.getRow(j).getHeight();
                    }
                    if (bNextSequenceFull)
                    {
                        // Example: 100 remaining, this adjustable 20-high row, and fixed rows of
                        // 25 and 25 below give 50, which is at least 20, so 50 is asked for.
                        int remainHeight = mbar.getHeightRemain() - nextSequenceSumHeight;
                        if (remainHeight < curRow.getHeight())
                        {
                            maxPrepAcceptHeight = markPrepAcceptHeight(mbar, curRow.getHeight(), maxPrepAcceptHeight);
                        }
                        else
                        {
                            maxPrepAcceptHeight = markPrepAcceptHeight(mbar, remainHeight, maxPrepAcceptHeight);
                        }
                    }
                    else
                    {
                        // When a later row in the block also adjusts, this row keeps its own
                        // height and leaves the rest to that row.
                        maxPrepAcceptHeight = markPrepAcceptHeight(mbar, curRow.getHeight(), maxPrepAcceptHeight);
                    }
                }
                else
                {
                    maxPrepAcceptHeight = markPrepAcceptHeight(mbar, curRow.getHeight(), maxPrepAcceptHeight);
                }
            }
            return maxPrepAcceptHeight;
        }

        private static int markPrepAcceptHeight(MergeBlockAcrossRow mbar, int prepAcceptHeight, int maxPrepAcceptHeight)
        {
            // Records the asked height on the block and returns the larger of it and the maximum
            // so far.
            mbar.markPrepAcceptHeight(prepAcceptHeight);
            return maxPrepAcceptHeight < prepAcceptHeight ? prepAcceptHeight : maxPrepAcceptHeight;
        }

        /// <summary>
        /// Collects the blocks that span rowIdx, walking newest first; columns are not checked.
        /// </summary>
        private static IList createCurrentRowMBAR(IList mbsAcrossRow, int rowIdx)
        {
            IList curMbsAcrossRow = new ArrayList();
            for (int i = mbsAcrossRow.Count - 1; i >= 0; i--)
            {
                MergeBlockAcrossRow mbar = (MergeBlockAcrossRow)mbsAcrossRow[i];
                if (!mbar.isAcrossRow(rowIdx))
                    continue;
                // 隶属本行输出的
                curMbsAcrossRow.Add(mbar);
            }
            return curMbsAcrossRow;
        }

        /// <summary>
        /// 找到作为合并块左上角的第一个MBAR
        /// </summary>
        /// <param name="mbsAcrossThisRow">本行的MBAR</param>
        /// <param name="colIdx">当前列index</param>
        /// <returns>作为合并块左上角的第一个MBAR</returns>
        private static MergeBlockAcrossRow searchFirstColMBAR(IList mbsAcrossThisRow, int colIdx)
        {
            // Searches from the most recently added block, so a later block starting at the same
            // column wins.
            for (int i = mbsAcrossThisRow.Count - 1; i >= 0; i--)
            {
                MergeBlockAcrossRow mbar = (MergeBlockAcrossRow)mbsAcrossThisRow[i];
                if (mbar.getFirstColIdx() == colIdx)
                    return mbar;
            }
            return null;
        }

        // 判断是否有表格元素为空记录集
        private bool IsContainNullDatagrid(PWLayoutGridRow outputRow)
        {
            // True when a cell of the row holds a PWDataGrid that produced no output rows; a null
            // row, null cells and cells without children count as false.
            if (outputRow == null)
                return false;
            // #1建立每一个grid与其他行元素的关系
            int cellcount = outputRow.getCellCount();
            for (int ci = 0; ci < cellcount; ci++)
            {
                PWLayoutGridCell cell = outputRow.getCell(ci);
                if (cell == null)
                    continue;
                // #2列表控件不能被合并
                IList chilrens = cell.GetChildren();
                if (chilrens == null) continue;
                for (int hci = 0; hci < chilrens.Count; hci++)
                {
                    PWDataGrid dataGrid = chilrens[hci] as PWDataGrid;
                    if (dataGrid == null)
                        continue;
                    int count = dataGrid.getOutputRows().Count;
                    if (count == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 判定此Cell是否已输出
        /// </summary>
        /// <param name="designCell">设计时Cell</param>
        /// <returns>是否输出</returns>
        private bool IsOutPutByCellId(int rowIdx, int colIdx, out PWLayoutGridCell designCell)
        {
            // Looks up the design cell at the given position and checks whether any row output so
            // far on this page already holds it. Out-of-range positions and null cells return
            // false, with designCell possibly null.
            designCell = null;
            if (rowIdx >= this.getRowsCount() || colIdx >= this.getColumnCount())
                return false;
            designCell = getRow(rowIdx).getCell(colIdx);
            if (designCell == null)
                return false;
            foreach (object designRow in getOutputRows())
            {
                PWLayoutGridRow row = designRow as PWLayoutGridRow;
                if (row == null)
                    continue;
                if (row.IsOutPutByCellId(designCell))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 执行表格延迟输出的单行
        /// </summary>
        /// <param name="grid">设计的表格对象</param>
        /// <param name="outputGrid">输出时表格的对象</param>
        /// <param name="row">输出前的表格行</param>
        /// <param name="outputRow">输出后的表格行</param>
        /// <param name="rowIdx">输出前的行游标</param>
        /// <param name="maxHeightToAdjust">最大调整高度</param>
        /// <param name="rowWidth">当前行的总宽度</param>
        /// <param name="mbsAcrossRow">输出前设计上穿行的合并块</param>
        private static void ReOutputDelayRow(IWidgetExecuteHelper helper,
            PWLayoutGrid grid, PWLayoutGrid outputGrid,
            PWLayoutGridRow row, PWLayoutGridRow outputRow, int rowIdx,
            int maxHeightToAdjust, int rowWidth, IList mbsAcrossRow)
        {
            // Works on a row already executed on the previous page, replacing cells in place.
            // Empty positions are filled only for merged cells, and existing cells are re-executed
            // only when flagged as having remaining content.
            helper.RunScript(outputRow, IWidgetExecuteHelperConst.ScriptType_Pre);
            if (!outputRow.IsPrintable)
            {
                outputRow.setHeight(0);
                return;
            }
            bool childrenPaginating = false;
            int realMaxHeight = -1;
            int containerWidth = 0;
            int containerHeight = 0;
            bool adjustHeight = false;
            IList mbsAcrossThisRow = createCurrentRowMBAR(mbsAcrossRow, rowIdx);
            for (int i = 0, icount = row.getCellCount(); i < icount; i++)
            {
                PWLayoutGridCell designCell = row.getCell(i);
                PWLayoutGridCell outputCell = outputRow.getCell(i);
                MergeBlockAcrossRow currentRowMBAR = null;
                bool isOutPut = true;
                MergeBlockAcrossRow designMbar = null;
                // A position left empty last time is handled as in executeRow, but with
                // ReplaceCell, since the row already has one entry per column.
                if (outputCell == null)
                {
                    if (!designCell.isBeMerged())
                    {
                        continue;
                    }
                    // 影响输出宽高,有问题(无法区分该cell在跨行上的情况)
                    Tuple<bool, PWLayoutGridCell, int, int, MergeBlockAcrossRow, bool> designMergeInfo = GetMergeDesignCellInfo(designCell, row, grid, outputGrid, rowIdx, i);
                    if (designMergeInfo == null || !designMergeInfo.Item1 || outputRow.IsOutPutByCellId(designMergeInfo.Item2))
                    {
                        outputRow.ReplaceCell(i, null);
                        currentRowMBAR = searchFirstColMBAR(mbsAcrossThisRow, i);
                        if (currentRowMBAR == null)
                            continue;
                        else
                            isOutPut = false;
                    }
                    else
                    {
                        designCell = designMergeInfo.Item2;
                        containerWidth = designMergeInfo.Item3;
                        containerHeight = designMergeInfo.Item4;
                        designMbar = designMergeInfo.Item5;
                        currentRowMBAR = designMergeInfo.Item5;
                        adjustHeight = designMergeInfo.Item6;
                        if (currentRowMBAR != null)
                        {
                            mbsAcrossThisRow.Add(currentRowMBAR);
                        }
                    }
                }
                else
                {
                    // A cell that fitted completely last time keeps its output and adds nothing to
                    // the row height.
                    if (!designCell.isRemainContent())
                    {
                        continue;
                    }
                    // The flag is cleared before execution, so the cell is redone only once unless
                    // execution flags it again.
                    designCell.setRemainContent(false);
                    if (!designCell.isBeMerged())
                    {
                        containerWidth = outputGrid.getOutputColumn(i).getWidth();
                        containerHeight = row.getHeight();
                        adjustHeight = row.isAdjustHeight();
                    }
                    else
                    {
                        Tuple<bool, PWLayoutGridCell, int, int, MergeBlockAcrossRow, bool> designMergeInfo = GetMergeDesignCellInfo(designCell, row, grid, outputGrid, rowIdx, i);
                        // The cell is not emptied when the block's chosen cell is this same cell,
                        // which is the case when its own content is being continued.
                        if (designMergeInfo == null || !designMergeInfo.Item1 || (designMergeInfo.Item2.ID != outputCell.ID && outputRow.IsOutPutByCellId(designMergeInfo.Item2)))
                        {
                            outputRow.ReplaceCell(i, null);
                            currentRowMBAR = searchFirstColMBAR(mbsAcrossThisRow, i);
                            if (currentRowMBAR == null)
                                continue;
                            else
                                isOutPut = false;
                        }
                        else
                        {
                            designCell = designMergeInfo.Item2;
                            containerWidth = designMergeInfo.Item3;
                            containerHeight = designMergeInfo.Item4;
                            designMbar = designMergeInfo.Item5;
                            currentRowMBAR = designMergeInfo.Item5;
                            adjustHeight = designMergeInfo.Item6;
                            if (currentRowMBAR != null)
                            {
                                mbsAcrossThisRow.Add(currentRowMBAR);
                            }
                        }
                    }
                }
                PWLayoutGridCell outputCellAgain = null;
                if (isOutPut)
                {
                    outputCellAgain = GetOutputCell(helper, designCell, grid, outputGrid, row, containerWidth, containerHeight, adjustHeight, maxHeightToAdjust);
                    if (designMbar != null)
                    {
                        //第一页需要传递表格的输出宽度和高度，后面页需要将原来的宽度和高度传递
                        outputGrid.mergeFirstCellList[designMbar] = outputCellAgain;
                    }
                    // The new output replaces the old cell at the same column, so positions stay
                    // aligned.
                    outputRow.ReplaceCell(i, outputCellAgain);
                    childrenPaginating = childrenPaginating || designCell.GetContext().isChildrenPaginating();
                    // 情况1: 含分页Widget
                    if (childrenPaginating)
                    {
                        mbsAcrossThisRow.Remove(currentRowMBAR);
                        currentRowMBAR = null;
                    }
                    if (currentRowMBAR != null)
                    {
                        currentRowMBAR.setHeightRemain(outputCellAgain.Rectangle.Height);
                    }
                }

                if (currentRowMBAR != null)
                {
                    int prepAcceptHeight = checkMergeBlockHeight(mbsAcrossThisRow, rowIdx, i, grid);
                    realMaxHeight = (realMaxHeight < prepAcceptHeight ? prepAcceptHeight : realMaxHeight);
                }
                else
                {
                    // Only re-executed cells feed realMaxHeight. If none were redone it stays -1,
                    // and the row keeps its previous height.
                    if (row.isAdjustHeight())
                    {
                        //有可变化构件；
                        bool rowAdjust = false;
                        if (outputCellAgain.HasChildren())
                        {
                            foreach (object obj in outputCellAgain.GetChildren())
                            {

                                IPrintWidget pw = (IPrintWidget)obj;
                                //有可变化构件，且空间内最大高度小于单元格可联动高度联动，至少要撑起到单元格本身大小;
                                if (!pw.IsVerticalFill || pw is IAdjustHeightSupport || outputCellAgain.isAdjustHeight())
                                {
                                    rowAdjust = true;
                                }
                            }
                        }
                        else if (outputCellAgain.isAdjustHeight())
                        {
                            rowAdjust = true;
                        }
                        if (rowAdjust && realMaxHeight < outputCellAgain.Rectangle.Height)
                            realMaxHeight = outputCellAgain.Rectangle.Height;
                    }
                }
            }
            // The paging flag is set on the design row, as in executeRow, and Executing reads it
            // for the page-end check.
            row.GetContext().setChildrenPaginating(childrenPaginating);
            AdjustOutputRow(outputRow, outputGrid, mbsAcrossThisRow, realMaxHeight);
            foreach (Object obj in mbsAcrossThisRow)
            {
                mbsAcrossRow.Add(obj);
            }
            helper.MarkOutputId(outputRow);
            helper.RunScript(outputRow, IWidgetExecuteHelperConst.ScriptType_Post);
        }
        /// <summary>
        /// 获取当前Cell的实际宽高信息
        /// </summary>
        /// <param name="designCell"></param>
        /// <param name="designRow"></param>
        /// <param name="designGrid"></param>
        /// <param name="outputGrid"></param>
        /// <param name="rowIdx"></param>
        /// <param name="colIdx"></param>
        /// <returns>Item 1:是否独立输出 Item2:当前设计Cell Item3:当前容器Width Item4:当前容器Height Item5:合并行相关信息</returns>
        private static Tuple<bool, PWLayoutGridCell, int, int, MergeBlockAcrossRow, bool> GetMergeDesignCellInfo(PWLayoutGridCell designCell, PWLayoutGridRow designRow, PWLayoutGrid designGrid, PWLayoutGrid outputGrid, int rowIdx, int colIdx)
        {
            // Decides whether a merged cell is executed, which design cell to execute, its
            // container size, its tracking object and its adjust flag; width and height stay 0
            // when the cell lies in no block.
            bool isOutPut = true;
            PWLayoutGridCell returnDesignCell = designCell;
            MergeBlockAcrossRow currentRowMBAR = null;
            int width = 0;
            int height = 0;
            bool adjustHeight = false;

            // The block is looked up in design coordinates against the design grid's cursor, so
            // rows already printed are excluded from the size.
            Tuple<bool, Size, MergeBlock, MergeBlockAcrossRow, bool> blockInfo = designGrid.GetBelongMergeInfos(rowIdx, colIdx, -1);
            if (blockInfo != null && blockInfo.Item3 != null && !blockInfo.Item5)// 获取首位置相同的合并格
            {
                isOutPut = false;
                // A covered cell is normally not executed; it is only when the block began on an
                // earlier row whose top-left cell is not yet in this page's output.
                if (blockInfo.Item3.getTop() != rowIdx)
                {
                    //合并格的左上部分在上一页，且上页没有输出（则不输出下面的部分）
                    PWLayoutGridCell lastDesignCell = null;
                    // Example: a block over rows 3 to 6 split by a page break, with row 5 first on
                    // this page, and cell (3, c) not yet output: cell (3, c) is executed at row 5,
                    // sized over rows 5 and 6.
                    bool bOutPut = outputGrid.IsOutPutByCellId(blockInfo.Item3.getTop(), blockInfo.Item3.getLeft(), out lastDesignCell);
                    if (lastDesignCell != null && !bOutPut)
                    {
                        returnDesignCell = lastDesignCell;
                        LayoutGridCellExecuteContext context = lastDesignCell.GetContext() as LayoutGridCellExecuteContext;
                        if (context != null)
                            context.setOutputedWhenAdjustHeight(false);
                        isOutPut = true;    //需输出（上一页没有输出）
                        currentRowMBAR = blockInfo.Item4;
                    }
                }
            }
            //合并在一起的左上角格子，需要记录MBAR
            else if (blockInfo != null && blockInfo.Item3 != null && blockInfo.Item5)
            {
                // A top-left cell keeps its tracking object so the rows below can absorb its
                // height.
                currentRowMBAR = blockInfo.Item4;
            }
            if (isOutPut && blockInfo != null)
            {
                width = blockInfo.Item2.Width;
                height = blockInfo.Item2.Height;
                adjustHeight = blockInfo.Item1;
            }
            return new Tuple<bool, PWLayoutGridCell, int, int, MergeBlockAcrossRow, bool>(isOutPut, returnDesignCell, width, height, currentRowMBAR, adjustHeight);
        }
        /// <summary>
        /// 获取Cell
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="designRow"></param>
        /// <param name="designGrid"></param>
        /// <param name="outputGrid"></param>
        /// <param name="containerWidth"></param>
        /// <param name="containerHeight"></param>
        /// <param name="adjustHeight"></param>
        /// <param name="maxHeightToAdjust"></param>
        /// <returns></returns>
        private static PWLayoutGridCell GetOutputCell(IWidgetExecuteHelper helper,PWLayoutGridCell cell, 
            PWLayoutGrid designGrid, PWLayoutGrid outputGrid, 
            PWLayoutGridRow designRow, int containerWidth, int containerHeight, bool adjustHeight, int maxHeightToAdjust)
        {
            // The cell's own context is configured in place before execution: the grid's owner,
            // the container size, the height limit and the context data passed down from the grid.
            ExecuteContext impl = cell.GetContext();
            impl.setOwner(designGrid.GetContext().getOwner());             
            impl.setContainerWidth(containerWidth);
            impl.setContainerHeight(containerHeight);
            impl.setAdjustHeight(adjustHeight);
            impl.setMaxHeightToAdjust(maxHeightToAdjust);
            // 向下传递上下文
            impl.passContextDataHelper(designGrid.GetContext());
            // The output parent chain is extended with the output grid, so children executed in
            // the cell see it as their parent.
            impl.setOutputedParent(R1PrintEngine.CreateOutputedParent(
                outputGrid.GetOutputedParent(), outputGrid));

            if(impl.isAdjustHeight())
            {
                // Text and picture adjust settings come from the design row and apply only when
                // the cell may grow.
                impl.IsTextAdjustHeight = designRow.IsTextAdjustHeight;
                impl.SetPictureNotAdjustHeight(
                    designRow.GetPicturNotAdjustHeight());
            }
            // 这个地方需要注意一下，不能使用helper.Execute，避免标签js跨文件引用时出现问题
            return (PWLayoutGridCell)cell.Execute(helper);
        }
        private static void AdjustOutputRow(PWLayoutGridRow outputRow, PWLayoutGrid outputGrid, IList mbsAcrossThisRow, int realMaxHeight)
        {
            // A negative height means no cell asked for a change, and the row is left unchanged.
            if (realMaxHeight < 0)
                return;
            outputRow.setHeight(realMaxHeight);

            ArrayList mergeFirstCellIndexs = new ArrayList();
            // 处理合并单元格
            if (mbsAcrossThisRow.Count > 0)
            {
                // Each tracked block subtracts this row's height from its remaining height; when
                // that goes below zero, the block's first cell grows by the shortfall. Example: a
                // 30-high cell over two 20-high rows has 10 left after the first row and -10 after
                // the second, so it grows to 40.
                for (int i = mbsAcrossThisRow.Count - 1; i >= 0; i--)
                {
                    MergeBlockAcrossRow mbar = (MergeBlockAcrossRow)mbsAcrossThisRow[i];
                    int colIndex = mbar.getFirstColIdx();
                    // Columns where a block starts are skipped in the pass over unmerged cells, so
                    // a merged cell is not forced to one row's height.
                    mergeFirstCellIndexs.Add(colIndex);
                    int deltaHeight = mbar.acceptHeight(realMaxHeight);
                    if (deltaHeight <= 0)
                        continue;
                    //最后一页时存在vfill关联可能会导致取不到,此时以界面宽高为准
                    if (!outputGrid.mergeFirstCellList.ContainsKey(mbar)) continue;
                    PWLayoutGridCell mergeFirstCell = outputGrid.mergeFirstCellList[mbar];
                    if (mergeFirstCell == null) continue;
                    mergeFirstCell.Rectangle = new Rectangle(mergeFirstCell.Rectangle.Location, new Size(mergeFirstCell.Rectangle.Width, mergeFirstCell.Rectangle.Height + deltaHeight));
                    // 递归处理子对象
                    mergeFirstCell.RecursionChildrenFill(false, 0, true, deltaHeight);
                }
            }
            // 处理非合并单元格
            for (int i = 0, icount = outputRow.getCellCount(); i < icount; i++)
            {
                PWLayoutGridCell cell = outputRow.getCell(i);
                if (cell == null || mergeFirstCellIndexs.Contains(i))
                    continue;
                // Other cells are set to exactly the row height, shrinking as well as growing, and
                // their children follow by the same amount.
                int deltaHeight = realMaxHeight - cell.Rectangle.Height;
                if (deltaHeight == 0) continue;
                cell.Rectangle = new Rectangle(cell.Rectangle.Location, new Size(cell.Rectangle.Width, realMaxHeight));
                // 递归处理子对象
                cell.RecursionChildrenFill(false, 0, true, deltaHeight);
            }
        }

        #region MergeBlockAcrossRow 工具类

        /// <summary>
        /// 用于辅助输出合并的单元格的工具类
        /// </summary>
        private class MergeBlockAcrossRow
        {
            /// <summary>
            /// Bounds are inclusive and in design coordinates, copied from the merge block when it
            /// is constructed, so later shifting of that block does not change them.
            /// </summary>
            private int _fromDesignRowIdx;
            private int _toDesignRowIdx;
            private int _fromDesignColIdx;
            private int _toDesignColIdx;
            /// <summary>
            /// The height of the block's first cell that the rows processed so far have not yet
            /// covered.
            /// </summary>
            private int _heightRemain;
            /// <summary>
            /// The height asked for by checkMergeBlockHeight on the current row; 0 means none is
            /// pending.
            /// </summary>
            private int _prepAcceptHeight;

            public MergeBlockAcrossRow(MergeBlock mb)
            {
                _fromDesignRowIdx = mb.getTop();
                _toDesignRowIdx = mb.getBottom();
                _fromDesignColIdx = mb.getLeft();
                _toDesignColIdx = mb.getRight();
            }

            /// <summary>
            /// 获得设计行下标
            /// </summary>
            /// <returns>行下表</returns>
            public int getFirstRowIdx()
            {
                return _fromDesignRowIdx;
            }

            public int getFirstColIdx()
            {
                return _fromDesignColIdx;
            }

            /// <summary>
            /// 获取最后一行
            /// </summary>
            /// <returns>最后一行的行下标</returns>
            public int getLastRowIdx()
            {
                return _toDesignRowIdx;
            }

            public void setHeightRemain(int height)
            {
                _heightRemain = height;
            }

            public int getHeightRemain()
            {
                return _heightRemain;
            }

            /// <summary>
            /// 判断行列是否在范围内
            /// </summary>
            /// <param name="designRowIdx">行下标</param>
            /// <param name="designColIdx">列下标</param>
            /// <returns>行列是否在范围内</returns>
            public bool isInside(int designRowIdx, int designColIdx)
            {
                // Inclusive on all four sides.
                return _fromDesignRowIdx <= designRowIdx && designRowIdx <= _toDesignRowIdx
                       && _fromDesignColIdx <= designColIdx && designColIdx <= _toDesignColIdx;
            }

            /// <summary>
            /// 最后一行
            /// </summary>
            /// <param name="designRowIdx">行下标</param>
            /// <returns>设计行之后为最后一行</returns>
            public bool isLastRow(int designRowIdx)
            {
                return _toDesignRowIdx == designRowIdx;
            }

            /// <summary>
            /// 判断当前行是否在最后一行之前
            /// </summary>
            /// <param name="designRowIdx">行下标</param>
            /// <returns>当前行是否在最后一行之前</returns>
            public bool isAcrossRow(int designRowIdx)
            {
                // Checks rows only; a block spans every row from its top to its bottom, whatever
                // the column.
                return _fromDesignRowIdx <= designRowIdx && designRowIdx <= _toDesignRowIdx;
            }

            /// <summary>
            /// 标记上垫高度
            /// </summary>
            /// <param name="height">高度</param>
            public void markPrepAcceptHeight(int height)
            {
                _prepAcceptHeight = height;
            }

            /// <summary>
            /// 获取上垫高度
            /// </summary>
            /// <returns>上垫高度</returns>
            public int getPrepAcceptHeight()
            {
                return _prepAcceptHeight;
            }

            /// <summary>
            /// 调整当前行
            /// </summary>
            /// <param name="height">当前行高度</param>
            /// <returns>实际调整值</returns>
            public int acceptHeight(int height)
            {
                // Only a pending asked height makes the row count against the block, and the
                // request is cleared on use. Returns -1 when none is pending, 0 while the block
                // still has room, or the overflow amount, after which the remaining height stays
                // 0.
                if (_prepAcceptHeight != 0)
                {
                    _prepAcceptHeight = 0;
                    _heightRemain -= height;
                    if (_heightRemain < 0)
                    {
                        int deltaHeight = -_heightRemain;
                        _heightRemain = 0;
                        return deltaHeight;
                    }
                    return 0;
                }
                return -1;
            }
        }
        #endregion
    }
}
