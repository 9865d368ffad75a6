/*
 * Lays out a grouped data grid on a print page. Design rows (group rows and a detail row) sit in
 * index-keyed tables, and Executing walks them in order on a copy of the grid. It copies each row
 * that is due into an output row, checks its height against the space left, and decides where the
 * page must break. The detail row pulls records from the data source one at a time through
 * executeDetailRows, which moves the cursor, updates group values and statistics, and reports when
 * output stopped early. Output-once marks on the shared design rows and values in the grid's
 * execute context carry over to the next Executing call for the following page. After the walk,
 * merge blocks are resized, the rectangle is shrunk to the output rows, and the output-end flag
 * tells the engine whether another page is needed.
 */
using System;
using System.Collections;
using System.Drawing;
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Merge;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid;
using Kingdee.BOS.NotePrinting.Framework.Config;
using System.Collections.Generic;
using Kingdee.BOS.NotePrinting.Framework.Metadata.Property.DataGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;


namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid
{
public class PWDataGrid : AbstractPrintWidget, IPaginationSupport, IDatasourceSupport
{
/// <summary>
/// Key for the number of minimum detail loops still owed. It is read first from the detail row's
/// context, then from the grid's ext props, then from the first output row, and written back to the
/// row context when a page breaks mid-loop.
/// </summary>
private const string ExtProp_DetailRowMinLoopTimes = "minLoopTimes";
/// <summary>
/// Key under which checkSinkToBottom stores the free height below the output rows.
/// </summary>
public const string ExtProp_SinkToBottom = "sinkToBottom";
/// <summary>
/// Key in the output grid context holding the data-source position of the record where a whole-row
/// page break was last taken; it is read with int.MinValue as the default.
/// </summary>
private const string ExtProp_LastDetailRowWhilePagination = "lastDetailRowWhilePagination";
/// <summary>
/// Key for a boolean in the output grid context. When set, the record at the stored break position
/// is output even though it overflows, so a row that cannot fit on one page does not break again on
/// the same record.
/// </summary>
private const string ExtProp_ForceOutPutWhilePaginatrion = "forceOutPutWhilePaginatrion";

/// <summary>
/// Design rows keyed by int index; addRow uses the current Count as the new key, so keys run
/// 0..Count-1 while rows are only added.
/// </summary>
private Hashtable _rows;
/// <summary>
/// Design columns keyed the same way as the rows; createColumn also widens every existing row by
/// one cell.
/// </summary>
private Hashtable _columns;
private string _ds;
private bool isNewPageNumberWhileDifferentGroup;
/// <summary>
/// Last group page number computed by FillGroupPageNumber for the current group level.
/// </summary>
private int groupPageNumber;
/// <summary>
/// Row and column spans for merged cells; on an output grid they are shifted as rows are output or
/// hidden.
/// </summary>
private List<MergeBlock> _mergeBlocks;
private DataGridRowCollection _outputRows;
/// <summary>
/// Built by Copy as one copy of each design column; output cell widths are read from here.
/// </summary>
private ArrayList _outputColumns;
private bool _newPage;
private bool _newPageNumber;
/// <summary>
/// Delayed-variable key of the group page number. FillGroupPageNumber sets it, fillStat swaps it
/// with the pagination object's TemporaryPage, and ReplacePageTotalNumber writes it into pageTotal
/// tokens.
/// </summary>
private string waitingKey = string.Empty;
/// <summary>
/// Set when a nested simple grid paginated on the last record. The next real record then skips
/// DoStatsWithoutAreas once, so the same record is not counted twice.
/// </summary>
private bool LastSimpleDataGridPagin = false;
/// <summary>
/// Set at the start of Executing when any design cell holds an area statistic; it enables
/// DoAreaStats per record.
/// </summary>
private bool IsAreaStat = false;
public bool ForceToDead = false;
/// <summary>
/// Set once a forward row has been output while the detail row has a fixed row count; the backward
/// row is printed only after that.
/// </summary>
public bool IsOutputForwardRow = false;
/// <summary>
/// Design indices of group rows already output or hidden; level-0 group rows with a design index
/// are handled at most once per grid instance.
/// </summary>
private List<int> handledDesignRow = new List<int>();


/// <summary>
/// Carries state from Executing into the detail loop and back: the running Y position, whether any
/// detail record was handled, and whether a row left content for the next page.
/// </summary>
private class AuxExecuteDetail
{
    private int _addedY;
    private bool _isDetailOutputed = false;
    private bool _isRemainContent = false;

    public int getAddedY()
    {return _addedY;}

    public void setAddedY(int y)
    {_addedY = y;}

    public bool isDetailOutputed()
    {return _isDetailOutputed;}

    public void setDetailOutputed(bool isDetailOutputed)
    {this._isDetailOutputed = isDetailOutputed;}

    public bool isRemainContent()
    {
        return _isRemainContent;
    }

    public void setRemainContent(bool isRemainContent)
    {
        this._isRemainContent = isRemainContent;
    }
}

    /// <summary>
    /// _outputColumns is not built here; Copy fills it on the copy that is executed.
    /// </summary>
    public PWDataGrid()
	{
		_rows = new Hashtable();
		_columns = new Hashtable();
		_outputRows = new DataGridRowCollection();
		_mergeBlocks = new List<MergeBlock>();
	}

	/// <summary>
	/// Appends a design row at the next free index. Type 2 makes a detail row and type 1 a group
	/// row; any other type throws ArgumentException.
	/// </summary>
	public AbstractPWDataGridRow addRow(int type)
	{
		return createRow(type, _rows.Count);
	}

	/// <summary>
	/// The new row is created with one cell slot per existing column, so rows added after columns
	/// already match the grid width.
	/// </summary>
	private AbstractPWDataGridRow createRow(int type, int rowIndex)
	{
		AbstractPWDataGridRow abstractPWDataGridRow;
		if (2 == type)
		{
			abstractPWDataGridRow = new PWDetailRow(_columns.Count);
		}
		else
		{
			if (1 != type)
			{
				throw new ArgumentException("Type error.");
			}
			abstractPWDataGridRow = new PWGroupRow(_columns.Count);
		}
		_rows.Add(rowIndex, abstractPWDataGridRow);
		return abstractPWDataGridRow;
	}

	public int getRowsCount()
	{
		return _rows.Count;
	}

	public AbstractPWDataGridRow getRow(int rowIndex)
	{
		return (AbstractPWDataGridRow) _rows[rowIndex];
	}

	/// <summary>
	/// Linear scan by Equals over the row table; returns the row's key, or 0 when the row is not in
	/// the table.
	/// </summary>
	public int getIndexOfRow(AbstractPWDataGridRow row)
	{
		foreach (DictionaryEntry rows in _rows)
		{
			if (row.Equals(rows.Value))
			{
				return (int)rows.Key;
			}
		}
		return 0;
	}

	public PWDataGridColumn addColumn()
	{
		return createColumn(_columns.Count);
	}

	/// <summary>
	/// Registers the column, then inserts a cell at colIndex in every existing row, keeping each
	/// row as wide as the column count.
	/// </summary>
	private PWDataGridColumn createColumn(int colIndex)
	{
		PWDataGridColumn pWDataGridColumn = new PWDataGridColumn();
		_columns.Add(colIndex, pWDataGridColumn);
		int j = 0;
		int rowsCount = getRowsCount();
		for (; j < rowsCount; j++)
		{
			getRow(j).insertCell(colIndex);
		}
		return pWDataGridColumn;
	}

	public int getColumnCount()
	{
		return _columns.Count;
	}

	public PWDataGridColumn getColumn(int colIndex)
	{
		return (PWDataGridColumn) _columns[colIndex];
	}

	public List<MergeBlock> getMergeBlocks()
	{
		return _mergeBlocks;
	}

	public IList getOutputRows()
	{
		return _outputRows;
	}

	public AbstractPWDataGridRow getOutputRow(int idx)
	{
		return (AbstractPWDataGridRow) getOutputRows()[idx];
	}

	public IList getOutputColumns()
	{
		return _outputColumns;
	}

	public PWDataGridColumn getOutputColumn(int colIndex)
	{
		return (PWDataGridColumn) _outputColumns[colIndex];
	}

	public void setDatasource(string ds)
	{
		_ds = ds;
	}

	public string getDatasource()
	{
		return _ds;
	}

	public void setNewPageNumberWhenDifferentPage(bool isNewPage)
	{
		isNewPageNumberWhileDifferentGroup = isNewPage;
	}

	public bool NewPage
	{
		get{ return _newPage; }
		set{ _newPage = value; }
	}

	public bool NewPageNumber
	{
		get{ return _newPageNumber; }
		set{ _newPageNumber = value; }
	}

	/// <summary>
	/// Returns the index of the first design row at the given group level, or -1 when no row has
	/// that level.
	/// </summary>
	private int getFirstRowOfGroupLevel(int level)
	{
		int j = 0;
		int rowsCount = getRowsCount();
		for (; j < rowsCount; j++)
		{
			if (level == getRow(j).getGroupLevel())
			{
				return j;
			}
		}
		return -1;
	}

    /// <summary>
    /// Scans from the bottom and returns the last design row at the level, or -1; Executing uses it
    /// to tell when a group's last row has run.
    /// </summary>
    private int getLastRowOfGroupLevel(int level)
	{
		for (int rowsCount = getRowsCount() - 1; 0 <= rowsCount; rowsCount--)
		{
			if (level == getRow(rowsCount).getGroupLevel())
			{
				return rowsCount;
			}
		}
		return -1;
	}

	/// <summary>
	/// Clears output-once on every row at this level or deeper, so the group's header and footer
	/// rows are due again for the next group value.
	/// </summary>
	private void clearOutputOnceMark(int level)
	{
		int j = 0;
		int rowsCount = getRowsCount();
		for (; j < rowsCount; j++)
		{
			AbstractPWDataGridRow row = getRow(j);
			if (row.getGroupLevel() >= level)
			{
				row.setOutputOnce(false);
			}
		}
	}

	/// <summary>
	/// Finds the first detail row that is not a backward/forward row. A grid with no such row
	/// throws, so every executed grid needs a real detail row.
	/// </summary>
	private int getDetailRowIndex()
	{
		int j = 0;
		int rowsCount = getRowsCount();
		for (; j < rowsCount; j++)
		{
			AbstractPWDataGridRow row = getRow(j);
			if (row is PWDetailRow && !row.isBackwardForward())
			{
				return j;
			}
		}
		throw new Exception(ResManager.LoadKDString("没有数据行", "002024030007204", SubSystemType.WEBAPI));
	}

	/// <summary>
	/// Returns the first backward/forward row after the real detail row, of any row type, or null
	/// if there is none.
	/// </summary>
	private AbstractPWDataGridRow getForwardRow()
	{
		int detailRowIndex = getDetailRowIndex();
		int i = detailRowIndex + 1;
		int rowsCount = getRowsCount();
		for (; i < rowsCount; i++)
		{
			AbstractPWDataGridRow row = getRow(i);
			if (row.isBackwardForward())
			{
				return row;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the nearest backward/forward row above the real detail row, or null.
	/// </summary>
	private AbstractPWDataGridRow getBackwardRow()
	{
		int detailRowIndex = getDetailRowIndex();
		for (int i = detailRowIndex - 1; 0 <= i; i--)
		{
			AbstractPWDataGridRow row = getRow(i);
			if (row.isBackwardForward())
			{
				return row;
			}
		}
		return null;
	}

    /// <summary>
    /// Wraps getDetailRowIndex and returns the row only when it is not a backward/forward row, else
    /// null.
    /// </summary>
    private AbstractPWDataGridRow getRealDataDetailRow()
	{
		int detailRowIndex = getDetailRowIndex();
		if (detailRowIndex != -1 && detailRowIndex < getRowsCount())
		{
			AbstractPWDataGridRow row = getRow(detailRowIndex);
			if (!row.isBackwardForward())
			{
				return row;
			}
		}
		return null;
	}

	/// <summary>
	/// Counts detail rows marked backward/forward. Two or more are halved with integer division, so
	/// 2 gives 1, 3 gives 1 and 4 gives 2, while 0 or 1 is returned as is.
	/// </summary>
	private int GetBackwardForwardRowCount()
	{
		int num = 0;
		int rowsCount = getRowsCount();
		for (int i = 0; i < rowsCount; i++)
		{
			AbstractPWDataGridRow row = getRow(i);
			if (row is PWDetailRow && row.isBackwardForward())
			{
				num++;
			}
		}
		if (num >= 2)
		{
            return num / 2;
		}
		return num;
	}

	public bool IsOutputEnd()
	{
		return getGridExecuteContext().isOutputEnd();
	}

	/// <summary>
	/// The copy shares the design row and column tables by reference, so output-once marks set
	/// while executing the copy land on the same rows. It gets fresh copies of the columns as
	/// output columns, the same data source, and a clone of each merge block added to its own list.
	/// </summary>
	public override IPrintWidget Copy()
	{
		PWDataGrid pWDataGrid = (PWDataGrid) base.Copy();
		pWDataGrid._rows = _rows;
		pWDataGrid._columns = _columns;
		pWDataGrid._outputColumns = new ArrayList();
        int j = 0;
		int count = _columns.Count;
		for (; j < count; j++)
		{
			pWDataGrid._outputColumns.Add(((PWDataGridColumn) _columns[j]).Copy());
		}
		pWDataGrid.setDatasource(getDatasource());
		if (getMergeBlocks() != null)
		{
			j = 0;
			count = getMergeBlocks().Count;
			for (; j < count; j++)
			{
				pWDataGrid.getMergeBlocks().Add(getMergeBlocks()[j].clone() as MergeBlock);
			}
		}
		return pWDataGrid;
	}

	public override ExecuteContext GetContext()
	{
		return getGridExecuteContext();
	}

	/// <summary>
	/// Creates the GridExecuteContext lazily on first use and keeps it in the base class field, so
	/// every later call returns the same context.
	/// </summary>
	internal GridExecuteContext getGridExecuteContext()
	{
		if (_executeContext == null)
		{
			_executeContext = new GridExecuteContext(this);
		}
		return (GridExecuteContext) _executeContext;
	}

/// <summary>
/// Level-0 group rows whose design row was already handled are dropped, so such a row is not output
/// twice by the same grid instance.
/// </summary>
private void outputRow(AbstractPWDataGridRow rowToOutput, bool isGrow, TemporaryOutput tempOutput, DataGridRuntimeInfo runtimeInfo, AbstractPWDataGridRow designRow)
{
    if (rowToOutput is PWGroupRow && rowToOutput.getGroupLevel() == 0 && rowToOutput.getFromDesignIdx() != -1 && handledDesignRow.Contains(rowToOutput.getFromDesignIdx())) return;
    // The row goes both to the output collection and to the temporary output, which
    // dealIllogicalEnd later uses to take back tail rows.
    _outputRows.AddRow(rowToOutput, runtimeInfo, designRow);
    tempOutput.addRow(rowToOutput);
    // For a growing detail row, MergeHelper is told a row was inserted at the new last output
    // index, so blocks spanning the detail row stretch.
    if (isGrow)
    {
        MergeHelper.adjustInserRow(getMergeBlocks(), getOutputRows().Count - 1, true);
    }
    if (rowToOutput is PWGroupRow) handledDesignRow.Add(rowToOutput.getFromDesignIdx());
}
    
	/// <summary>
	/// Tells MergeHelper that the design row produces no output at the current end of the output
	/// rows. It applies the same once-only guard as outputRow and records group rows as handled.
	/// </summary>
	private void hideRow(AbstractPWDataGridRow oriRow)
	{
	    if (oriRow is PWGroupRow && oriRow.getGroupLevel() == 0 && oriRow.getFromDesignIdx() != -1 && handledDesignRow.Contains(oriRow.getFromDesignIdx())) return;
		hideRow(getOutputRows().Count, oriRow);
		if (oriRow is PWGroupRow) handledDesignRow.Add(oriRow.getFromDesignIdx());
	}

	/// <summary>
	/// Removal at an explicit output index; dealIllogicalEnd passes a null row when it takes back
	/// an already output row.
	/// </summary>
	private void hideRow(int idx, AbstractPWDataGridRow oriRow)
	{
		MergeHelper.adjustDeleteRow(getMergeBlocks(), idx, this, oriRow);
	}

/// <summary>
/// Brackets the hide with a fresh run id, so the runtime info can tie merge-block bookkeeping to
/// this run of the design row.
/// </summary>
private void HideRowAndRegistMergeBlocks(DataGridRuntimeInfo runtimeInfo, AbstractPWDataGridRow row)
{
string runRowId = Guid.NewGuid().ToString();
runtimeInfo.BeginRunDesignRow(row, runRowId);
hideRow(row);
runtimeInfo.EndRuntDesignRow(row, runRowId);
}

    /// <summary>
    /// get the count of design detail row.
    /// When there is no detail row or the detail row is not fixed, 0 is returned.
    /// </summary>
    /// <returns></returns>
    private int GetdesignDetailRowCount()
    {
        int returnValue = 0;
        var detailRow = this.getRealDataDetailRow();
        if (detailRow != null)
        {
            if (detailRow.IsFixedOutputRow)
            {
                returnValue = detailRow.FixedOutputRowCount;
            }
        }
        return returnValue;
    }

	/// <summary>
	/// Starts measuring at the grid's own Y unless the context gives an already used height. The
	/// limit is the maximum adjust height when the context adjusts height, else the container
	/// height.
	/// </summary>
	private DataGridRuntimeInfo CreateDataGridRuntimeInfo(PWDataGrid outputGrid)
	{
		int startHeight = outputGrid.Rectangle.Y;
		int containerHeight = GetContext().isAdjustHeight() ? GetContext().getMaxHeightToAdjust() : GetContext().getContainerHeight();
		//设置底部区域时,已用高度大小为底部区域的位置y
		if (GetContext().AlreadyUsedHeight != -1)
		{
			startHeight = GetContext().AlreadyUsedHeight;
		}
		return new DataGridRuntimeInfo(startHeight, containerHeight, this, outputGrid);
	}

	protected override void Executing(IWidgetExecuteHelper helper, IPrintWidget outputWidget)
	{
		PWDataGrid outputGrid = (PWDataGrid) outputWidget;
        // With the empty-data-source property on, a grid whose source has no rows, or one row that
        // the data helper reports as empty, prints nothing: its rectangle becomes empty and output
        // ends.
        object key = GetWidgetProperty(helper, outputGrid, IsDataSourceEmptyProperty.Instance());
		if (key != null)
		{
			bool isClearOutput = Kingdee.BOS.Util.ObjectUtils.Object2Bool(key, false);
			if (isClearOutput)
			{
				int rowsCount = helper.DataHelper.GetRowsCount(outputGrid.getDatasource());
				bool handled = false;
                if (rowsCount == 0)
                {
                    handled = true;
				}
                else if (rowsCount == 1)
                {
                    handled = helper.DataHelper.IsDataSourceEmpty(outputGrid.getDatasource());
                }
                if (handled)
                {
                    outputWidget.Rectangle = Rectangle.Empty;
                    getGridExecuteContext().setOutputEnd(true);
                    return;
                }
			}
		}

	    // A dead context keeps the grid's location and width but gives it zero height and ends
	    // output.
	    if (getGridExecuteContext().IsDead)
	    {
	        outputWidget.Rectangle = new Rectangle(outputWidget.Rectangle.Location, new Size(outputWidget.Rectangle.Width, 0));
	        getGridExecuteContext().setOutputEnd(true);
	        return;
	    }

		IsAreaStat = IsDataGridAreaStat(outputGrid, helper);
		// 执行列脚本 - 初始化
		for (var i = 0; i < outputGrid.getOutputColumns().Count; i++)
		{
			helper.RunScript(outputGrid.getOutputColumn(i), IWidgetExecuteHelperConst.ScriptType_Pre);
		}

		//计算output id
		R1PrintEngine.MarkOutputId(helper, outputGrid._outputColumns);

		// Per-page working state follows. runtimeInfo tracks used height, auxParam carries the
		// detail Y, and tempOutput records output rows per level deeper than the detail row.
		DataGridRuntimeInfo runtimeInfo = CreateDataGridRuntimeInfo(outputGrid);
		PWDataGrid.AuxExecuteDetail auxParam = new PWDataGrid.AuxExecuteDetail();
		int level = 0;
		int rowPosition = 0;
		int designRowsCount = outputGrid.getRowsCount();
		bool pagination = false;
		int paginationLevel = -1;
		// A tail group row that did not fit on the previous page is read here and the flag is
		// cleared, so it is retried only once on this page.
		bool clearPagination = getGridExecuteContext().isNotEnoughOutputTailGroupRow();
		getGridExecuteContext().setNotEnoughOutputTailGroupRow(false);
		bool isLast = true;
		int detailRowCursor = getDetailRowIndex();
		int detailLevel = outputGrid.getRow(detailRowCursor).getGroupLevel() + 1;
		TemporaryOutput tempOutput = new TemporaryOutput(detailLevel);
		AbstractPWDataGridRow backwardRow = getBackwardRow();
		AbstractPWDataGridRow forwardRow = getForwardRow();
		// Zero unless the detail row has a fixed output row count; the backward and forward row
		// branches use it to count slots.
		int desginDetailRowCount = GetdesignDetailRowCount();
		int detailRowCountOutput = 0;
		int backwardforwardRowCount = GetBackwardForwardRowCount();
		// If the data ended on the previous page, the data-end totals are marked before any row of
		// this page is evaluated.
		if (getGridExecuteContext().DetailEnd)
		{
			getGridExecuteContext().getStatSet().MarkDataEndTotal();
		}
		// Turns false once a group row fails to fit or leaves content behind; after that every due
		// group row takes the page-break branch.
		bool statCondition = true;
		// rowPosition usually moves forward by one, but at the end of a group it can jump back to
		// that group's first row for the next group value.
		while (rowPosition < designRowsCount)
		{
			var i = 0;
			AbstractPWDataGridRow curRow = outputGrid.getRow(rowPosition);
			level = curRow.getGroupLevel();

			if (curRow is PWGroupRow)
			{
				PWGroupRow groupRow = (PWGroupRow)curRow;
				if (((PWGroupRow)curRow).getGroupDesc().isNewPageNumberWhenDifferent())
				{
					outputGrid.NewPageNumber = true;
				}

				if (((PWGroupRow)curRow).getGroupDesc().isDividePageWhenDifferent())
				{
					outputGrid.NewPage = true;
				}

				// The first row of a level that has not yet run registers the group's start page,
				// which group page numbers are later counted from.
				if (!curRow.isOutputOnce() && rowPosition == getFirstRowOfGroupLevel(level))
				{
					getGridExecuteContext().getGroupPageNumberManager().registGroupStart(level, outputGrid.GetOwnerOutputPage().PageIndex);
				}
				// Rows above the detail row act as headers and are due whenever not yet output;
				// rows below it act as footers.
				bool beforeDetail = rowPosition < detailRowCursor;
				bool isUnprintableGroupRow = false;
				isUnprintableGroupRow = !curRow.IsPrintable;
				bool isGroupEnd = false;
				// A row repeated on every page counts as due while its group has not ended at an
				// outer level.
				if (isGroupRowAppearEveryPage(helper, groupRow))
				{
					isGroupEnd = true;
				}
				else if (curRow == forwardRow)
				{
					curRow.setOutputOnce(true);
					isGroupEnd = !isLevelGroupEnd(level, helper, getGridExecuteContext().getGroupRuntimeValue(), false) && !helper.DataHelper.IsEOF(getDatasource());
					if (!isGroupEnd && backwardRow != null)
					{
						backwardRow.setOutputOnce(false);
					}
				}
				bool groupRowDue = false;
				// The backward row is due only if its mark was already set, which happens when a
				// forward row was output on the previous page; the mark is then set for later
				// passes.
				if (curRow == backwardRow)
				{
					groupRowDue = backwardRow.isOutputOnce();
					backwardRow.setOutputOnce(true);
				}
				else if (!curRow.isOutputOnce())
				{//到了分组行时
					// Header rows are due on first reach; footer rows only when the stored group
					// end is at this level or an outer one.
					if (beforeDetail)
					{
						groupRowDue = true;
					}
					else
					{
						groupRowDue = isLevelGroupEnd(level);
					}
				}
				else if (curRow.isOutputOnce() && curRow.isAdjustHeight())
				{
					groupRowDue = curRow.GetContext().GetRemain();
					// 存在列的高度可能会比行的高度大，但在调整下分组行的高度后，可以正常输出
					if (!groupRowDue)
					{
						for (i = 0; i < curRow.getCellCount(); i++)
						{
							var cell = curRow.getCell(i);
							if (cell.isRemainContent())
							{
								groupRowDue = true;
								break;
							}
						}
					}
				}
				// Once a page break happened at some level, only rows of a lower level number can
				// still be output on this page.
				if ((isGroupEnd || groupRowDue) && (paginationLevel < 0 || paginationLevel > level))
				{
					int heightOfGroupRowAppearEveryPage = 0;
					int heightOfForwardRow = 0;
					if (!isUnprintableGroupRow)
					{
						// Reserves the height of printable rows below this one that repeat on
						// every page, so they still fit after this row.
						for (i = outputGrid.getRowsCount() - 1; i > rowPosition; i--)
						{
							AbstractPWDataGridRow row = outputGrid.getRow(i);
							if (row is PWGroupRow && row.IsPrintable && isGroupRowAppearEveryPage(helper, (PWGroupRow)row))
							{
								heightOfGroupRowAppearEveryPage += row.getHeight();
							}
						}
						// A footer row above a printable forward row also reserves the forward
						// row's height while that group continues.
						if (curRow != forwardRow && forwardRow != null && forwardRow.IsPrintable && rowPosition > detailRowCursor && rowPosition < getIndexOfRow(forwardRow) && !isLevelGroupEnd(forwardRow.getGroupLevel(), helper, getGridExecuteContext().getGroupRuntimeValue(), false))
						{
							heightOfForwardRow = forwardRow.getHeight();
						}
					}

					// Overflow check. With 500 used, a 40-high row, a limit of 560 and a 30-high
					// forward row, 540 exceeds 530, so the page breaks here.
					int newCurUseHeigt = runtimeInfo.CurUseHeight + curRow.getHeight();
					int maxUseHeight = runtimeInfo.MaxUseHeight - heightOfForwardRow - heightOfGroupRowAppearEveryPage;
					if ((!isUnprintableGroupRow && newCurUseHeigt > maxUseHeight) || (!statCondition))
					{
						bool isForce = false;
						// remainHeight drops below zero when even the reserved rows no longer fit.
						// In that case every later row is hidden; otherwise only rows repeated on
						// every page are still output.
						int remainHeight = runtimeInfo.MaxUseHeight - heightOfForwardRow - heightOfGroupRowAppearEveryPage - runtimeInfo.CurUseHeight;
						if (isGroupRowAppearEveryPage(helper, (PWGroupRow)(AbstractPWDataGridRow)curRow))
						{
							remainHeight -= curRow.getHeight();
						}
						if (remainHeight < 0)
						{
							isForce = true;
						}
						for (i = rowPosition; i < designRowsCount; i++)
						{
							AbstractPWDataGridRow laterRow = outputGrid.getRow(i);
							if (isForce)
							{
								outputGrid.hideRow(laterRow);
							}
							else if (laterRow is PWGroupRow && laterRow.IsPrintable && isGroupRowAppearEveryPage(helper, (PWGroupRow)laterRow))
							{
								AbstractPWDataGridRow outputRow = executeRow(helper, this, outputGrid, laterRow, false, isGrow: false, maxHeightToAdjust: laterRow.getHeight(), beforeDetail, runtimeInfo);
								outputGrid.outputRow(outputRow, false, tempOutput, runtimeInfo, laterRow);
							}
							else
							{
								outputGrid.hideRow(laterRow);
							}
						}
						outputGrid.hideRow(curRow);
						// A footer that does not fit and is the first to break marks the grid, so
						// the next page retries this tail group row.
						if (isLast && !beforeDetail)
						{
							getGridExecuteContext().setNotEnoughOutputTailGroupRow(true);
						}
						isLast = false;
						paginationLevel = level;
						statCondition = false;
					}
					else
					{
						DataHelperExchanger dataHelperExchanger = new DataHelperExchanger();
						// Footer rows, a retried tail and the backward row run through a
						// DataHelperWrapper over the grid's data source; the exchanger is undone
						// right after executeRow.
						if ((!beforeDetail || clearPagination || curRow == backwardRow) && !auxParam.isRemainContent())
						{
							DataHelperWrapper dataHelperWrapper = new DataHelperWrapper(helper, getDatasource());
							dataHelperExchanger.Exchange(helper, dataHelperWrapper);
						}
						int maxHeightToAdjust = curRow.getHeight();
						// An adjust-height row may use all height up to the limit less reserved
						// rows, not just its design height.
						if (curRow.isAdjustHeight())
						{
							maxHeightToAdjust = maxUseHeight - runtimeInfo.CurUseHeight;
						}
						AbstractPWDataGridRow rowOutput = executeRow(helper, this, outputGrid, curRow, false, isGrow: false, maxHeightToAdjust, beforeDetail, runtimeInfo);
						dataHelperExchanger.UnExchange();
						var rowIsBlank = false;
						var rowCountTotal = 0;
						// Counts cells with a non-null field value and notes whether any cell
						// value is of type 3.
						foreach (int colIdx in rowOutput.RowCells.Keys)
						{
							var cell = rowOutput.getCell(colIdx);
							if (cell == null) continue;
							rowCountTotal += cell.GetFieldValueNotNull() ? 1 : 0;
							var cellValue = cell.getCellValue();
							if (cellValue == null)
							{
								continue;
							}
							rowIsBlank |= cellValue.getCellType() == 3;
						}
						var print = true;
						// With IsHideBlankRow, a row holding a type-3 cell prints only if some
						// cell has a field value; otherwise it prints unless it came out as a
						// blank row.
						if (((PWGroupRow) curRow).IsHideBlankRow)
						{
							print = rowIsBlank ? rowCountTotal > 0 : !rowOutput.IsBlankRow;
						}
						if (!print || isUnprintableGroupRow)
						{
							// A hidden due row still gets its output-once mark below, so it is not
							// retried for the same group value.
							runtimeInfo.HideDesignRow(curRow);
							outputGrid.hideRow(curRow);
						}
						else
						{
							runtimeInfo.CurUseHeight += rowOutput.getHeight();
							outputGrid.outputRow(rowOutput, false, tempOutput, runtimeInfo, curRow);
							if (!beforeDetail)
							{
								// Footer output is recorded per level, so dealIllogicalEnd can
								// take back tail rows that end up alone on a page.
								tempOutput.markContainsTailGroup(level);
							}
						}
						if (groupRowDue)
						{
							curRow.setOutputOnce(true);
						}

						// 判断下是否换行导致分页
						if (rowOutput.isRemainContent())
						{
							statCondition = false;
						}
					}
				}
				else
				{
					// A row that is not due produces no output, but its merge blocks are still
					// adjusted under a run id.
					outputGrid.HideRowAndRegistMergeBlocks(runtimeInfo, curRow);
				}
				try
				{
					// Group statistics are filled after each group row; a failure is rethrown with
					// a localized message and the original exception inside.
					fillStat(rowPosition, designRowsCount, outputGrid, level, pagination, helper);
				}
				catch (Exception ex)
				{
					throw new Exception(ResManager.LoadKDString("请检查您的统计字段格式,字段格式不正确,错误信息:", "002024030027965", SubSystemType.WEBAPI) + "\r\n" + ex.Message, ex);
				}
			}
			if (curRow is PWDetailRow) //明细行
			{
				if (curRow == backwardRow)
				{//前页汇总行
					// With a fixed detail row count, the backward row takes the first detail slot
					// and is printed only after a forward row was output.
					if (desginDetailRowCount > 0)
					{
						if (curRow.IsPrintable && IsOutputForwardRow && detailRowCountOutput == 0)
						{
							ExcuteBackwardRow(helper, outputGrid, curRow, tempOutput, runtimeInfo);
							detailRowCountOutput++;
						}
						else
						{
							outputGrid.hideRow(curRow);
						}
					}
					else if (curRow.IsPrintable && curRow.isOutputOnce())
					{
						ExcuteBackwardRow(helper, outputGrid, curRow, tempOutput, runtimeInfo);
					}
					else
					{
						outputGrid.hideRow(curRow);
					}
					curRow.setOutputOnce(true);
				}
				else if (curRow == forwardRow)
				{
					if (desginDetailRowCount > 0)
					{
						// With a fixed count, the forward row fills the last slot. For example,
						// with 10 design slots and 1 backward/forward pair, it prints once 9 slots
						// are used and data remains.
						if (curRow.IsPrintable && !helper.DataHelper.IsEOF(getDatasource()) && detailRowCountOutput + backwardforwardRowCount == desginDetailRowCount)
						{
							ExcuteForwardRow(helper, outputGrid, curRow, tempOutput, runtimeInfo);
							detailRowCountOutput++;
							IsOutputForwardRow = true;
						}
						else
						{
							outputGrid.hideRow(curRow);
							if (backwardRow != null)
							{
								backwardRow.setOutputOnce(false);
							}
						}
					}
					else if (curRow.IsPrintable && !isLevelGroupEnd(level, helper, getGridExecuteContext().getGroupRuntimeValue(), false) && !helper.DataHelper.IsEOF(getDatasource()))
					{
						ExcuteForwardRow(helper, outputGrid, curRow, tempOutput, runtimeInfo);
					}
					else
					{
						outputGrid.hideRow(curRow);
						if (backwardRow != null)
						{
							backwardRow.setOutputOnce(false);
						}
					}
				}
				else
				{
					// The detail row produces no output while this page is clearing a break or
					// already broke at some level (unless a nested simple grid is paging), or
					// after the data has ended.
					if (((clearPagination || paginationLevel >= 0) && !getGridExecuteContext().isSimleDataGridPaginating() || getGridExecuteContext().DetailEnd))
					{
						outputGrid.HideRowAndRegistMergeBlocks(runtimeInfo, curRow);
						tempOutput.markContainsDetail();
						auxParam.setDetailOutputed(true);
					}
					else
					{
						//声明一个临时变量detailRow(PWDetailRow类型),将当前行curRow强制类型转换为PWDetailRow类型
						PWDetailRow detailRow = (PWDetailRow)curRow;
						// The detail loop starts at the height used so far and returns the new
						// height through auxParam.
						auxParam.setAddedY(runtimeInfo.CurUseHeight);
						pagination = executeDetailRows(helper, this, outputGrid, detailRow, auxParam, tempOutput, runtimeInfo.BackwardOcupyDetail, forwardRow, backwardforwardRowCount, desginDetailRowCount, ref detailRowCountOutput, runtimeInfo);
						runtimeInfo.CurUseHeight = auxParam.getAddedY();
						if (getGridExecuteContext().DetailEnd)
						{
							getGridExecuteContext().getStatSet().MarkDataEndTotal();
						}
					}
				}
				// After the last design row, area statistics are filled while data remains;
				// otherwise the level-0 group statistics are filled.
				if (rowPosition == designRowsCount - 1)
				{
					if (!helper.DataHelper.IsEOF(getDatasource()))
					{
						fillAreaStat();
					}
					else
					{
						fillGroupStat(outputGrid, 0);
					}
				}
			}
			int levelOfGroupEnd = getGridExecuteContext().getLevelOfGroupEnd();
			// A pending tail group row only moves the cursor forward, so later rows still get a
			// chance to be hidden.
			if (getGridExecuteContext().isNotEnoughOutputTailGroupRow())
			{
				rowPosition++;
				continue;
			}
			// After a page break, reaching the last row of the ending level resets that group's
			// marks and accepts its temporary output, but the walk does not loop back.
			if (paginationLevel >= 0)
			{
				if (level == levelOfGroupEnd && rowPosition == outputGrid.getLastRowOfGroupLevel(level))
				{
					backToGroupStart(level);
					tempOutput.accept(level);
					clearPagination = false;
					runtimeInfo.BackwardOcupyDetail = false;
				}
				rowPosition++;
				continue;
			}
			// A stored group end of 0 means the data has ended, so the walk simply runs to the
			// last design row.
			if (levelOfGroupEnd == 0)
			{
				rowPosition++;
			}
			else if (level >= levelOfGroupEnd)
			{
				if (level == levelOfGroupEnd && rowPosition == outputGrid.getLastRowOfGroupLevel(level))
				{
					// At the last row of the ended level, a divide-page group breaks the page
					// here. Otherwise the walk either continues the tail on the next page or jumps
					// back to the group's first row for the next value.
					paginationLevel = (((PWGroupRow)curRow).getGroupDesc().isDividePageWhenDifferent() ? level : (-1));
					clearPagination = false;
					if (paginationLevel >= 0 || pagination)
					{
						backToGroupStart(level);
						tempOutput.accept(level);
						runtimeInfo.BackwardOcupyDetail = false;
						rowPosition++;
					}
					else if (curRow.GetContext().GetRemain())
					{
						rowPosition++;
						getGridExecuteContext().setNotEnoughOutputTailGroupRow(true);
					}
					else
					{
						// Looping back resets the group's rows and copies their merge blocks to
						// the current output position, so the next group's merged cells have
						// blocks too.
						rowPosition = backToGroupStart(level);
						tempOutput.accept(level);
						runtimeInfo.BackwardOcupyDetail = false;
						copyGroupMergeBlocks(outputGrid, level);
					}
				}
				else
				{
					rowPosition++;
				}
			}
			else
			{
				rowPosition++;
			}
		}

		// Order matters here. Orphan tail rows are removed first, then merge cells are sized from
		// the final output rows, then the rectangle and sink gap are computed from final heights.
		outputGrid.dealIllogicalEnd(tempOutput);
		outputGrid.calculateMerge();
		outputGrid.syncOutputRectangle();
		outputGrid.clearReferCell(0, outputGrid.getRowsCount() - 1);
		outputGrid.checkSinkToBottom();
		// Output is not finished while a nested child still paginates. Otherwise it ends when the
		// data has ended and no tail group row is pending.
		if (getGridExecuteContext().isChildrenPaginating())
		{
			getGridExecuteContext().setOutputEnd(false);
		}
		else
		{
			getGridExecuteContext().setOutputEnd(getGridExecuteContext().getLevelOfGroupEnd() == 0 && !getGridExecuteContext().isNotEnoughOutputTailGroupRow());
		}
		// 执行列脚本 - 是否输出
		for (var i = 0; i < outputGrid.getOutputColumns().Count; i++)
		{
			helper.RunScript(outputGrid.getOutputColumn(i), IWidgetExecuteHelperConst.ScriptType_Post);
		}
		// Grids that output rows register with the data context under their source; the entry is
		// removed again once output has ended.
		if (outputGrid.getOutputRows().Count > 0)
		{
			var outputedParent = R1PrintEngine.CreateOutputedParent(outputGrid.GetOutputedParent(), outputGrid);
			helper.GetDataContext().AddOverdoData(outputGrid.getDatasource(), outputedParent, getGridExecuteContext().isNotEnoughOutputTailGroupRow());
			if (getGridExecuteContext().isOutputEnd())
			{
				helper.GetDataContext().RemoveOverdoData(outputGrid);
			}
		}
	}

	/// <summary>
	/// Sets the grid's height to the sum of its output row heights, keeping location and width.
	/// </summary>
	private void syncOutputRectangle()
	{
		int num = 0;
		foreach (AbstractPWDataGridRow outputRow in getOutputRows())
		{
			num += outputRow.getHeight();
		}
		Rectangle = new Rectangle(Rectangle.Location, new Size(Rectangle.Width, num));
	}

	/// <summary>
	/// Uses the stored group end level. A negative value, such as int.MinValue after
	/// backToGroupStart or -1 after a remaining row, counts as no end. With a stored 1, level 2
	/// returns true and level 0 returns false.
	/// </summary>
	private bool isLevelGroupEnd(int level)
	{
		if (level >= getGridExecuteContext().getLevelOfGroupEnd())
		{
			return getGridExecuteContext().getLevelOfGroupEnd() >= 0;
		}
		return false;
	}

	/// <summary>
	/// Computes the group end now instead of reading it. Only a value above 0 counts, so the data
	/// end (0) is not seen as a group end here.
	/// </summary>
	private bool isLevelGroupEnd(int level, IWidgetExecuteHelper helper, GroupRuntimeValue grv, bool prophetic)
	{
		int num;
		if (prophetic)
		{
			num = getPropheticGroupEnd(helper, grv, getDatasource());
		}
		else
		{
			num = grv.getLevelOfGroupEnd(helper, getDatasource());
		}
		if (level >= num)
		{
			return 0 < num;
		}
		return false;
	}

	/// <summary>
	/// Fills statistics at a group's last design row, or at the grid's last row, and handles
	/// page-number keys for groups that start a new page number.
	/// </summary>
	private void fillStat(int rowCursor, int rowsCount, PWDataGrid outputGrid, int currentLevel, bool paginationByDetail, IWidgetExecuteHelper helper)
	{
		R1PrintEngine r1PrintEngine = ((R1PrintEngine.ExecuteHelper)outputGrid._executeHelper).r1PrintEngine;
		// At the last row of an ended group, group stats and the page number are filled. A pending
		// TemporaryPage is moved into waitingKey, and the page index is reset when the first
		// grouping field ends.
		if (isLevelGroupEnd(currentLevel) && rowCursor == outputGrid.getLastRowOfGroupLevel(currentLevel) && !getGridExecuteContext().isNotEnoughOutputTailGroupRow())
		{
			fillGroupStat(outputGrid, currentLevel);
			if (!string.IsNullOrWhiteSpace(r1PrintEngine.PaginationObject.TemporaryPage))
			{
				waitingKey = r1PrintEngine.PaginationObject.TemporaryPage;
				r1PrintEngine.PaginationObject.TemporaryPage = string.Empty;
			}
			ReplacePageTotalNumber(outputGrid);
			if (outputGrid.NewPage && outputGrid.NewPageNumber)
			{
				GroupRuntimeValue groupRuntimeValue = getGridExecuteContext().getGroupRuntimeValue();
				
				if(groupRuntimeValue.IsFirstFieldGroupEnd(helper, outputGrid.getDatasource()))
					r1PrintEngine.PageIdx = 0;
			}
		}
		else if (rowCursor == rowsCount - 1)
		{
			fillAreaStat();
			if (outputGrid.NewPage && outputGrid.NewPageNumber && paginationByDetail)
			{
				FillGroupPageNumber(outputGrid, currentLevel);
				ReplacePageTotalNumber(outputGrid);
				
				r1PrintEngine.PaginationObject.TemporaryPage = waitingKey;
			}
		}
		// At the end of the data, an outer level-0 statistic is filled after an inner group row.
		if (rowCursor == rowsCount - 1 && 0 < currentLevel && isLevelGroupEnd(0) && !getGridExecuteContext().isNotEnoughOutputTailGroupRow())
		{
			fillGroupStat(outputGrid, 0);
		}
	}

	/// <summary>
	/// With new page numbering, walks every output cell and rewrites pageTotal tokens to use the
	/// current group's waiting key.
	/// </summary>
	private void ReplacePageTotalNumber(PWDataGrid outputGrid)
	{
		if (outputGrid.NewPageNumber)
		{
			IList outputRows = outputGrid.getOutputRows();
			for (int i = 0; i < outputRows.Count; i++)
			{
				AbstractPWDataGridRow abstractPWDataGridRow = outputRows[i] as AbstractPWDataGridRow;
				int j = 0;
				int cellCount = abstractPWDataGridRow.getCellCount();
				
				for (; j < cellCount; j++)
				{
					if (abstractPWDataGridRow.getCell(j) == null)
					{
						continue;
					}
					string outputText = abstractPWDataGridRow.getCell(j).getOutputText();
					
					if (null == outputText)
					{
						continue;
					}
					
					// Only a whole token of the form &[...pageTotal...] is changed, replaced by
					// the waiting key of the group page-number variable. The IndexOf >= 0 check
					// lets the token start at position 0.
					if (outputText.IndexOf("&[pageTotal]",StringComparison.InvariantCultureIgnoreCase) >= 0 && outputText.EndsWith("]") && outputText.Substring(0, 2) == "&[")
					{
						string pageTotalText = outputText.Replace("pageTotal", waitingKey);
						abstractPWDataGridRow.getCell(j).setOutputText(pageTotalText);
					}
				}
			}
		}
	}


	/// <summary>
	/// Level -1 addresses area statistics; they are filled and cleared, so each page starts a fresh
	/// area total.
	/// </summary>
	private void fillAreaStat()
	{
		getGridExecuteContext().getStatSet().fillStatCell(-1);
		getGridExecuteContext().getStatSet().clearAreaStats();
		getGridExecuteContext().getComputedSet().fill(-1);
	}

	/// <summary>
	/// Fills and clears the statistics of this level, fills computed cells, then sets the group
	/// page number.
	/// </summary>
	private void fillGroupStat(PWDataGrid outputGrid, int currentLevel)
	{
		getGridExecuteContext().getStatSet().fillStatCell(currentLevel);
		getGridExecuteContext().getStatSet().clearGroupStats(currentLevel);
		getGridExecuteContext().getComputedSet().fill(currentLevel);
		FillGroupPageNumber(outputGrid, currentLevel);
	}

	/// <summary>
	/// Creates a waiting key for the level and fills the delayed variable with the group's page
	/// number at the owner page, so text already carrying the key resolves later.
	/// </summary>
	private void FillGroupPageNumber(PWDataGrid outputGrid, int currentLevel)
	{
		GroupPageNumberManager groupPageNumberManager = getGridExecuteContext().getGroupPageNumberManager();
		waitingKey = groupPageNumberManager.createWaitingKey(this, currentLevel);
		groupPageNumber = groupPageNumberManager.getGroupPageNumber(currentLevel, outputGrid.GetOwnerOutputPage().PageIndex);
		object varValue = groupPageNumber;
		_executeHelper.GetDelayVarProvider().fillValue(waitingKey, varValue);
	}

	/// <summary>
	/// When any level of the temporary output is marked by isIllogical, the last getOutputsSize
	/// output rows are walked back from the end. Rows at a marked level that are not
	/// backward/forward rows are removed and their design rows made due again, and unprintable
	/// design rows at that level are reset too.
	/// </summary>
	private void dealIllogicalEnd(TemporaryOutput tempOutput)
	{
		bool flag = false;
        bool[] isLogical = tempOutput.isIllogical();
		int i = 0;
        
		for (; i < isLogical.Length; i++)
        {
			flag = flag || isLogical[i];
		}
        
		if (flag)
		{
			int index = getOutputRows().Count - 1;
			for (int j = tempOutput.getOutputsSize() - 1; 0 <= j; j--)
			{
				AbstractPWDataGridRow outputRow = getOutputRow(index);
				if (isLogical[outputRow.getGroupLevel()])
				{
					if (!outputRow.isBackwardForward())
					{
						getOutputRows().Remove(outputRow);
						hideRow(index, null);
						((PWGroupRow)getRow(outputRow.getFromDesignIdx())).setOutputOnce(false);
					}
					i = 0;
					for (; i < getRowsCount(); i++)
					{
						AbstractPWDataGridRow row = getRow(i);
						if (row.getGroupLevel() == outputRow.getGroupLevel() && !row.IsPrintable)
						{
							row.setOutputOnce(false);
						}
					}
				}
				index--;
			}
			// The removed rows will be output on the next page, so the tail flag is cleared.
			getGridExecuteContext().setNotEnoughOutputTailGroupRow(false);
		}
	}

	/// <summary>
	/// Returns the level's first design row, clears the marks for it and deeper levels, and sets
	/// the group end to int.MinValue so no level reads as ended until the next record updates it.
	/// </summary>
	private int backToGroupStart(int level)
	{
		int firstRowOfGroupLevel = getFirstRowOfGroupLevel(level);
		getGridExecuteContext().setLevelOfGroupEnd(int.MinValue);
		clearOutputOnceMark(level);
		return firstRowOfGroupLevel;
	}

	/// <summary>
	/// For each design row of the group, a row is reserved at the current output count. Each block
	/// lying fully inside the group is then copied to that position. For example, group rows 2..4,
	/// a block over rows 3..4 and 10 output rows give a copy over rows 11..12.
	/// </summary>
	private void copyGroupMergeBlocks(PWDataGrid outputGrid, int level)
	{
		if (getMergeBlocks().Count != 0)
		{
			int firstRowOfGroupLevel = getFirstRowOfGroupLevel(level);
			int lastRowOfGroupLevel = getLastRowOfGroupLevel(level);
			int count = outputGrid.getOutputRows().Count;
			int i = firstRowOfGroupLevel;
			for (; i <= lastRowOfGroupLevel; i++)
			{
				MergeHelper.adjustInserRow(outputGrid.getMergeBlocks(), count, false);
			}
			outputGrid.clearReferCell(firstRowOfGroupLevel, lastRowOfGroupLevel);
			i = getMergeBlocks().Count - 1;
			for (; 0 <= i; i--)
			{
				MergeBlock mergeBlock = getMergeBlocks()[i];
				if (mergeBlock.getTop() >= firstRowOfGroupLevel && mergeBlock.getBottom() <= lastRowOfGroupLevel)
				{
					int topOffset = mergeBlock.getTop() - firstRowOfGroupLevel;
					int copiedTop = count + topOffset;
					int copiedBottom = copiedTop + (mergeBlock.getBottom() - mergeBlock.getTop());
					MergeBlock copiedBlock = MergeBlock.create(mergeBlock.getLeft(), mergeBlock.getRight(), copiedTop, copiedBottom);
					outputGrid.getMergeBlocks().Add(copiedBlock);
				}
			}
		}
	}

	/// <summary>
	/// Clears the refer-cell link of every cell in the given design rows, both bounds included.
	/// </summary>
	private void clearReferCell(int fromRow, int toRow)
	{
		for (int i = fromRow; i <= toRow; i++)
		{
			AbstractPWDataGridRow row = getRow(i);
			int j = 0;
			int cellCount = row.getCellCount();
			for (; j < cellCount; j++)
			{
				row.getCell(j).setReferCell(null);
			}
		}
	}

	/// <summary>
	/// Returns the block anchored at this row and column, with its summed design width and height
	/// and whether any spanned row adjusts height. A growing row inside a multi-row block gets a
	/// null size, and null is returned when no block is anchored here.
	/// </summary>
	private Tuple<MergeBlock, Tuple<bool, Size>> getMergeInfos(int rowIdx, int colIdx, bool isGrow)
	{
		bool anyRowGrows = false;
		foreach (MergeBlock candidateBlock in getMergeBlocks())
		{
			MergeBlock mergeBlock = candidateBlock;
			if (mergeBlock.getLeft() == colIdx && mergeBlock.getTop() == rowIdx)
			{
				if (isGrow && mergeBlock.getBottom() > rowIdx)
				{
					return new Tuple<MergeBlock, Tuple<bool, Size>>(mergeBlock, null);
				}
				int blockTotalHeight = 0;
				for (int i = mergeBlock.getTop(); i <= mergeBlock.getBottom(); i++)
				{
					if (getRow(i).isAdjustHeight())
					{
						anyRowGrows = true;
					}
					blockTotalHeight += getRow(i).getHeight();
				}
				int blockTotalWidth = 0;
				for (int i = mergeBlock.getLeft(); i <= mergeBlock.getRight(); i++)
				{
					blockTotalWidth += getColumn(i).getWidth();
				}
				return new Tuple<MergeBlock, Tuple<bool, Size>>(mergeBlock, new Tuple<bool, Size>(anyRowGrows, new Size(blockTotalWidth, blockTotalHeight)));
			}
		}
		return null;
	}

/// <summary>
/// Brackets the whole detail loop with a run id; executeRow skips this bracketing for detail rows.
/// </summary>
private static bool executeDetailRows(IWidgetExecuteHelper helper, PWDataGrid grid, PWDataGrid outputGrid, PWDetailRow detailRow, AuxExecuteDetail auxParam, TemporaryOutput tempOutput, bool isBackwardOccupyDetail, AbstractPWDataGridRow forwardRow, int forwardRowCount, int designDetailRowCount, ref int detailRowCountOutput, DataGridRuntimeInfo runtimeInfo)
{
string runRowId = Guid.NewGuid().ToString();
runtimeInfo.BeginRunDesignRow(detailRow, runRowId);
var result = executeDetailRowsInner(helper, grid, outputGrid, detailRow, auxParam, tempOutput, isBackwardOccupyDetail, forwardRow, forwardRowCount, designDetailRowCount, ref detailRowCountOutput, runtimeInfo);
runtimeInfo.EndRuntDesignRow(detailRow, runRowId);
return result;
}

	/// <summary>
	/// Outputs detail records until the space, the group or the data ends. It returns true when it
	/// stopped for a page break or hid the row, and false when the loop ended normally.
	/// </summary>
	private static bool executeDetailRowsInner(IWidgetExecuteHelper helper, PWDataGrid grid, PWDataGrid outputGrid, PWDetailRow detailRow, AuxExecuteDetail auxParam, TemporaryOutput tempOutput, bool isBackwardOccupyDetail, AbstractPWDataGridRow forwardRow, int forwardRowCount, int designDetailRowCount, ref int detailRowCountOutput, DataGridRuntimeInfo runtimeInfo)
	{
		int repeatAtPage = detailRow.getRepeatAtPage();
		// A positive repeat-at-page count switches to a fixed number of records per page with no
		// height checks.
		if (repeatAtPage > 0)
		{
			return ExecuteNoteDetailRows(helper, detailRow, auxParam, tempOutput, isBackwardOccupyDetail, forwardRow, ref detailRowCountOutput, runtimeInfo);
		}
		GridExecuteContext gridExecuteContext = outputGrid.getGridExecuteContext();
		string ds = outputGrid.getDatasource();
		bool isAutoAdjustRows = detailRow.IsAutoAdjustRows;
		int minLoops = detailRow.GetContext().getExtProps().getInt(ExtProp_DetailRowMinLoopTimes, 0);
		if (minLoops == 0)
		{
			minLoops = outputGrid.getExtProps().getInt(ExtProp_DetailRowMinLoopTimes, 0);
		}
		bool flag = false;
		bool stopByMergeBlock = false;
		// The source is at its start with no next record, so there is no data. Blank rows are
		// output only when a minimum loop count asks for padding; otherwise the detail row is
		// hidden and the data end is set.
		if (!gridExecuteContext.isChristmas() && helper.DataHelper.IsBOF(ds) && !helper.DataHelper.HasNext(ds) && repeatAtPage == 0)
		{
			if (minLoops > 0)
			{
				flag = true;
			}
			else
			{
				tempOutput.markContainsDetail();
				outputGrid.hideRow(detailRow);
				gridExecuteContext.setLevelOfGroupEnd(0);
				return true;
			}
		}

		int forwardRowHeight = 0;
		if (forwardRow != null && forwardRow.IsPrintable)
		{
			forwardRowHeight = forwardRow.getHeight();
		}
		// Space for details is the limit less the height used so far and less printable repeated
		// group rows below the detail row. With 1000, 600 used and 50 repeated, 350 is left.
		int detailSpace = 0;
		if (repeatAtPage == 0)
		{
			int repeatedRowsHeight = 0;
			for (int designRowIndex = outputGrid.getRowsCount() - 1; 0 <= designRowIndex; designRowIndex--)
			{
				AbstractPWDataGridRow row = outputGrid.getRow(designRowIndex);
				if (row is PWDetailRow)
				{
					break;
				}
				if (row.IsPrintable && ((PWGroupRow)row).isAppearEveryPage())
				{
					repeatedRowsHeight += row.getHeight();
				}
			}
			ExecuteContext designGridContext = grid.GetContext();
			int b = designGridContext.isAdjustHeight() ? designGridContext.getMaxHeightToAdjust() : designGridContext.getContainerHeight();
			detailSpace = b - auxParam.getAddedY() - repeatedRowsHeight;
			// If that space cannot hold the forward row and details were already output, the row
			// is hidden and the page breaks.
			if (detailSpace - forwardRowHeight <= 0 && auxParam.isDetailOutputed())
			{
				outputGrid.hideRow(detailRow);
				return true;
			}
		}
		int usedHeight = 0;
		bool continueLoop = false;
		bool hasMoreData = false;
		int rowsRun = 0;
		GroupRuntimeValue groupRuntimeValue = gridExecuteContext.getGroupRuntimeValue();
		try
		{
		// Merge cells may leave content for the next page only when no rows remain in the current
		// group; the check is cleared in finally.
		runtimeInfo.CheckMereBlock = () => { return groupRuntimeValue.GetCurGroundRemainRowNumber(helper, ds) == 0;};
		do
		{
			AbstractPWDataGridRow abstractPWDataGridRow = null;
			bool isAdjustHeight = detailRow.isAdjustHeight();
			int rowHeight = -1;
			if (isAdjustHeight)
			{
				// The height still free for this row is the available space minus what has been
				// used so far minus the forward row. If it is smaller than the design height, no
				// row is produced, so rowHeight stays -1 and the page break below hides the row.
				int heightLeft = detailSpace - usedHeight - forwardRowHeight;
				if (heightLeft < detailRow.getHeight())
				{
					abstractPWDataGridRow = null;
					if (detailRow.WholeRowFormFeedWhilePagination)
					{
						// The record at the break is saved with the break flag, so the next page
						// knows where the whole-row page break happened.
						var curPaginationPos = helper.DataHelper.GetCurrentPositon(outputGrid.getDatasource());
						SetOutputGridPaginationPos(outputGrid, curPaginationPos);
						SetOutputGridPaginationFlag(outputGrid, true);
					}
				}
				else
				{
					int lastPaginationPos = GetOutputGridPaginationPos(outputGrid);
					int cursorPosition = helper.DataHelper.GetCurrentPositon(outputGrid.getDatasource());
					// Moving to a different record than the last break clears the force flag.
					if (lastPaginationPos != cursorPosition)
					{
						SetOutputGridPaginationFlag(outputGrid, false);
					}
					int showDetailRowType = 0;
					var printEngine = helper.GetCurPrintEngine() as R1PrintEngine;
					if (printEngine != null && printEngine.CurrentRuntimeModel != null && printEngine.CurrentRuntimeModel.ConfigInstance != null)
					{
						showDetailRowType = RuntimeConfigArgUtil.GetShowDetailRowType(printEngine.CurrentRuntimeModel.ConfigInstance);
					}
                    //分录没输出过行，必须要保证输出一行
                    if (outputGrid._outputRows.DetailRowCount == 0 && showDetailRowType == 1)
					{
						// Saves the cursor as the break position (0 when the cursor reads -1), so
						// the next check treats this record as the break record.
						cursorPosition = cursorPosition == -1 ? 0 : cursorPosition;
						SetOutputGridPaginationPos(outputGrid, cursorPosition);
					}
                    // A set flag means the group or the data has ended, so rows from here on are
                    // blank padding. Rows after the first grow merge blocks.
                    abstractPWDataGridRow = executeRow(helper, grid, outputGrid, detailRow, isBlankRow: flag, isGrow: rowsRun > 0, maxHeightToAdjust: heightLeft, isBeforeDetail: false, runtimeInfo);
					rowHeight = abstractPWDataGridRow.getHeight();

                    if (minLoops == 0)
					{
						minLoops = abstractPWDataGridRow.getExtProps().getInt(ExtProp_DetailRowMinLoopTimes, 0);
					}
				}
			}
			else
			{
				rowHeight = detailRow.getHeight();
			}
			if (repeatAtPage == 0)
			{
				if (0 <= rowHeight)
				{
					usedHeight += rowHeight;
				}
				int spaceForRows = detailSpace;
				GroupRuntimeValue grv = (GroupRuntimeValue)groupRuntimeValue.clone();
				// A cloned group value is moved to the current record, so the forward row's height
				// is reserved only if its group goes on after this record.
				grv.updateValue(helper, ds);
				if (forwardRow != null && !outputGrid.isLevelGroupEnd(forwardRow.getGroupLevel(), helper, grv, prophetic: true))
				{
					spaceForRows -= forwardRowHeight;
				}
				// A row with no usable height, or a printable row that overflows, ends the page.
				// The row is hidden only if it is the first on this page. The minimum loop count
				// still left is saved, so the next page keeps padding. Example: with minLoops=5 and
				// rowsRun=2 already output, 3 is stored.
				if (rowHeight <= 0 || (detailRow.IsPrintable && usedHeight > spaceForRows))
				{
					if (rowsRun == 0)
					{
						outputGrid.hideRow(detailRow);
					}
					if (0 < minLoops && !flag)
					{
						detailRow.GetContext().putExt(ExtProp_DetailRowMinLoopTimes, minLoops - rowsRun);
					}
					if (abstractPWDataGridRow != null)
					{
						ResetCellProperty(outputGrid, abstractPWDataGridRow, null);
					}
					return true;
				}
			}
			// Rows without height adjustment are executed only after the fit check has passed.
			if (abstractPWDataGridRow == null)
			{
				abstractPWDataGridRow = executeRow(helper, grid, outputGrid, detailRow, isBlankRow: flag, isGrow: rowsRun > 0, detailRow.getHeight(), isBeforeDetail: false, runtimeInfo);
				if (minLoops == 0)
				{
					minLoops = abstractPWDataGridRow.getExtProps().getInt(ExtProp_DetailRowMinLoopTimes, 0);
				}
			}
			// christmas() sets the mark that isChristmas() reads at the top, so the empty-source
			// check applies only before any detail ran.
			gridExecuteContext.christmas();
			auxParam.setDetailOutputed(true);
			bool rowKept = true;
			
			if (detailRow.IsPrintable)
			{
			   bool allCellsEmpty = true;
			   // With automatic row adjustment, a row whose cells all have blank output text is
			   // not output, but its record is still consumed.
			   if(isAutoAdjustRows)
			   {
				   foreach (int idx in abstractPWDataGridRow.RowCells.Keys)
				   {
				        var cell = abstractPWDataGridRow.getCell(idx);

				        if (cell == null) continue;
				        string text = cell.getOutputText();
				        if (!string.IsNullOrWhiteSpace(text))
				        {	
							allCellsEmpty = false;
				            break;
				        }
				   }
			   }
				if (!isAutoAdjustRows || !allCellsEmpty)
				{
					PWDetailRow outputDetailRow = (PWDetailRow)abstractPWDataGridRow;
					var lastBreakPos = GetOutputGridPaginationPos(outputGrid);
					var currentRecordPos = helper.DataHelper.GetCurrentPositon(outputGrid.getDatasource());
					var paginationFlag = GetOutputGridPaginationFlag(outputGrid);
					// A whole-row break on the record where the last break happened, without the
					// force flag, is not output when the row overflows or a nested simple grid is
					// paging. It is hidden if it is the first row, and its group row number is
					// taken back.
					if (outputDetailRow.WholeRowFormFeedWhilePagination && lastBreakPos == currentRecordPos && !paginationFlag && (abstractPWDataGridRow.isRemainContent() || outputGrid.GetContext().isSimleDataGridPaginating()))
					{
						rowKept = false;
                        bool hideCurrRow = false;
                        if (rowsRun == 0)
                        {
                            outputGrid.hideRow(detailRow);
							hideCurrRow = true;
                        }
                        if ((hideCurrRow || null != abstractPWDataGridRow && abstractPWDataGridRow.isRemainContent()) && outputDetailRow.WholeRowFormFeedWhilePagination)
					    {
                            RollbackGroupNumberRowNum(abstractPWDataGridRow, detailRow, gridExecuteContext);
					    }
					}
					else
					{
						outputGrid.outputRow(abstractPWDataGridRow, isGrow: rowsRun > 0, tempOutput, runtimeInfo, detailRow);
						auxParam.setAddedY(auxParam.getAddedY() + abstractPWDataGridRow.getHeight());
					}
									
					// A row that leaves content sets the group end to -1, so no level reads as
					// ended, and stops the loop for the page break.
					if (abstractPWDataGridRow.isRemainContent())
					{
						auxParam.setRemainContent(true);
						gridExecuteContext.setLevelOfGroupEnd(-1);
						return true;
					}
					if (abstractPWDataGridRow.IsPaginationByMergeBlock)
					{
						// When the merge cell requests a page break and this is the group's last
						// record, the blocks are finished and the loop stops after this row.
						int remainRowNumber = groupRuntimeValue.GetCurGroundRemainRowNumber(helper, ds);
						if (remainRowNumber == 1)
						{
							stopByMergeBlock = true;
							runtimeInfo.FinishMergeBlocks(null, true);
						}
					}
				}
		    }
			else
			{
				tempOutput.markContainsDetail();
				if (rowsRun == 0)
				{
					outputGrid.hideRow(detailRow);
				}
			}
			// Blank padding rows skip all record handling; only real records update group values,
			// statistics and the cursor.
			if (!flag)
			{
				groupRuntimeValue.updateValue(helper, ds);
				//grid在DetailRow中嵌套一个Grid，都执行一次统计，造成重复统计
				if (grid.LastSimpleDataGridPagin)
				{
					grid.LastSimpleDataGridPagin = false;
				}
				else
				{
					gridExecuteContext.getStatSet().DoStatsWithoutAreas(helper, ds);
				}
				if (grid.IsAreaStat && rowKept)
				{
					if (!OnlyOutputSimpleDataGrid(abstractPWDataGridRow))
						gridExecuteContext.getStatSet().DoAreaStats(helper, ds);
				}
				gridExecuteContext.getComputedSet().computing(helper, ds);
				gridExecuteContext.getComputedSet().fill(detailRow.getGroupLevel());
				bool hasNextRecord;
				if (helper.DataHelper.IsEOF(ds))
				{
					hasNextRecord = false;
				}
				else
				{
					if (helper.DataHelper.HasNext(ds))
					{
						hasNextRecord = true;
					}
					else
					{
						hasNextRecord = false;
					}
					// A row whose children still paginate keeps the cursor on the record so it
					// prints again; while a simple grid pages, the cursor does not advance either
					// and more data is assumed.
					if (abstractPWDataGridRow.GetContext().isChildrenPaginating())
					{
						hasNextRecord = true;
						helper.DataHelper.SetStay(ds, true);
					}
					else if (!outputGrid.GetContext().isSimleDataGridPaginating())
					{
						helper.DataHelper.Next(ds);
					}
					if (outputGrid.GetContext().isSimleDataGridPaginating())
					{
						hasNextRecord = true;
						grid.LastSimpleDataGridPagin = true;
					}
				}
				if (hasNextRecord)
				{
					int levelOfGroupEnd = groupRuntimeValue.getLevelOfGroupEnd(helper, ds);
					gridExecuteContext.setLevelOfGroupEnd(levelOfGroupEnd);
					// A group end above 0 turns the following rows into blank padding until the
					// loop ends.
					flag = levelOfGroupEnd > 0;
					hasMoreData = true;
				}
				else
				{
					flag = true;
					gridExecuteContext.setLevelOfGroupEnd(0);
					hasMoreData = false;
					gridExecuteContext.DetailEnd = true;
				}
			}
			rowsRun++;
			detailRowCountOutput++;
			if (repeatAtPage == 0)
			{
				// The loop runs while no group has ended, or until minLoops rows are done. With
				// minLoops 5 and the data ending after 3 rows, rows 4 and 5 are blank.
				continueLoop = !flag || rowsRun < minLoops;
				// With a fixed count, blank rows are added until the count is reached; while data
				// remains, the loop stops once the count less the forward row count is reached, as
				// at 7 of 8 with one forward row.
				if (0 < designDetailRowCount)
				{
					if (!hasMoreData && !continueLoop)
					{
						int rowsShort = designDetailRowCount - detailRowCountOutput;
						if (rowsShort > 0)
						{
							continueLoop = true;
						}
					}
					else if (detailRowCountOutput >= designDetailRowCount - forwardRowCount)
					{
						return true;
					}
				}
				if (stopByMergeBlock)
				{
					continueLoop = false;
				}
			}
		}
		while (continueLoop);

		// A completed loop clears any stored remaining minimum, so the next group starts fresh.
		if (0 < minLoops)
		{
			detailRow.GetContext().putExt(ExtProp_DetailRowMinLoopTimes, null);
		}
		return repeatAtPage > 0;
		}finally{
		  runtimeInfo.CheckMereBlock = null;
		}
	}

/// <summary>
/// Outputs repeatAtPage records per page with no height checks, padding with blank rows after a
/// group or data end.
/// </summary>
private static bool ExecuteNoteDetailRows(IWidgetExecuteHelper helper, PWDetailRow detailRow, AuxExecuteDetail auxParam, TemporaryOutput tempOutput, bool isBackwardOccupyDetail, AbstractPWDataGridRow forwardRow, ref int detailRowCountOutput, DataGridRuntimeInfo runtimeInfo)
{
PWDataGrid designDataGrid = runtimeInfo.DesignDataGrid;
PWDataGrid outputGrid = runtimeInfo.RuntimeDataGrid;
		GridExecuteContext gridExecuteContext = outputGrid.getGridExecuteContext();
		string ds = outputGrid.getDatasource();
		int repeatAtPage = detailRow.getRepeatAtPage();
		bool isAutoAdjustRows = detailRow.IsAutoAdjustRows;
		int minLoopCount = detailRow.GetContext().getExtProps().getInt(ExtProp_DetailRowMinLoopTimes, 0);
		if (minLoopCount == 0)
		{
			minLoopCount = outputGrid.getExtProps().getInt(ExtProp_DetailRowMinLoopTimes, 0);
		}
		bool flag = false;
		bool moreRows = false;
		int rowsDone = 0;
		GroupRuntimeValue groupRuntimeValue = gridExecuteContext.getGroupRuntimeValue();
		do
		{
			AbstractPWDataGridRow abstractPWDataGridRow = executeRow(helper, designDataGrid, outputGrid, detailRow, flag, (rowsDone > 0), detailRow.getHeight(), isBeforeDetail: false, runtimeInfo);
			if (minLoopCount == 0)
			{
				minLoopCount = abstractPWDataGridRow.getExtProps().getInt(ExtProp_DetailRowMinLoopTimes, 0);
			}
			gridExecuteContext.christmas();
			auxParam.setDetailOutputed(true);
			if (detailRow.IsPrintable)
			{
				// Here an auto-adjusted row is kept only if some cell has a non-null field value.
				bool anyFieldValue = false;
				if (isAutoAdjustRows)
				{
					foreach (int idx in abstractPWDataGridRow.RowCells.Keys)
					{
						var cell = abstractPWDataGridRow.getCell(idx);
						if (cell == null) continue;
						anyFieldValue |= cell.GetFieldValueNotNull();
					}
				}
				bool printRow = true;
				if (isAutoAdjustRows)
				{
					printRow = anyFieldValue;
				}
				if (printRow)
				{
					outputGrid.outputRow(abstractPWDataGridRow, (rowsDone > 0), tempOutput, runtimeInfo, detailRow);
					auxParam.setAddedY(auxParam.getAddedY() + abstractPWDataGridRow.getHeight());
					if (abstractPWDataGridRow.isRemainContent())
					{
						auxParam.setRemainContent(true);
						gridExecuteContext.setLevelOfGroupEnd(-1);
						return true;
					}
				}
			}
			else
			{
				tempOutput.markContainsDetail();
				outputGrid.hideRow(detailRow);
			}
			if (!flag)
			{
				groupRuntimeValue.updateValue(helper, ds);
				
				//grid在DetailRow中嵌套一个Grid，都执行一次统计，造成重复统计
				if (designDataGrid.LastSimpleDataGridPagin)
				{
					designDataGrid.LastSimpleDataGridPagin = false;
				}
				else
				{
					gridExecuteContext.getStatSet().DoStatsWithoutAreas(helper, ds);
				}
				
				if (designDataGrid.IsAreaStat)
				{
					gridExecuteContext.getStatSet().DoAreaStats(helper, ds);
				}
				gridExecuteContext.getComputedSet().computing(helper, ds);
				gridExecuteContext.getComputedSet().fill(detailRow.getGroupLevel());
				bool hasNext;
				if (helper.DataHelper.IsEOF(ds))
				{
					hasNext = false;
				}
				else
				{
					if (helper.DataHelper.HasNext(ds))
					{
						hasNext = true;
					}
					else
					{
						hasNext = false;
					}
					if (abstractPWDataGridRow.GetContext().isChildrenPaginating())
					{
						hasNext = true;
						helper.DataHelper.SetStay(ds, true);
					}
					else if (!outputGrid.GetContext().isSimleDataGridPaginating())
					{
						helper.DataHelper.Next(ds);
					}
					if (outputGrid.GetContext().isSimleDataGridPaginating())
					{
						hasNext = true;
						designDataGrid.LastSimpleDataGridPagin = true;
					}
				}
				if (hasNext)
				{
					int levelOfGroupEnd = groupRuntimeValue.getLevelOfGroupEnd(helper, ds);
					gridExecuteContext.setLevelOfGroupEnd(levelOfGroupEnd);
					flag = levelOfGroupEnd > 0;
				}
				else
				{
					flag = true;
					gridExecuteContext.setLevelOfGroupEnd(0);
					gridExecuteContext.DetailEnd = true;
				}
			}
			rowsDone++;
			detailRowCountOutput++;
			// Slots are reserved for the backward row and, while the group continues, the forward
			// row. With 10 per page and a backward row, the forward slot is added at 8 rows, so
			// the loop stops with 8 detail rows.
			int reservedSlots = isBackwardOccupyDetail ? 1 : 0;
			if (rowsDone + 1 == repeatAtPage - reservedSlots && forwardRow is PWDetailRow && !outputGrid.isLevelGroupEnd(forwardRow.getGroupLevel(), helper, groupRuntimeValue, prophetic: true))
			{
				reservedSlots++;
			}
			moreRows = (rowsDone < repeatAtPage - reservedSlots);
		}
		while (moreRows);
		if (0 < minLoopCount)
		{
			detailRow.GetContext().putExt(ExtProp_DetailRowMinLoopTimes, null);
		}
		return repeatAtPage > 0;
	}

	/// <summary>
	/// Computes the group end through a DataHelperWrapper created with false and swapped in only
	/// for this call.
	/// </summary>
	private static int getPropheticGroupEnd(IWidgetExecuteHelper helper, GroupRuntimeValue groupRuntimeValue, string ds)
	{
		DataHelperExchanger dataHelperExchanger = new DataHelperExchanger();
		DataHelperWrapper dataHelperWrapper = new DataHelperWrapper(helper, false, ds);
		dataHelperExchanger.Exchange(helper, dataHelperWrapper);
		int levelOfGroupEnd = groupRuntimeValue.getLevelOfGroupEnd(helper, ds);
		dataHelperExchanger.UnExchange();
		return levelOfGroupEnd;
	}

	/// <summary>
	/// Returns the blank-row text and column only for the first blank row of the grid context. Both
	/// come from row properties read through the template's own resource when the grid has a
	/// template id; no text gives null.
	/// </summary>
	private static Tuple<string, int> GetBlankRowTuple(bool isBlankRow, IWidgetExecuteHelper helper, AbstractPWDataGridRow gridRow, PWDataGrid grid)
	{
		if (!isBlankRow)
		{
			return null;
		}
		GridExecuteContext gridExecuteContext = grid.getGridExecuteContext();
		if (gridExecuteContext == null)
		{
			return null;
		}
		if (gridExecuteContext.GetFirstBlankRowOutput())
		{
			return null;
		}
		var r1PrintEngine = helper?.GetCurPrintEngine() as R1PrintEngine;
		if (r1PrintEngine == null || r1PrintEngine.CurrentRuntimeModel == null)
		{
			return null;
		}
		Kingdee.BOS.NotePrinting.Resources.StaticResource staticResource = r1PrintEngine.CurrentRuntimeModel.StaticRes;
		if (staticResource == null)
		{
			return null;
		}
		Kingdee.BOS.NotePrinting.Resources.StaticResource resourceByTemplateId = staticResource;
		if (r1PrintEngine.CurrentRuntimeModel.PrintCacheManager != null && !string.IsNullOrEmpty(grid.TemplateId))
		{
			resourceByTemplateId = r1PrintEngine.CurrentRuntimeModel.PrintCacheManager.GetResourceByTemplateId(grid.TemplateId);
		}
		object varValue = null;
		string text = null;
		if (DRowBlankTextProperty.Instance().TryGetProp(gridRow, resourceByTemplateId, out varValue))
		{
			text = varValue.Object2String();
		}
		if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(text))
		{
			return null;
		}
		int num = 0;
		if (DRowBlankIdxProperty.Instance().TryGetProp(gridRow, resourceByTemplateId, out varValue))
		{
			// The property is one-based. A value of 0 gives -1, which matches no column; a missing
			// value leaves 0, the first column, as the default 1 does.
			num = varValue.Object2Int(0) - 1;
		}
		return new Tuple<string, int>(text, num);
	}

/// <summary>
/// Detail rows are bracketed by executeDetailRows, so only other rows get their own run id here;
/// the check uses the exact type.
/// </summary>
private static AbstractPWDataGridRow executeRow(IWidgetExecuteHelper helper, PWDataGrid grid, PWDataGrid outputGrid, AbstractPWDataGridRow row, bool isBlankRow, bool isGrow, int maxHeightToAdjust, bool isBeforeDetail, DataGridRuntimeInfo runtimeInfo)
{
    // 设计行，非明细行
    bool isDetailRow = row.GetType() == typeof(PWDetailRow);
    string runRowId = Guid.NewGuid().ToString();
    if (!isDetailRow)
    {
        runtimeInfo.BeginRunDesignRow(row, runRowId);
    }
    
    var result = executeRowInner(helper, grid, outputGrid, row, isBlankRow, isGrow, maxHeightToAdjust, isBeforeDetail,
        runtimeInfo);

    if (!isDetailRow)
    {
        runtimeInfo.EndRuntDesignRow(row, runRowId);
    }
    return result;
}
/// <summary>
/// Copies the design row, records its design index and executes each cell into the copy. For
/// adjust-height rows it then sets one common row height, or marks leftover content.
/// </summary>
private static AbstractPWDataGridRow executeRowInner(IWidgetExecuteHelper helper, PWDataGrid grid, PWDataGrid outputGrid, AbstractPWDataGridRow row, bool isBlankRow, bool isGrow, int maxHeightToAdjust, bool isBeforeDetail, DataGridRuntimeInfo runtimeInfo)
	{
		row.GetContext();
		GridExecuteContext gridExecuteContext = outputGrid.getGridExecuteContext();
		AbstractPWDataGridRow abstractPWDataGridRow = (AbstractPWDataGridRow)row.Copy();
		abstractPWDataGridRow.setFromDesignIdx(outputGrid.getIndexOfRow(row));
		abstractPWDataGridRow.GetContext().putExt("gridContext", grid.GetContext());
        
        //执行行脚本
        helper.RunScript(abstractPWDataGridRow, IWidgetExecuteHelperConst.ScriptType_Pre);
        
        bool isMergeThrowAway = false;
		bool hasChildrenPaginating = false;
		bool flag = false;
		int colIdxWhenThrowAway = 0;

		int isAdjustHeightWhenOutputted = row.getHeight();
		Tuple<string, int> blankRowTuple = GetBlankRowTuple(isBlankRow, helper, row, grid);
		int l = 0;
		int cellCount = row.getCellCount();
		while (l < cellCount)
		{
			int num = abstractPWDataGridRow.getFromDesignIdx();
			PWDataGridCell pWDataGridCell = row.getCell(l);
			// A cell that refers to another cell is replaced by the referred cell of the shared
			// design rows, and the referred row's index is used to look up merge blocks.
			if (pWDataGridCell.getReferCell() != null)
			{
				int referRow = pWDataGridCell.getReferCell().getRow();
				int col = pWDataGridCell.getReferCell().getCol();
				pWDataGridCell = outputGrid.getRow(referRow).getCell(col);
				num = referRow;
				((CellExecuteContext)pWDataGridCell.GetContext()).setOutputedWhenAdjustHeight(false);
			}
			bool isAdjustHeight = false;
			MergeBlock mergeBlock = null;
			int width;
			int height;
			if (pWDataGridCell.isBeMerged())
			{
				Tuple<MergeBlock, Tuple<bool, Size>> mergeInfos = grid.getMergeInfos(num, l, isGrow);
				
				if(mergeInfos != null)
				{
				mergeBlock = mergeInfos.Item1;
				}
				// A merged cell with no anchored block here, or a growing row inside a multi-row
				// block, gets a null cell slot; it may still flag a page break by merge block.
				if (mergeInfos == null || mergeInfos.Item2 == null)
				{
				    abstractPWDataGridRow.addCell(null);
				    if (runtimeInfo.IsMergeBlockNeedPagination(mergeBlock))
                    {
				        abstractPWDataGridRow.IsPaginationByMergeBlock = true;
				    }
				    l++;
					continue;
				}
				Size item = mergeInfos.Item2.Item2;
				width = item.Width;
				height = row.getHeight();
				isAdjustHeight = row.isAdjustHeight();
			}
			else
			{
				width = outputGrid.getOutputColumn(l).getWidth();
				height = row.getHeight();
				isAdjustHeight = row.isAdjustHeight();
			}
			pWDataGridCell.setDatasource(outputGrid.getDatasource());
			CellExecuteContext cellExecuteContext = (CellExecuteContext)pWDataGridCell.GetContext();
			cellExecuteContext.setAdjustHeight(isAdjustHeight);
			cellExecuteContext.setMaxHeightToAdjust(maxHeightToAdjust);
			cellExecuteContext.setContainerHeight(height);
			cellExecuteContext.setContainerWidth(width);
			cellExecuteContext.setOwner(gridExecuteContext.getOwner());
			cellExecuteContext.setOutputedParent(R1PrintEngine.CreateOutputedParent(outputGrid.GetOutputedParent(), outputGrid));
			int groupLevel = row.getGroupLevel();
			cellExecuteContext.setStatSet(gridExecuteContext.getStatSet());
			cellExecuteContext.setComputedSet(gridExecuteContext.getComputedSet());
			cellExecuteContext.setBackwardForwardCache(gridExecuteContext.getBackwardForwardCache());
			cellExecuteContext.setLevel(groupLevel);
			cellExecuteContext.setBlankRow(isBlankRow);
			string text = null;
			// The blank text goes into the configured column, or into the last column when the
			// index is past the end.
			if (blankRowTuple != null && (blankRowTuple.Item2 == l || (blankRowTuple.Item2 >= cellCount && l == cellCount - 1)))
			{
				text = blankRowTuple.Item1;
			}
			cellExecuteContext.SetBlankDisplayText(text);
			cellExecuteContext.setLevelOfGroupEnd(gridExecuteContext.getLevelOfGroupEnd());
			GroupPageNumberManager groupPageNumberManager = gridExecuteContext.getGroupPageNumberManager();
			groupPageNumberManager.setCurrentLevel(groupLevel);
			groupPageNumberManager.setCurrentWaitingKey(groupPageNumberManager.createWaitingKey(grid, groupLevel));
			cellExecuteContext.setGroupPageNumberManager(groupPageNumberManager);
			if (isAdjustHeight)
			{
				cellExecuteContext.SetPictureNotAdjustHeight(row.GetPicturNotAdjustHeight());
			}
			if (row.isBackwardForward())
			{
				// Backward/forward cells learn their side: -1 above the detail row, 1 below.
				cellExecuteContext.setRowType(isBeforeDetail ? (-1) : 1);
			}
			
			bool paginationFlag = GetOutputGridPaginationFlag(outputGrid);
			// Whole-row form feed reaches the cell only while the force flag is off, so a forced
			// row is laid out fully.
			if (row is PWDetailRow && !paginationFlag)
			cellExecuteContext.SetWholeRowFormFeedWhilePagination(((PWDetailRow)row).WholeRowFormFeedWhilePagination);
			else  cellExecuteContext.SetWholeRowFormFeedWhilePagination(false);
			cellExecuteContext.NeedRollBackWhileOutputtingRowNumber = grid.LastSimpleDataGridPagin;

			PWDataGridCell executedCell = new PWDataGridCell();
			try
			{
				executedCell =(PWDataGridCell)pWDataGridCell.Execute(helper);
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format(ResManager.LoadKDString("当前页第{0}行第{1}列出现异常,错误信息为:", "002024030027966", SubSystemType.WEBAPI), num, l + 1) + "\r\n" + ex.Message, ex);
			}
			
			//两个列存在同一个行标志的情况,同一输出行中的子元素不同输出无法更改其他行的标识
			if (row is PWDetailRow && helper.DataHelper.GetStay(outputGrid.getDatasource()))
			{
				// While the cursor stays on a record, detail cell texts are cleared so the
				// repeated record does not print its values again.
				if ((executedCell.getOutputText() != null) && (!string.IsNullOrEmpty(executedCell.getOutputText())))
				{
					executedCell.setOutputText("");
				}
			}

			if (abstractPWDataGridRow.IsBlankRow)
			{
				if (!executedCell.IsNullOutPut())
				{
					abstractPWDataGridRow.IsBlankRow = false;
				}
			}
			abstractPWDataGridRow.addCell(executedCell);
			if (row.isAdjustHeight())
			{
				// The cell text ThrowAway stops the cell loop; the cells before it keep their text
				// in the design cells, marked as remaining, and the row takes the full available
				// height.
				if (executedCell.getOutputText() == "ThrowAway")
				{
					isMergeThrowAway = true;
					colIdxWhenThrowAway = l;
					break;
				}
				MergeOutputDataGridCell mergeOutputDataGridCell = executedCell as MergeOutputDataGridCell;
				if (mergeOutputDataGridCell != null)
				{
					mergeOutputDataGridCell.LinkDesignMergeBlock = mergeBlock;
					abstractPWDataGridRow.IsPaginationByMergeBlock |= mergeOutputDataGridCell.IsNeedPagination;
				}
				// The row height becomes the tallest non-merge cell.
				if (mergeOutputDataGridCell == null && isAdjustHeightWhenOutputted < executedCell.Rectangle.Height)
				{
					isAdjustHeightWhenOutputted = executedCell.Rectangle.Height;
				}
				// A merge cell leaves content only when the group has no rows left; other cells
				// leave content whenever the design cell or the executed cell still has some.
				if (mergeOutputDataGridCell != null && runtimeInfo.CheckMereBlock != null && (pWDataGridCell.isRemainContent() || executedCell.isRemainContent()) && runtimeInfo.CheckMereBlock())
                {
					abstractPWDataGridRow.setRemainContent(true);
					cellExecuteContext.setChildrenPaginating(true);
					isAdjustHeightWhenOutputted = Math.Max(executedCell.Rectangle.Height, isAdjustHeightWhenOutputted);
				}
				else if (mergeOutputDataGridCell == null && (pWDataGridCell.isRemainContent() || executedCell.isRemainContent()))
                {
					abstractPWDataGridRow.setRemainContent(true);
					cellExecuteContext.setChildrenPaginating(true);
                }
                else
                {
                    var remain = abstractPWDataGridRow.isRemainContent();
					abstractPWDataGridRow.setRemainContent(remain);
					cellExecuteContext.setChildrenPaginating(false);
				}
			}
			// 判断 该单元格中是否含有简单数据表，有简单数据表分页
			if (IsChildenSimpleDataGrid(pWDataGridCell))
			{
				grid.GetContext().setSimleDataGridPaginating(true);
				outputGrid.GetContext().setSimleDataGridPaginating(true);
				flag = true;
			}
			else if (!flag)
			{
				grid.GetContext().setSimleDataGridPaginating(false);
				outputGrid.GetContext().setSimleDataGridPaginating(false);
			}
			hasChildrenPaginating = hasChildrenPaginating || cellExecuteContext.isChildrenPaginating();
			l++;
		}
		
		if (blankRowTuple != null)
		{
			grid.getGridExecuteContext().SetFirstBlankRowOutput(true);
		}
		grid.GetContext().setChildrenPaginating(hasChildrenPaginating);
		outputGrid.GetContext().setChildrenPaginating(hasChildrenPaginating);
		if (abstractPWDataGridRow.isAdjustHeight())
		{
			if (isMergeThrowAway)
			{
				ResetCellProperty(outputGrid, abstractPWDataGridRow, delegate(CellParam cellParam)
				{
					if (cellParam.CellIndex < colIdxWhenThrowAway)
					{
						string outputText = cellParam.OutputCell.getOutputText();
						string designText = cellParam.DesignCell.getOutputText();
						cellParam.DesignCell.setOutputText(((outputText ?? "") + (designText ?? "")));
						cellParam.DesignCell.setRemainContent(true);
					}
				});
				abstractPWDataGridRow.setHeight(maxHeightToAdjust);
				abstractPWDataGridRow.setRemainContent(true);
			}
			else
			{
				if (abstractPWDataGridRow is PWDetailRow && ((PWDetailRow)row).WholeRowFormFeedWhilePagination && (abstractPWDataGridRow.isRemainContent() || outputGrid.GetContext().isSimleDataGridPaginating()))
				{
					int lastPaginationPos = GetOutputGridPaginationPos(outputGrid);
					int curPaginationPos = helper.DataHelper.GetCurrentPositon(outputGrid.getDatasource());
					if (lastPaginationPos != curPaginationPos)
					{
						ResetCellProperty(outputGrid, abstractPWDataGridRow, delegate(CellParam cellParam)
						{
							ResetChiledrenSimpleDataGrid(cellParam.OutputCell, helper);
						});
						outputGrid.GetContext().putExt(ExtProp_LastDetailRowWhilePagination, helper.DataHelper.GetCurrentPositon(outputGrid.getDatasource()));
					}else{
					outputGrid.GetContext().putExt(ExtProp_ForceOutPutWhilePaginatrion, true);	
					}
					
				}
				else if (!abstractPWDataGridRow.isRemainContent())
				{
					ResetCellProperty(outputGrid, abstractPWDataGridRow, null);
				}
				// Every cell is stretched to the common row height.
				abstractPWDataGridRow.setHeight(isAdjustHeightWhenOutputted);
				l = 0; 
                cellCount = abstractPWDataGridRow.getCellCount();
				for (; l < cellCount; l++)
				{
					if (abstractPWDataGridRow.getCell(l) != null)
					{
						abstractPWDataGridRow.getCell(l).SetRectangleByRowHeight(isAdjustHeightWhenOutputted);
					}
				}
			}
		}
		//计算output id
        helper.MarkOutputId(abstractPWDataGridRow);
    
        //执行行脚本
        helper.RunScript(abstractPWDataGridRow, IWidgetExecuteHelperConst.ScriptType_Post);
		return abstractPWDataGridRow;
	}

/// <summary>
/// Executes the backward row as a row above the detail row and marks that it takes a detail slot,
/// which the fixed-count loop subtracts.
/// </summary>
private void ExcuteBackwardRow(IWidgetExecuteHelper helper, PWDataGrid outputGrid, AbstractPWDataGridRow row, TemporaryOutput tempOutput, DataGridRuntimeInfo runtimeInfo)
{
    var outputRow = executeRow(helper, this, outputGrid, row, isBlankRow: false, isGrow: false, row.getHeight(), isBeforeDetail: true, runtimeInfo);
    runtimeInfo.CurUseHeight += outputRow.getHeight();
    outputGrid.outputRow(outputRow, false, tempOutput, runtimeInfo, row);
    //有可能前页行被降级处理
    runtimeInfo.BackwardOcupyDetail = true;
}
/// <summary>
/// Executes the forward row through a wrapped data helper, adds its height and marks it output,
/// which makes the next page's backward row due.
/// </summary>
private void ExcuteForwardRow(IWidgetExecuteHelper helper, PWDataGrid outputGrid, AbstractPWDataGridRow row, TemporaryOutput tempOutput, DataGridRuntimeInfo runtimeInfo)
{  
    DataHelperExchanger dataHelperExchanger = new DataHelperExchanger();
    DataHelperWrapper dataHelperWrapper = new DataHelperWrapper(helper, getDatasource());
    dataHelperExchanger.Exchange(helper, dataHelperWrapper);
    
    var execRow = executeRow(helper, this, outputGrid, row, isBlankRow: false, isGrow: false, row.getHeight(), isBeforeDetail: false, runtimeInfo);
    dataHelperExchanger.UnExchange();
    runtimeInfo.CurUseHeight += execRow.getHeight();
    outputGrid.outputRow(execRow, false, tempOutput, runtimeInfo, row);
    row.setOutputOnce(true);
}

	/// <summary>
	/// Sizes each merge block's anchor cell to the summed heights of its output rows and widths of
	/// its output columns. For example, with columns 100 and 80 and a cell width of 100, the width
	/// grows by 80 and children are refilled. Blocks reaching past the output rows are skipped.
	/// </summary>
	private void calculateMerge()
	{
		IList mergeBlocks = getMergeBlocks();
		for (int blockIndex = mergeBlocks.Count - 1; 0 <= blockIndex; blockIndex--)
		{
			MergeBlock mergeBlock = (MergeBlock)mergeBlocks[blockIndex];
			if (mergeBlock != null)
			{
				int blockHeight = 0;
				int blockWidth = 0;
				for (int i = mergeBlock.getTop(); i <= mergeBlock.getBottom(); i++)
				{
					// A block that reaches past the output rows is skipped; the other blocks are
					// still sized.
					if (i >= getOutputRows().Count)
					{
						blockHeight = -1;
						break;
					}
					AbstractPWDataGridRow outputRow = getOutputRow(i);
					if (outputRow != null)
					{
						blockHeight += outputRow.getHeight();
					}
				}
				if (blockHeight < 0)
				{
					continue;
				}
				for (int j = mergeBlock.getLeft(); j <= mergeBlock.getRight(); j++)
				{
					PWDataGridColumn outputColumn = getOutputColumn(j);
					if (outputColumn != null)
					{
						blockWidth += outputColumn.getWidth();
					}
				}
				AbstractPWDataGridRow topOutputRow = getOutputRow(mergeBlock.getTop());
				if (topOutputRow == null)
				{
					continue;
				}
				PWDataGridCell cell = topOutputRow.getCell(mergeBlock.getLeft());
				if (cell != null)
				{
					Rectangle rectangle = cell.Rectangle;
					int widthDelta = blockWidth - rectangle.Width;
					int heightDelta = blockHeight - rectangle.Height;
					bool widthChanged = false;
					bool heightChanged = false;
					if (widthDelta != 0)
					{
						rectangle.Width = blockWidth;
						widthChanged = true;
					}
					if (heightDelta != 0)
					{
						rectangle.Height = blockHeight;
						heightChanged = true;
					}
					cell.Rectangle = rectangle;
					if (widthChanged || heightChanged)
					{
						cell.RecursionChildrenFill(widthChanged, widthDelta, heightChanged, heightDelta);
					}
				}
			}
		}
	}

    /// <summary>
    /// Spreads size changes over rows and columns, the last one taking the rest. A delta of 10 over
    /// 3 columns gives 3, 3 and 4; -10 gives -2, -2 and -6 because the cast truncates. Column
    /// widths change only while the first row is handled.
    /// </summary>
    public override void RecursionChildrenFill(bool isDealHorizontal, int deltaHorizontal, bool isDealVertical, int deltaVertical)
    {
        var rows = getOutputRows();
        var columns = getOutputColumns();
        var rowsCount = rows.Count;
        var columnsCount = columns.Count;
        var edgeHorizontal = (int)(((float)deltaHorizontal / (float)columnsCount) + 0.5d);
        var edgeVertical = (int)(((float)deltaVertical / (float)rowsCount) + 0.5d);
        for (var i = 0; i < rowsCount; i++)
        {
            var edgeVertical1 = edgeVertical;
            if ((i == (rowsCount - 1)))
                edgeVertical1 = deltaVertical - (edgeVertical * (rowsCount - 1));
            var row = (AbstractPWDataGridRow)rows[i];
            if (isDealVertical)
            {
                row.setHeight(row.getHeight() + edgeVertical1);
            }
            for (var j = 0; j < columnsCount; j++)
            {
                var edgeHorizontal1 = edgeHorizontal;
                if (j == columnsCount - 1)
                    edgeHorizontal1 = deltaHorizontal - edgeHorizontal * (columnsCount - 1);
                if (i == 0 && isDealHorizontal)
                {
                    PWDataGridColumn column = (PWDataGridColumn)columns[j];
                    column.setWidth(column.getWidth() + edgeHorizontal1);
                }
                var cell = row.getCell(j);
                if (cell == null) continue;
                var rectangle = cell.Rectangle;
                if (isDealHorizontal)
                {
                    rectangle.Width += edgeHorizontal1;
                }
                if (isDealVertical)
                {
                    rectangle.Height += edgeVertical1;
                }
                cell.Rectangle = rectangle;
                cell.RecursionChildrenFill(isDealHorizontal, edgeHorizontal1, isDealVertical, edgeVertical1);
            }
        }
    }
    public override object GetFieldValue(string field)
    {
        return getFieldValue(getDatasource(), field);
    }

	public void secondBirth()
	{
		getGridExecuteContext().requestSecondBirth();
	}

	public void relive()
	{
		getGridExecuteContext().requestRelive();
	}

	/// <summary>
	/// Skipped when height adjusts. When any output row asks to sink, the gap is stored, for
	/// example 1000 container − 200 Y − 600 rows = 200.
	/// </summary>
	private void checkSinkToBottom()
	{
		if (GetContext().isAdjustHeight())
		{
			return;
		}
		IList outputRows = getOutputRows();
		int outputRowsHeight = 0;
		bool anySinkToBottom = false;
		for (int outputRowIndex = outputRows.Count - 1; 0 <= outputRowIndex; outputRowIndex--)
		{
			AbstractPWDataGridRow abstractPWDataGridRow = (AbstractPWDataGridRow)outputRows[outputRowIndex];
			outputRowsHeight += abstractPWDataGridRow.getHeight();
			if (abstractPWDataGridRow.getExtProps().getBoolean(ExtProp_SinkToBottom, defaultValue: false))
			{
				anySinkToBottom = true;
			}
		}
		if (anySinkToBottom)
		{
			int value = GetContext().getContainerHeight() - Rectangle.Y - outputRowsHeight;
			getExtProps().put(ExtProp_SinkToBottom, value);
		}
	}

	/// <summary>
	/// A repeated group row stops repeating once a group at a lower level than its own has ended; a
	/// negative stored end means no group has ended.
	/// </summary>
	private bool isGroupRowAppearEveryPage(IWidgetExecuteHelper helper, PWGroupRow row)
	{
		if (row.isAppearEveryPage())
		{
			GroupRuntimeValue gv = getGridExecuteContext().getGroupRuntimeValue();
			int levelOfGroupEnd = gv.getLevelOfGroupEnd(helper, getDatasource());
			if (levelOfGroupEnd >= 0 && levelOfGroupEnd < row.getGroupLevel())
			{
				return false;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// True when any design cell holds a statistic of type 3 that contains 2; this sets IsAreaStat.
	/// </summary>
	private bool IsDataGridAreaStat(PWDataGrid outputGrid, IWidgetExecuteHelper helper)
	{
		for (int i = 0; i < outputGrid.getRowsCount(); i++)
		{
			AbstractPWDataGridRow abstractPWDataGridRow = outputGrid.getRow(i);
			if (abstractPWDataGridRow == null)
			{
				continue;
			}
			for (int j = 0; j < abstractPWDataGridRow.getCellCount(); j++)
			{
				PWDataGridCell cell = abstractPWDataGridRow.getCell(j);
				if (cell == null)
				{
					continue;
				}
				ACellValue cellValue = cell.getCellValue();
				if (cellValue is CellValueStat && ((CellValueStat)cellValue).getCellType() == 3 && ((CellValueStat)cellValue).isContain(2))
				{
					return true;
				}
			}
		}
		return false;
	}

	private static int GetOutputGridPaginationPos(PWDataGrid outputGrid)
	{
		return outputGrid.GetContext().getExtProps().getInt(ExtProp_LastDetailRowWhilePagination, int.MinValue);
	}

	private static void SetOutputGridPaginationPos(PWDataGrid outputGrid, int paginationPos)
	{
		outputGrid.GetContext().putExt(ExtProp_LastDetailRowWhilePagination, paginationPos);
	}

	private static bool GetOutputGridPaginationFlag(PWDataGrid outputGrid)
	{
		return outputGrid.GetContext().getExtProps().getBoolean(ExtProp_ForceOutPutWhilePaginatrion, false);
	}

	private static void SetOutputGridPaginationFlag(PWDataGrid outputGrid, bool paginationFlag)
	{
		outputGrid.GetContext().putExt(ExtProp_ForceOutPutWhilePaginatrion, paginationFlag);
	}
	
	/// <summary>
	/// If any cell of the row had raised its group row number, the group row count is lowered once;
	/// all cell flags are cleared either way.
	/// </summary>
	private static void RollbackGroupNumberRowNum(AbstractPWDataGridRow outputRow, PWDetailRow detailRow, GridExecuteContext gridExecuteContext)
	{
	    if (outputRow == null ||
            detailRow == null ||
            gridExecuteContext == null) return;
	    var needRollback = false; // 是否需要回滚
	    var cellCount = outputRow.getCellCount();
	    for (var i = 0; i < cellCount; i++)
	    {
	        if (outputRow.getCell(i) == null) continue;
	        var contected = (outputRow.getCell(i).GetContext() as CellExecuteContext);
	        if (contected != null)
	        {   // 列行合并在引用时，可能会存在2次回退的机会
	            if (!needRollback) needRollback = contected.IncreaseGroupRowNumber;
	            // 全部重置为回滚状态
	            contected.IncreaseGroupRowNumber = false;
	        }
	    }
	    if (needRollback)
	        gridExecuteContext.getStatSet().DecreaseGroupNumberRowNum(detailRow.getGroupLevel());
	}
	
	/// <summary>
	/// 判断分录行的单元格 中是否包含分录子表
	/// </summary>
	/// <param name="cell"></param>
	/// <returns></returns>
	private static bool IsChildenSimpleDataGrid(PWDataGridCell cell)
	{
		bool isHaveChild = false;
		CellExecuteContext executeContext = cell.GetContext() as CellExecuteContext;
		if (cell.HasChildren())
		{
			for (int i = 0; i < cell.GetChildren().Count; i++)
			{
				if (
                    (((cell.GetChildren()[i] is PWSimpleDataGrid)) && (executeContext.isChildrenPaginating())) ||
				    (((cell.GetChildren()[i] is PWSimpleDataGrid) && ((cell.GetChildren()[i] as PWSimpleDataGrid).IsOutputEnd() == false)))
				)
					
				{
					isHaveChild = true;
					break;
				}
			}
		}
		return isHaveChild;
	}

	/// <summary>
	/// True when the row holds a simple grid child and no cell without children shows text; the
	/// first text found returns false.
	/// </summary>
	private static bool OnlyOutputSimpleDataGrid(AbstractPWDataGridRow outputRow)
	{
		if (outputRow == null)
			return false;
		bool isOuputCell = false;
		bool isHaveTextValue = false;
		var count = outputRow.getCellCount();
		for (int i = 0; i < count; i++)
		{
			PWDataGridCell cell = outputRow.getCell(i);
			if (cell == null)
				continue;
			if (cell.HasChildren())
			{
				var children = cell.GetChildren();
				if (children == null || children.Count <= 0)
					continue;
				foreach (var child in children)
				{
					isOuputCell |= child is PWSimpleDataGrid;
				}

			}
			else
			{
				isHaveTextValue |= !ObjectUtils.IsNullOrEmptyOrWhiteSpace(cell.getOutputText());
				if (isHaveTextValue) return false;
			}

		}
		//返回结果:存在有简单分录子表 且 无文本值
		return isOuputCell;
	}

	/// <summary>
	/// Moves each child simple grid's cursor back to 0 and clears the output marks on its last
	/// output row, so it starts again on the next page.
	/// </summary>
	private static void ResetChiledrenSimpleDataGrid(PWDataGridCell cell, IWidgetExecuteHelper helper)
	{
		if (cell.HasChildren())
		{
			for (int i = 0; i < cell.GetChildren().Count; i++)
			{
				if (cell.GetChildren()[i] is PWSimpleDataGrid)
				{
					PWSimpleDataGrid simpleGrid = cell.GetChildren()[i] as PWSimpleDataGrid;
					// 初始化 SimpleGrid 页面分界点
					helper.DataHelper.MoveCursor(simpleGrid.getDatasource(), 0);
					if (simpleGrid.getOutputRows().Count == 0)
						continue;
					AbstractPWSimpleDataGridRow simpleLastRow = simpleGrid.getOutputRow(simpleGrid.getOutputRows().Count - 1);
					simpleLastRow.SetAllCellOutputedWhenAdjustHeightFalse();
				}
			}
		}
	}

/// <summary>
/// Passes one cell's output, design and refer cells and their contexts to the callback of
/// ResetCellProperty.
/// </summary>
class CellParam
    {
        /// <summary>
        /// 单元格索引
        /// </summary>
        public int CellIndex { get; set; }

        /// <summary>
        /// 输出行单元格对象
        /// </summary>
        public PWDataGridCell OutputCell { get; set; }

        /// <summary>
        /// 设计行单元格对象
        /// </summary>
        public PWDataGridCell DesignCell { get; set; }

        /// <summary>
        /// 设计行单元格对象上下文
        /// </summary>
        public CellExecuteContext DesignCellContext { get; set; }

        /// <summary>
        /// 输出行引用的单元格对象
        /// </summary>
        public PWDataGridCell ReferCell { get; set; }

        /// <summary>
        /// 输出行引用的单元格对应的上下文
        /// </summary>
        public CellExecuteContext ReferCellContext { get; set; }
    }

    /// <summary>
    /// For each output cell with a design peer, clears the output-when-adjust-height mark on the
    /// design cell and any referred cell, so the next run executes them again, then runs the
    /// optional callback.
    /// </summary>
    private static void ResetCellProperty(PWDataGrid outputGrid,
            AbstractPWDataGridRow outputRow,
            Action<CellParam> action)
        {
            if (outputRow == null) return;
            var count = outputRow.getCellCount();
            for (var i = 0; i < count; i++)
            {
                var cell = outputRow.getCell(i);
                if (cell == null) continue;
                // 兼容被设计面列行合并影响到的子节点
                var designCell = cell.getPeer() as PWDataGridCell;
                if (designCell == null) continue;
                // 获取设计行单元格执行上下文
                var designCellContext = (designCell.GetContext() as CellExecuteContext);
                if (designCellContext == null) continue;
                designCellContext.setOutputedWhenAdjustHeight(false);
                PWDataGridCell referCell = null;
                CellExecuteContext referCellContext = null;
                var refer = designCell.getReferCell();
                if (refer != null)
                {
                    var row = refer.getRow();
                    var col = refer.getCol();
                    referCell = outputGrid.getRow(row).getCell(col);
                    if (referCell != null)
                    {
                        referCellContext = (referCell.GetContext() as CellExecuteContext);
                        if (referCellContext != null)
                        {
                            referCellContext.setOutputedWhenAdjustHeight(false);
                        }
                    }
                }
                if (action != null)
                {
                    var param = new CellParam()
                    {
                        CellIndex = i,
                        OutputCell = cell,
                        DesignCell = designCell,
                        DesignCellContext = designCellContext,
                        ReferCell = referCell,
                        ReferCellContext = referCellContext
                    };
                    action(param);
                }
            }
        }
}
}
