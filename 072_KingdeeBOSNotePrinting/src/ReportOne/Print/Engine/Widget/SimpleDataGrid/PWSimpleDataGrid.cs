/*
 * Expands a print grid's design rows into output rows that fit the available height. Its group
 * rows and detail rows are run against a datasource. Execution runs on a copy: Copy shares the
 * design rows and columns by reference, deep-copies the columns for output and appends cloned
 * merge blocks. Executing then walks the design rows, runs the detail row once per record through
 * executeDetailRows and executeRow, and jumps back to a group's first row when that group ends and
 * room remains. The output rows, merge blocks and execution context (group-end level, tail-group
 * flag, stat and computed sets) are shared state that these methods read and write. After the
 * walk, trailing group rows flagged illogical are removed, merged cells are resized, the grid
 * height is synced and overdo data is saved for resuming.
 */
using System;
using System.Collections;
using System.Drawing;

using Kingdee.BOS.NotePrinting.ReportOne.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.Context;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.Merge;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid
{
	public class PWSimpleDataGrid : AbstractPrintWidget, IPaginationSupport, IDatasourceSupport
	{
		/// <summary>
		/// Design rows keyed by int position; addRow always uses the current Count as the key, so
		/// keys stay 0..Count-1 while rows are only appended.
		/// </summary>
		private Hashtable _rows;
		/// <summary>
		/// Design columns keyed the same way as _rows; createColumn keeps each row's cell count in
		/// step with this table.
		/// </summary>
		private Hashtable _columns;
		private string _ds;
		/// <summary>
		/// Merge blocks in row/column coordinates of this grid; on an executed copy the rows are
		/// output-row indexes, adjusted by MergeHelper as rows are output or hidden.
		/// </summary>
		private IList _mergeBlocks; //main data's merge blocks
		/// <summary>
		/// Rows actually produced by execution, in output order; filled by outputRow and pruned by
		/// dealIllogicalEnd before heights are measured.
		/// </summary>
		private ArrayList _outputRows;
		/// <summary>
		/// Not created by the constructor; Copy fills it with column copies, so getOutputColumns
		/// returns null on a grid that did not come from Copy.
		/// </summary>
		private ArrayList _outputColumns;

		public PWSimpleDataGrid()
		{
			_rows = new Hashtable();
			_columns = new Hashtable();
			_outputRows = new ArrayList();
			_mergeBlocks = new ArrayList();
		}
		
		/// <summary>
		/// Appends a row at index Count; type 2 makes a detail row, type 1 a group row, and any
		/// other value throws ArgumentException before anything is stored.
		/// </summary>
		public AbstractPWSimpleDataGridRow addRow(int type)
		{
			return createRow(type, _rows.Count);
		}

		private AbstractPWSimpleDataGridRow createRow(int type, int rowIndex)
		{
			AbstractPWSimpleDataGridRow row;

			if (type == 2)
			{
				row = new PWSimpleDetailRow(_columns.Count);
			}
			else if (type == 1)
			{
				row = new PWGroupRow(_columns.Count);
			}
			else
			{
				throw new System.ArgumentException("Type error.");
			}
			
			// Hashtable.Add throws if the key already exists, so reusing an index fails here
			// rather than replacing a row.
			_rows.Add(rowIndex, row);
			return row;
		}

		public int getRowsCount()
		{
			return _rows.Count;
		}

		public AbstractPWSimpleDataGridRow getRow(int rowIndex)
		{
			return (AbstractPWSimpleDataGridRow)_rows[rowIndex];
		}

		/// <summary>
		/// Linear scan using Equals over all design rows; returns 0 when no row matches.
		/// </summary>
		public int getIndexOfRow(AbstractPWSimpleDataGridRow row)
		{
			foreach (DictionaryEntry kv in _rows)
			{
				if (row.Equals(kv.Value))
				{
					return (int)kv.Key;
				}
			}

			return 0;
		}

		public PWSimpleDataGridColumn addColumn()
		{
			return createColumn(_columns.Count);
		}

		/// <summary>
		/// Registers the column, then inserts a cell at colIndex into every existing row so all
		/// rows keep one cell per column.
		/// </summary>
		private PWSimpleDataGridColumn createColumn(int colIndex)
		{
			PWSimpleDataGridColumn column = new PWSimpleDataGridColumn();
			_columns.Add(colIndex, column);
			for (int i = 0, size = getRowsCount(); i < size; i++)
			{
				getRow(i).insertCell(colIndex);
			}
			
			return column;
		}

		public int getColumnCount()
		{
			return _columns.Count;
		}

		public PWSimpleDataGridColumn getColumn(int colIndex)
		{
			return (PWSimpleDataGridColumn)_columns[colIndex];
		}

		public IList getMergeBlocks()
		{
			return _mergeBlocks;
		}

		public IList getOutputRows()
		{
			return _outputRows;
		}

		/// <summary>
		/// An index at or beyond the count yields null instead of throwing; calculateMerge relies
		/// on this to skip block rows that were never output.
		/// </summary>
		public AbstractPWSimpleDataGridRow getOutputRow(int idx)
		{
			return (idx < getOutputRows().Count) ? (AbstractPWSimpleDataGridRow)getOutputRows()[idx] : null;
		}

		public IList getOutputColumns()
		{
			return _outputColumns;
		}

		public PWSimpleDataGridColumn getOutputColumn(int colIndex)
		{
			return (colIndex < _outputColumns.Count) ? (PWSimpleDataGridColumn)_outputColumns[colIndex] : null;
		}

		public void setDatasource(string ds)
		{
			_ds = ds;
		}

		public string getDatasource()
		{
			return _ds;
		}
		
		/// <summary>
		/// Returns the design index of the first row at the given group level, or -1 if none; with
		/// getLastRowOfGroupLevel it bounds the rows of a group.
		/// </summary>
		private int getFirstRowOfGroupLevel(int level)
		{
			for (int i = 0, size = getRowsCount(); i < size; i++)
			{
				//groupLevel of -1 is an exception,2008-1-14
				if (level == getRow(i).getGroupLevel())
				{
					return i;
				}
			}
			
			return -1;
		}
		
		/// <summary>
		/// Same search as getFirstRowOfGroupLevel but scanning backwards, so it returns the last
		/// matching design index or -1.
		/// </summary>
		private int getLastRowOfGroupLevel(int level)
		{
			for (int i = getRowsCount() - 1; i >= 0; i--)
			{
				//groupLevel of -1 is an exception,2008-1-14
				if (level == getRow(i).getGroupLevel())
				{
					return i;
				}
			}
			return - 1;
		}

		/// <summary>
		/// Resets output-once on every row at this level or deeper, so nested group rows are
		/// emitted again when the walk jumps back to a group start.
		/// </summary>
		private void clearOutputOnceMark(int level)
		{
			for (int i = 0, size = getRowsCount(); i < size; i++)
			{
				AbstractPWSimpleDataGridRow row = getRow(i);
				if (row.getGroupLevel() >= level)
				{
					row.setOutputOnce(false);
				}
			}
		}
		
		/// <summary>
		/// Finds the first detail row that is not backward-forward; Executing derives
		/// TemporaryOutput's minimum level from it. A grid with no such row throws an exception
		/// with a localized message.
		/// </summary>
		private int getDetailRowIndex()
		{
			for (int i = 0, size = getRowsCount(); i < size; i++)
			{
				AbstractPWSimpleDataGridRow row = getRow(i);
				if ((row is PWSimpleDetailRow) && !row.isBackwardForward())
				{
					return i;
				}
			}
			
			throw new Exception(Kingdee.BOS.Resource.ResManager.LoadKDString("没有数据行", "002024030007204", Kingdee.BOS.Resource.SubSystemType.NC_SS_PM, new object[0]));
		}

		public bool IsOutputEnd()
		{
			return getGridExecuteContext().isOutputEnd();
		}
		
		/// <summary>
		/// this method is used to implement second birth.
		/// </summary>
		/// <returns></returns>
		override public IPrintWidget Copy()
		{
			// The clone shares _rows and _columns by reference, so setFromDesignIdx, output-once
			// flags and refer-cell links changed during execution are seen by both. Output columns
			// are per-clone copies, so scripts can change their widths without touching design
			// columns. Each merge block is cloned and appended to the list the clone's
			// getMergeBlocks returns.
			PWSimpleDataGrid cloned = (PWSimpleDataGrid)base.Copy();
			
			//Exchanged when executing.
			cloned._rows = _rows;
			cloned._columns = _columns;
			
			//columns's property canbe change by scripts,we should keep them.
			cloned._outputColumns = new ArrayList();
			int colCnt = _columns.Count;
			for (int colIdx = 0; colIdx < colCnt; colIdx++)
			{
				cloned._outputColumns.Add(((PWSimpleDataGridColumn)_columns[colIdx]).Copy());
			}
			
			//Used when creating data-set of detail rows.
			cloned.setDatasource(this.getDatasource());

			//Exchanged when executing.
			if (this.getMergeBlocks() != null)
			{
				for (int i = 0, size = this.getMergeBlocks().Count; i < size; i++)
				{
					cloned.getMergeBlocks().Add(((MergeBlock)this.getMergeBlocks()[i]).clone());
				}
			}

			return cloned;
		}
		
		public override ExecuteContext GetContext()
		{
			return getGridExecuteContext();
		}

		/// <summary>
		/// The context is created on first use and cached in the inherited _executeContext; all
		/// group-end, tail-group and output-end state in this class is read through it.
		/// </summary>
		private SimpleGridExecuteContext getGridExecuteContext()
		{
			if (_executeContext == null)
			{
				//Lazily created.
				_executeContext = new SimpleGridExecuteContext(this);
			}
			
			return (SimpleGridExecuteContext)_executeContext;
		}

		//Output a grow row.
		private void outputRow(AbstractPWSimpleDataGridRow rowToOutput, bool isGrow, TemporaryOutput tempOutput)
		{
			// The row goes to both the output list and tempOutput; for grow rows (second and later
			// copies of a detail row) MergeHelper.adjustInserRow is told a row was inserted at the
			// new last output index.
			getOutputRows().Add(rowToOutput);
			
			tempOutput.addRow(rowToOutput);
			
			if (isGrow)
			{
				MergeHelper.adjustInserRow(getMergeBlocks(), getOutputRows().Count - 1, true);
			}
		}
		
		//Hide a detail row.
		private void hideRow(AbstractPWSimpleDataGridRow oriRow)
		{
			// Uses the current output count, the position the row would have taken, as the index
			// for MergeHelper.adjustDeleteRow, since the row is never added.
			this.hideRow(getOutputRows().Count, oriRow);
		}
		
		private void hideRow(int idx, AbstractPWSimpleDataGridRow oriRow)
		{
			MergeHelper.adjustDeleteRow(getMergeBlocks(), idx, this, oriRow);
		}
		
		protected override void Executing(IWidgetExecuteHelper helper, IPrintWidget outputWidget)
		{		
			// Runs on the design grid with outputWidget as its copy; design rows are shared, while
			// output rows, output columns and merge blocks are the copy's own.
			PWSimpleDataGrid outputGrid = (PWSimpleDataGrid)outputWidget;

			// do the pre script.
			for (int i = 0, size = outputGrid.getOutputColumns().Count; i < size; i++)
			{
				helper.RunScript(outputGrid.getOutputColumn(i), IWidgetExecuteHelperConst.ScriptType_Pre);
			}
			
			// Pre scripts run on every output column before output IDs are marked, so script
			// changes to column properties are in place first.
			R1PrintEngine.MarkOutputId(helper, outputGrid._outputColumns);

			int addedY = outputGrid.Rectangle.Y;
			
			int heightRemains = GetContext().isAdjustHeight() ? GetContext().getMaxHeightToAdjust() : GetContext().getContainerHeight();
			
			AuxExecuteDetail auxParam = new AuxExecuteDetail();

			//the level of Break-Line(R1.level), if levelOfBL==2, shows the Break-Line between row[1] and row[2]
			int rowLevel = 0;
			int rowsCount = outputGrid.getRowsCount();
			bool paginating = false;

			// The flag carried from the previous pass says whether the tail group row did not fit;
			// it is read and then cleared so that only this pass's detail execution can set it
			// again.
			bool isNotEnoughOutputTailGroupRow = getGridExecuteContext().isNotEnoughOutputTailGroupRow();
			getGridExecuteContext().setNotEnoughOutputTailGroupRow(false);
			
			int detailRowIdx = this.getDetailRowIndex();
			
			// TemporaryOutput is built with the level one below the detail row's group level; e.g.
			// a detail row at level 2 gives 3.
			int minLevel = outputGrid.getRow(detailRowIdx).getGroupLevel() + 1;
			TemporaryOutput tempOutput = new TemporaryOutput(minLevel);
			
			AbstractPWSimpleDataGridRow row;
			
			//Execute grid, on demand output.
			for (int cursorRow = 0; cursorRow < rowsCount;)
			{
				row = outputGrid.getRow(cursorRow);
				rowLevel = row.getGroupLevel();
				
				if (row is PWSimpleDetailRow)
				{
					// When the previous pass could not fit the tail group row, the detail row is
					// hidden instead of executed, but it is still recorded as detail content.
					if (isNotEnoughOutputTailGroupRow)
					{
						//This page can NOT output at least one R0!!
						//Just hide detail-row, later handle "isOutputHeaderGroupHead".
						outputGrid.hideRow(row);
						tempOutput.markContainsDetail();
						
						auxParam.setDetailOutputed(true);
					}
					else
					{
						PWSimpleDetailRow detailRow = (PWSimpleDetailRow)row;

						//Execute and output the detail rows.
						auxParam.setAddedY(addedY);
						paginating = executeDetailRows(helper, this, outputGrid, detailRow, auxParam, tempOutput);
						addedY = auxParam.getAddedY();

						//Usefor page.Index.
						GetContext().setChildrenPaginating(paginating);
					}
				}

				// The group-end level comes from executeDetailRows: 0 when data ended or nothing
				// was printed, -1 when a row overflowed with remaining content, Int32.MinValue
				// after backToGroupStart, otherwise the level groupRuntimeValue reports for the
				// next record.
				int lastLevelOfBL = this.getGridExecuteContext().getLevelOfGroupEnd();
				if (this.getGridExecuteContext().isNotEnoughOutputTailGroupRow())
				{
					//The last row cannot fit the page. Status changed in worker , e.g. executeDetailRows().
					cursorRow++;
				}
				else if (lastLevelOfBL == 0)
				{
					//Not paginating
					cursorRow++;
				}
				else if (rowLevel < lastLevelOfBL)
				{
					cursorRow++;
				}
				else if (rowLevel == lastLevelOfBL)
				{
					// Only the last design row of the ending level acts. Example: group rows at
					// design 0 and 2 (level 1), detail row at 1 (level 2), group-end level 1. At
					// cursor 2, if the detail run was not paginating, cursor goes back to 0 to
					// print the next group and that group's merge blocks are copied. If it was
					// paginating, the group is accepted and the walk moves on.
					if (cursorRow == outputGrid.getLastRowOfGroupLevel(rowLevel))
					{
						//R0.paginating = false
						if (paginating)
						{
							//Not sufficient.
							
							//Reset flag.
							backToGroupStart(rowLevel); //levelOfBL = Int32.MinValue
							tempOutput.accept(rowLevel);
							isNotEnoughOutputTailGroupRow = false;
							
							cursorRow++;
						}
						else
						{
							//Sufficient probablely.
							cursorRow = backToGroupStart(rowLevel); //levelOfBL = Int32.MinValue
							tempOutput.accept(rowLevel);
							isNotEnoughOutputTailGroupRow = false;
							
							// Copies merge blocks only on the jump-back path, since the group's
							// rows are about to be output again at the end of the output list.
							copyGroupMergeBlocks(outputGrid, rowLevel);
						}
					}
					else
					{
						//cursorRow represents RI.begin
						cursorRow++;
					}
				}
				else
				{
					cursorRow++;
				}
			}
			
			//Deal with incontinious GROUP-HEADER.
			outputGrid.dealIllogicalEnd(tempOutput);
			//Calculate output grid's row heights and col widths for merge purpose.
			outputGrid.calculateMerge();
			//Statistics not here!
			//Calculate output grid's rectange(height).
			outputGrid.syncOutputRectangle();

			// Nulls the refer-cell links on all design rows, which executeRow follows while
			// executing cells.
			outputGrid.clearReferCell(0, outputGrid.getRowsCount() - 1);

			outputGrid.checkSinkToBottom();

			//Reset flag.
			getGridExecuteContext().setOutputEnd(getGridExecuteContext().getLevelOfGroupEnd() == 0 && !getGridExecuteContext().isNotEnoughOutputTailGroupRow());

			//Save group 's record for re-filling grid.
			//This#outputRows.size() may be zero if all rows are removed by fillback().
			//However we still save the record even this#_outputRows.size()==0.
			if (outputGrid.getOutputRows().Count > 0)
			{
				//For save outputed parent.
				TreePath outputedParent = R1PrintEngine.CreateOutputedParent(outputGrid.GetOutputedParent(), outputGrid);
				// Output end was set true only when the group-end level is 0 and the tail group
				// row fitted. The overdo record is saved with the outputed parent and the
				// tail-group flag whenever rows were output, and is removed once output has ended.
				helper.GetDataContext().AddOverdoData(outputGrid.getDatasource(),
					outputedParent,
					getGridExecuteContext().isNotEnoughOutputTailGroupRow());
				
				//Subsidiary.
				if (getGridExecuteContext().isOutputEnd())
				{
					helper.GetDataContext().RemoveOverdoData(outputGrid);
				}
			}

			//Above executing should be done even if 
			//  this grid is empty and handled by R1PrintEngine.isEmptyGrid.
		}
			
		/// <summary>
		/// Height is the sum of output row heights, with location and width unchanged; e.g. rows of
		/// 20, 20 and 35 give 75.
		/// </summary>
		private void syncOutputRectangle()
		{
			int height = 0;
			
			foreach (object obj in getOutputRows())
			{
				AbstractPWSimpleDataGridRow row = (AbstractPWSimpleDataGridRow)obj;
				height += row.getHeight();
			}

			Rectangle = new Rectangle(Rectangle.Location, new Size(this.Rectangle.Size.Width, height));
		}

		/// <summary>
		/// True when level is at or below the ending level and that level is non-negative; -1 and
		/// Int32.MinValue make it false for every level.
		/// </summary>
		private bool isLevelGroupEnd(int level)
		{
			return level >= this.getGridExecuteContext().getLevelOfGroupEnd() && this.getGridExecuteContext().getLevelOfGroupEnd() >= 0;
		}
		
		/// <summary>
		/// When the cursor is on the last design row of an ending group and the tail fitted, that
		/// group's stats are filled. Otherwise, on the last design row, the area stats (level -1)
		/// are filled. At the last row of a nested level, the level-0 group stats are also filled
		/// if level 0 has ended.
		/// </summary>
		private void fillStat(int rowCursor, int rowsCount, PWSimpleDataGrid outputGrid, int currentLevel)
		{
			if (this.isLevelGroupEnd(currentLevel) 
				&& rowCursor == outputGrid.getLastRowOfGroupLevel(currentLevel) 
				&& !this.getGridExecuteContext().isNotEnoughOutputTailGroupRow())
			{
				//Currently level group end
				fillGroupStat(outputGrid, currentLevel);
			}
			else if (rowCursor == rowsCount - 1)
			{
				fillAreaStat();
			}

			if (rowCursor == rowsCount - 1 && currentLevel > 0)
			{
				if (this.isLevelGroupEnd(0) && !this.getGridExecuteContext().isNotEnoughOutputTailGroupRow())
				{
					fillGroupStat(outputGrid, 0);
				}
			}
		}
		
		private void fillAreaStat()
		{
			this.getGridExecuteContext().getStatSet().fillStatCell(-1);
			this.getGridExecuteContext().getStatSet().clearAreaStats();

			this.getGridExecuteContext().getComputedSet().fill(-1);
		}
		
		/// <summary>
		/// Besides filling and clearing stats and computed cells, resolves the delayed group
		/// page-number variable, keyed by this grid and level, using the owner page's index.
		/// </summary>
		private void fillGroupStat(PWSimpleDataGrid outputGrid, int currentLevel)
		{
			this.getGridExecuteContext().getStatSet().fillStatCell(currentLevel);
			this.getGridExecuteContext().getStatSet().clearGroupStats(currentLevel);

			this.getGridExecuteContext().getComputedSet().fill(currentLevel);

			GroupPageNumberManager groupPageNumberManager = getGridExecuteContext().getGroupPageNumberManager();
			string key = groupPageNumberManager.createWaitingKey(this, currentLevel);
			int pageNumber = groupPageNumberManager.getGroupPageNumber(currentLevel, outputGrid.GetOwnerOutputPage().PageIndex);
			object value = pageNumber;
			
			_executeHelper.GetDelayVarProvider().fillValue(key, value);
		}
		
		/// <summary>
		/// Ors together the per-level flags from tempOutput; nothing changes unless at least one
		/// level is flagged illogical.
		/// </summary>
		private void dealIllogicalEnd(TemporaryOutput tempOutput)
		{
			bool isIllogical = false;
			
			bool[] illogicalArr = tempOutput.isIllogical();
			
			for (int i = 0; i < illogicalArr.Length; i++)
			{
				isIllogical = isIllogical || illogicalArr[i];
			}
			
			if (isIllogical)
			{
				// idx starts at the last output row and steps down with i, so the walk covers the
				// last getOutputsSize() output rows.
				int idx = getOutputRows().Count - 1;
				for (int i = tempOutput.getOutputsSize()-1; i >= 0; i--)
				{
					AbstractPWSimpleDataGridRow outputRow = getOutputRow(idx);
					if (illogicalArr[outputRow.getGroupLevel()])
					{
						if (!outputRow.isBackwardForward())
						{
							// A flagged row that is not backward-forward is removed and its merge
							// rows adjusted, then its design row gets output-once reset; that cast
							// requires the design row to be a PWGroupRow.
							getOutputRows().Remove(outputRow);
							hideRow(idx, null);
							
							//Notice: outputOnce!!
							((PWGroupRow)getRow(outputRow.getFromDesignIdx())).setOutputOnce(false);
						}

						for (int designIdx = 0; designIdx < getRowsCount(); designIdx++)
						{
							AbstractPWSimpleDataGridRow row = getRow(designIdx);
							if (row.getGroupLevel() == outputRow.getGroupLevel() && !row.IsPrintable)
							{
								row.setOutputOnce(false);
							}
						}
					}

					idx--;
				}
				
				getGridExecuteContext().setNotEnoughOutputTailGroupRow(false);
			}
		}
		
		/// <summary>
		/// Restore the state of grid back to a group head
		/// </summary>
		/// <param name="level"></param>
		/// <returns>the design index of the group head row</returns>
		private int backToGroupStart(int level)
		{
			// Clearing the group-end level to Int32.MinValue makes isLevelGroupEnd false until
			// detail execution sets it again.
			int designIdx = this.getFirstRowOfGroupLevel(level);
			getGridExecuteContext().setLevelOfGroupEnd(Int32.MinValue);
			this.clearOutputOnceMark(level);
			return designIdx;
		}
		
		private void copyGroupMergeBlocks(PWSimpleDataGrid outputGrid, int level)
		{
			// With no design merge blocks there is nothing to copy, and no insert adjustment is
			// made either.
			if (this.getMergeBlocks().Count == 0)
			{
				return;
			}
			
			// Example: group on design rows 3..5 with 10 rows already output. Three insert
			// adjustments are made at index 10, and a design block on rows 4..5 becomes output
			// rows 11..12 (4-3+10=11, 11+(5-4)=12).
			int firstRow = this.getFirstRowOfGroupLevel(level);
			int lastRow = this.getLastRowOfGroupLevel(level);
			int newStart = outputGrid.getOutputRows().Count;

			//Make room!
			for (int i = firstRow; i <= lastRow; i++)
			{
				MergeHelper.adjustInserRow(outputGrid.getMergeBlocks(), newStart, false);
			}
			
			// Clears refer-cell links on the group's design rows before they are executed again.
			outputGrid.clearReferCell(firstRow, lastRow);
			
			//Copy merge blocks.
			for (int i = this.getMergeBlocks().Count-1; i >= 0; i--)
			{
				// Only blocks lying wholly inside the group's rows are copied; the left and right
				// columns are kept as they are.
				MergeBlock mergeBlock = (MergeBlock)this.getMergeBlocks()[i];
				if (mergeBlock.getTop() >= firstRow && mergeBlock.getBottom() <= lastRow)
				{
					int top = mergeBlock.getTop() - firstRow; //for relative
					
					top += newStart; //for absolute, is the row of outputGrid.getOutputRows()
					
					int bottom = top + (mergeBlock.getBottom() - mergeBlock.getTop());
					MergeBlock newMergeBlock = MergeBlock.create(mergeBlock.getLeft(), mergeBlock.getRight(), top, bottom);
					outputGrid.getMergeBlocks().Add(newMergeBlock);
				}
			}
		}
		
		private void clearReferCell(int fromRow, int toRow)
		{
			for (int i = fromRow; i <= toRow; i++)
			{
				AbstractPWSimpleDataGridRow row = this.getRow(i);
				for (int j = 0, size = row.getCellCount(); j < size; j++)
				{
					PWSimpleDataGridCell cell = row.getCell(j);
					cell.setReferCell(null);
				}
			}
		}

//		Object[[]: [boolean isAdjustHeight,Size containerSize]
		private object[] getMergeInfos(int rowIdx, int colIdx, bool isGrow)
		{
			// Finds the block whose top-left is (rowIdx, colIdx), using design rows and columns.
			// It returns the block's adjust-height flag (true if any covered row adjusts) and its
			// size: summed column widths by summed row heights. Returns null if no block starts
			// there.
			bool isAdjustHeight = false;
			foreach (object obj in getMergeBlocks())
			{
				MergeBlock mergeBlock = (MergeBlock)obj;
				if (mergeBlock.getLeft() == colIdx && mergeBlock.getTop() == rowIdx)
				{
					//mark
					if (isGrow && mergeBlock.getBottom() > rowIdx)
					{
						// A grow copy of a row does not re-merge a block that spans further rows,
						// so executeRow adds a null cell for it.
						return null;
					}
					
					int height = 0;
					for (int outputRowIdx = mergeBlock.getTop(); outputRowIdx <= mergeBlock.getBottom(); outputRowIdx++)
					{
						if (this.getRow(outputRowIdx).isAdjustHeight())
						{
							isAdjustHeight = true;
						}
						
						height += this.getRow(outputRowIdx).getHeight();
					}
					
					int width = 0;
					for (int outputColIdx = mergeBlock.getLeft(); outputColIdx <= mergeBlock.getRight(); outputColIdx++)
					{
						width += this.getColumn(outputColIdx).getWidth();
					}
					
					return new object[] {isAdjustHeight, new Size(width, height)};
				}
			}
			
			return null;
		}

		/// <summary>
		/// Outputs the detail row once per record, while height and data allow, and updates
		/// auxParam's Y and the context's group-end level. Returns true on early stops (no data, no
		/// room, or overflow with remaining content), otherwise returns whether repeatTimes &gt; 0.
		/// </summary>
		private static bool executeDetailRows(
			IWidgetExecuteHelper helper, 
			PWSimpleDataGrid grid, 
			PWSimpleDataGrid outputGrid, 
			PWSimpleDetailRow detailRow, 
			AuxExecuteDetail auxParam, 
			TemporaryOutput tempOutput)
		{
			SimpleGridExecuteContext gridExecuteContext = outputGrid.getGridExecuteContext();
			string ds = outputGrid.getDatasource();
			
			bool isHeadOrSubHead = helper.DataHelper.IsHeadOrSubHead(ds);
			
			bool forceFinishMultiplePage = false;

			int repeatTimes = detailRow.getRepeatAtPage();
			bool isAutoAdjustRows = detailRow.IsAutoAdjustRows;

			// The minimum loop count comes first from the detail row's context, then from the
			// grid's ext props; 0 means no minimum.
			int minLoopTimes = detailRow.GetContext().getExtProps().getInt(ExtProp_DetailRowMinLoopTimes, 0);
			if (minLoopTimes == 0) {
				minLoopTimes = outputGrid.getExtProps().getInt(ExtProp_DetailRowMinLoopTimes, 0);
			}
			
			/*
			 * Form-Letter Printing.
			 */
			if (!gridExecuteContext.isChristmas() && helper.DataHelper.IsBOF(ds) && !helper.DataHelper.HasNext(ds) && repeatTimes <= 0)
			{
				// Applies to an empty data set: isChristmas not yet set (christmas() is called
				// after each detail execution), at BOF with no next record, and no fixed repeat.
				// The detail row is hidden and the group-end level set to 0 unless a minimum loop
				// count forces printing.
				if (minLoopTimes > 0) {
					//go on to print.. do not handle the detailRow
				} else {
					//null record, change to false when had writed a record..
					tempOutput.markContainsDetail();
					outputGrid.hideRow(detailRow);
					gridExecuteContext.setLevelOfGroupEnd(0);
					return true;
				}
			}

			//compute the height which container hold.
			int heightRemains = 0;
			int blankRowHeight = 0; // no blank row1
			{
				int blankRowIdx = outputGrid.getRowsCount() - 1; // no blank row2
				for (; blankRowIdx >= 0; blankRowIdx--)
				{
					AbstractPWSimpleDataGridRow row = outputGrid.getRow(blankRowIdx);
					if (row is PWSimpleDetailRow)
					{
						break;
					}
				}
			}

			var context = grid.GetContext();
			// Available height is the adjust limit or the container height, minus Y already used;
			// blankRowHeight is 0 here. E.g. container 500 and addedY 380 give 120.
			int maxHeightToAdjust = ( context.isAdjustHeight() ) ? context.getMaxHeightToAdjust() : context.getContainerHeight();
			heightRemains = maxHeightToAdjust - auxParam.getAddedY() - blankRowHeight;
			// With no room left, a detail row is hidden only if one was already output on this
			// pass; otherwise execution continues so at least one row is tried.
			if (!(heightRemains > 0))
			{
				if (auxParam.isDetailOutputed())
				{
					outputGrid.hideRow(detailRow);
					return true;
				}
			}

			bool isRepeatUnlimited = false;

			// repeatTimes -1 forces hasNext false and is passed to executeRow as isMerged.
			if (repeatTimes == - 1)
			{
				isRepeatUnlimited = true;
			}

			int accumulateHeight = 0;
			
			bool keepExecuting = false;
			
			int executedTimes = 0;

			GroupRuntimeValue groupRuntimeValue = gridExecuteContext.getGroupRuntimeValue();

			//This do-while loop "while(keepExecuting)", 
			//is designed to copy use of PWSimpleDetailRow.
			do
			{
				AbstractPWSimpleDataGridRow worker = null;
				bool isAdjustHeight = detailRow.isAdjustHeight();
				int heightToAdjust = -1;
				if (isAdjustHeight)
				{
					// A height-adjusting row is only executed if the remaining space is at least
					// its design height; the remainder is passed as the cell height limit.
					int limitHeight = heightRemains - accumulateHeight;
					if (limitHeight< detailRow.getHeight()) {
						worker = null;
					} else {
						worker = executeRow(helper, grid, outputGrid, detailRow, false, executedTimes > 0, limitHeight, isRepeatUnlimited);
						heightToAdjust = worker.getHeight();
						
						//minimize unlimited loop
						if (minLoopTimes == 0) {
							minLoopTimes = worker.getExtProps().getInt(ExtProp_DetailRowMinLoopTimes, 0);
						}
					}
				}
				else
				{
					//Guaranteed to be printable, so just execure and output it.
					heightToAdjust = detailRow.getHeight();
				}
				
				int minimumHeight;
				
				// Without a fixed repeat, heights are accumulated and a printable row that would
				// pass heightRemains stops the run. E.g. 100 available and 30-high rows: three are
				// output and the fourth (120) returns true.
				if (!(repeatTimes > 0))
				{
					if (heightToAdjust >= 0)
					{
						accumulateHeight = accumulateHeight + heightToAdjust;
					}
					//Backup.
					minimumHeight = heightRemains;
					//Freeze the status of context,
					// so that we can re-execute detailRow(s).
					GroupRuntimeValue frozenRuntimeValue = (GroupRuntimeValue)groupRuntimeValue.clone();
					frozenRuntimeValue.updateValue(helper, ds);

					//if isAdjustHeight: worker can't be null
					// !detailRow.isPrintable: notice when the detailrow can't be print
					if (heightToAdjust <= 0 || (detailRow.IsPrintable && accumulateHeight > minimumHeight))
					{
						if (executedTimes == 0)
						{
							outputGrid.hideRow(detailRow);
						}
						// Stores the loops still owed (minLoopTimes - executedTimes) in the detail
						// row's context so the next pass continues the count.
						if (minLoopTimes > 0) {
							//save minimum loop time to context, for "infinite loop"
							detailRow.GetContext().putExt(ExtProp_DetailRowMinLoopTimes, minLoopTimes - executedTimes);
						}
						return true;
					}
				}

				// A null worker here means the adjusting row could not fit even its design height.
				if (isAdjustHeight && worker == null)
				{
					if (executedTimes == 0)
					{
						outputGrid.hideRow(detailRow);
					}
					return true;
				}

				if (!isAdjustHeight)
				{
					//Must be 'isGrow==false'
					//detailRow's height adjust handled before, so execute again here.
					worker = executeRow(helper, grid, outputGrid, detailRow, false, executedTimes > 0, detailRow.getHeight(), isRepeatUnlimited);
					
					if (minLoopTimes == 0) {
						minLoopTimes = worker.getExtProps().getInt(ExtProp_DetailRowMinLoopTimes, 0);
					}
				}

				// Rows that do not adjust height were checked against the design height first and
				// are executed only now.
				gridExecuteContext.christmas();

				auxParam.setDetailOutputed(true);

				// A printable worker is output and advances Y; if it carries remaining content,
				// the group-end level becomes -1 and the run stops so the rest continues later.
				// Non-printable rows are recorded as detail content and hidden only on the first
				// execution.
				if (detailRow.IsPrintable)
				{
					outputGrid.outputRow(worker,
						executedTimes > 0,
						tempOutput);
					auxParam.setAddedY(auxParam.getAddedY() + worker.getHeight());
					if (worker.isRemainContent())
					{
						auxParam.setRemainContent(true);

						gridExecuteContext.setLevelOfGroupEnd(-1);
						return true;
					}
				}
				else
				{
					tempOutput.markContainsDetail();
					
					//Only PWSimpleDetailRow needs this handling. 2008-02-28
					if (executedTimes == 0)
					{
						outputGrid.hideRow(detailRow);
					}
				}

				//execute the computed columns.
				groupRuntimeValue.updateValue(helper, ds);
				// Group values and computed columns are updated from the current record before the
				// cursor moves.
				gridExecuteContext.getComputedSet().computing(helper, ds);
				//Only the current group computed columns need to fill,
				// and all inner group computed columns
				// must be filled by recursively.
				gridExecuteContext.getComputedSet().fill(detailRow.getGroupLevel());

				bool hasNext;
				// At EOF there is no next record. Otherwise hasNext follows HasNext, except under
				// unlimited repeat. A head or sub-head datasource with no next record is not
				// advanced and ends the loop; every other case calls Next, even when hasNext is
				// false.
				if (helper.DataHelper.IsEOF(ds))
				{
					hasNext = false;
				}
				//detailRow will be cloned in executeRow(),
				//so isGrow argument will alway be true
				else
				{
					if (helper.DataHelper.HasNext(ds) && !isRepeatUnlimited)
					{
						hasNext = true;
					}
					else
					{
						hasNext = false;
					}
					if (isHeadOrSubHead && !hasNext)
					{
						forceFinishMultiplePage = true;
					}
					else
					{
						helper.DataHelper.Next(ds);
					}
				}

				// With a next record, the group-end level is computed for the new position;
				// without one, 0 marks the data as ended.
				if (hasNext)
				{
					int tempLevel = groupRuntimeValue.getLevelOfGroupEnd(helper, ds);
					gridExecuteContext.setLevelOfGroupEnd(tempLevel);
				}
				else
				{
					gridExecuteContext.setLevelOfGroupEnd(0);
				}
				
				//copy of use
				executedTimes++;

				// Only repeatTimes 0 loops; a positive count or -1 makes a single execution per
				// call.
				if (repeatTimes == 0 && hasNext && !forceFinishMultiplePage)
				{
					keepExecuting = true;
				}
				else
				{
					keepExecuting = false;
				}
			}
			while (keepExecuting);
			
			// The loop finished without running out of space, so the saved minimum loop count is
			// cleared.
			if (minLoopTimes > 0) {
				//remove data for the grid.
				detailRow.GetContext().putExt(ExtProp_DetailRowMinLoopTimes, null);
			}

			//Any kind of the following three conditions will let this method return.
			// 1."last return before this line" is impossible for paginating never get to this line.
			// 2.generate only one detailRow with repeatTimes == 0 and there is no next record.
			// 3.executedTimes times has exceeded.
			return repeatTimes > 0;

		}

		/// <summary>
		/// Temporarily installs a DataHelperWrapper over ds in the helper, asks groupRuntimeValue
		/// for the group-end level, then restores the helper; Exchange and UnExchange must stay
		/// paired.
		/// </summary>
		private static int getPropheticGroupEnd(IWidgetExecuteHelper helper, GroupRuntimeValue groupRuntimeValue, string ds)
		{
			//Must be NESTED DataHelperExchanger.
			DataHelperExchanger dataHelperExchanger = new DataHelperExchanger();
			DataHelperWrapper wrappedProphetic = new DataHelperWrapper(helper, false, ds);
			//Push up prophetic DataHelperWrapper.
			dataHelperExchanger.Exchange(helper, wrappedProphetic);
			int propheticLevelOfGroupEnd = groupRuntimeValue.getLevelOfGroupEnd(helper, ds);
			//Pop up prophetic DataHelperWrapper.		
			dataHelperExchanger.UnExchange();
			
			return propheticLevelOfGroupEnd;
		}
		
		//After copy the PWSimpleDetailRow,this method will execute the copy only.
		//Important! If this method is not static,the addedY will increasing all the time.
		private static AbstractPWSimpleDataGridRow executeRow(
			IWidgetExecuteHelper helper, 
			PWSimpleDataGrid grid, 
			PWSimpleDataGrid outputGrid, 
			AbstractPWSimpleDataGridRow row, 
			bool isBlankRow, 
			bool isGrow, 
			int maxHeightToAdjust, 
			bool isMerged)
		{
			//copy will deep copy, so the changed of the new object will not effect the orignal
			AbstractPWSimpleDataGridRow worker = (AbstractPWSimpleDataGridRow)row.Copy();
			// Executes a copy of a design row cell by cell into a worker. It records the design
			// index and runs the pre script. Each cell gets a context with its size, stat sets and
			// group level. Height-adjusting rows then have their cell heights evened out, or
			// handle a cell that did not fit, before the post script runs.
			worker.setFromDesignIdx(outputGrid.getIndexOfRow(row));
			
			worker.GetContext().putExt("gridContext", grid.GetContext());

			helper.RunScript(worker, IWidgetExecuteHelperConst.ScriptType_Pre);

			bool colAdjustBreak = false;
			int colRestoreTo = 0;
			// Starts at the design height and grows to the tallest executed cell when the row
			// adjusts height.
			int hightGap = row.getHeight();
			int cellIdx = 0;
			int cellCount = row.getCellCount();
			for (; cellIdx < cellCount; cellIdx++)
			{
				/*在新增一行时获取单元格引用关系*/
				int rowIdx = worker.getFromDesignIdx();
				PWSimpleDataGridCell cell = row.getCell(cellIdx);
				// A refer cell redirects execution to another design cell; its row becomes rowIdx
				// for the merge lookup, and its outputed-when-adjust flag is reset.
				if (cell.getReferCell() != null)
				{
					int referRow = cell.getReferCell().getRow();
					int referCol = cell.getReferCell().getCol();
					cell = outputGrid.getRow(referRow).getCell(referCol);
					rowIdx = referRow;
					((CellExecuteContext)cell.GetContext()).setOutputedWhenAdjustHeight(false);
				}
				/*获取结束*/

				bool isAdjustHeight = false;
				int widthToAdjust = 0, heightToAdjust = 0;
				// A merged cell takes its width from the whole block but keeps the row's own
				// height; no block info leaves a null cell in that slot.
				if (cell.isBeMerged())
				{
					//Postion
					object[] infos = grid.getMergeInfos(rowIdx, cellIdx, isGrow);
					if (infos == null)
					{
						//is not merged cell.
						worker.addCell(null);
						continue;
					}
					widthToAdjust = ((Size)infos[1]).Width;
					heightToAdjust = row.getHeight();
					isAdjustHeight = (bool)row.isAdjustHeight();
				}
				else
				{
					widthToAdjust = outputGrid.getOutputColumn(cellIdx).getWidth();
					heightToAdjust = row.getHeight();
					isAdjustHeight = (bool)row.isAdjustHeight();
				}
				//The data-set of cell is the same as of this grid.
				//Used the data-set of this grid as an context paramater.
				cell.setDatasource(outputGrid.getDatasource());
				SimpleGridExecuteContext outputGridExecuteContext = outputGrid.getGridExecuteContext();
				CellExecuteContext ctx = (CellExecuteContext)cell.GetContext();
				ctx.setAdjustHeight(isAdjustHeight);
				ctx.setMaxHeightToAdjust(maxHeightToAdjust);
				ctx.setContainerHeight(heightToAdjust);
				ctx.setContainerWidth(widthToAdjust);
				ctx.setOwner(outputGridExecuteContext.getOwner());
				//For save outputed parent.
				ctx.setOutputedParent(R1PrintEngine.CreateOutputedParent(outputGrid.GetOutputedParent(), outputGrid));
				//for the calculating of statistic value.
				//grid means the design time object.
				//outputGrid means the execute time object.

				//Inherit statSet from grid execute context.
				int groupLevel = row.getGroupLevel();
				// Stat, computed and backward-forward sets come from the output grid's context, so
				// every cell adds into the same shared sets.
				ctx.setStatSet(outputGridExecuteContext.getStatSet());
				ctx.setComputedSet(outputGridExecuteContext.getComputedSet());
				ctx.setBackwardForwardCache(outputGridExecuteContext.getBackwardForwardCache());
				ctx.setLevel(groupLevel);
				
				//for the calculating of <#doGroupLoop(level)>
				ctx.setBlankRow(isBlankRow);
				ctx.setLevelOfGroupEnd(outputGridExecuteContext.getLevelOfGroupEnd());
				
				//Group page number...
				GroupPageNumberManager groupPageNumberManager = outputGridExecuteContext.getGroupPageNumberManager();
				// The page-number manager's current level and waiting key are set before each cell
				// executes, so the cell registers under this grid and level.
				groupPageNumberManager.setCurrentLevel(groupLevel);
				groupPageNumberManager.setCurrentWaitingKey(groupPageNumberManager.createWaitingKey(grid, groupLevel));
				ctx.setGroupPageNumberManager(groupPageNumberManager);
				
				//current value can adjust height but is not allowed.
				if ( isAdjustHeight )
				{
					ctx.SetPictureNotAdjustHeight( row.GetPicturNotAdjustHeight() );
				}
				
				cell.IsMergedData = isMerged;
				PWSimpleDataGridCell newCell = (PWSimpleDataGridCell)cell.Execute(helper);
				
				worker.addCell(newCell);
				if ((bool)row.isAdjustHeight())
				{
					// The output text "ThrowAway" stops execution of the remaining cells and
					// records where it stopped.
					if (newCell.getOutputText() == "ThrowAway")
					{
						colAdjustBreak = true;
						colRestoreTo = cellIdx;
						break;
					}
					
					if (hightGap < newCell.Rectangle.Height)
					{
						hightGap = newCell.Rectangle.Height;
					}
					if (cell.isRemainContent())
					{
						worker.setRemainContent(true);
					}
				}
			}

			//result worker the same as below
			if ((bool)worker.isAdjustHeight())
			{
				// When a cell was thrown away, each earlier cell's text is put before its peer's
				// text and the peer is marked as remaining. The worker takes the full height limit
				// and is marked as remaining content.
				if (colAdjustBreak)
				{
					cellIdx = 0;
					for (; cellIdx < colRestoreTo; cellIdx++)
					{
						PWSimpleDataGridCell tempCell = (PWSimpleDataGridCell)worker.getCell(cellIdx);
						if (tempCell != null)
						{
							PWSimpleDataGridCell cell = (PWSimpleDataGridCell)tempCell.getPeer();
							string tempCellText = tempCell.getOutputText();
							string cellText = cell.getOutputText();
							cell.setOutputText((tempCellText == null ? "" : tempCellText) + (cellText == null ? "" : cellText));
							cell.setRemainContent(true);
							
							((CellExecuteContext)cell.GetContext()).setOutputedWhenAdjustHeight(false);
						}
					}
					worker.setHeight(maxHeightToAdjust);
					worker.setRemainContent(true);
				}
				else
				{
					// When nothing remains, the outputed-when-adjust flag is reset on every design
					// cell.
					if (!worker.isRemainContent())
					{
						cellIdx = 0;
						cellCount = row.getCellCount();
						for (; cellIdx < cellCount; cellIdx++)
						{
							PWSimpleDataGridCell cell = row.getCell(cellIdx); ;
							CellExecuteContext ctx = (CellExecuteContext)cell.GetContext();
							ctx.setOutputedWhenAdjustHeight(false);
						}
					}
					
					// Every cell is stretched to hightGap; e.g. with a gap of 40, a cell 25 high
					// grows by 15 and passes that delta to its children.
					worker.setHeight(hightGap);
					
					cellIdx = 0;
					cellCount = worker.getCellCount();
					for (; cellIdx < cellCount; cellIdx++)
					{
						PWSimpleDataGridCell tempCell = (PWSimpleDataGridCell)worker.getCell(cellIdx);
						if (tempCell != null)
						{
							int deltaHeight = hightGap - tempCell.Rectangle.Height;
							if (deltaHeight != 0)
							{
								tempCell.Rectangle = new Rectangle(
									tempCell.Rectangle.Location,
									new Size(tempCell.Rectangle.Width, hightGap));
								tempCell.RecursionChildrenFill(false, 0, true, deltaHeight);
							}
						}
					}
				}
			}

			helper.MarkOutputId(worker);
			helper.RunScript(worker, IWidgetExecuteHelperConst.ScriptType_Post);
			return worker; //just can be one row, otherwise it's a recursion for after-math statistic
		}

		private void calculateMerge()
		{
			// Each block's top-left output cell is resized to the summed output heights and
			// widths, skipping rows or columns past the output. E.g. rows 20+25 and columns 50+60
			// turn a 50x20 cell into 110x45, with deltas 60 and 25 passed down.
			IList mergeBlocks = this.getMergeBlocks();
			for (int mIdx = mergeBlocks.Count - 1; mIdx >= 0; mIdx--)
			{
				MergeBlock mergeBlock = (MergeBlock)mergeBlocks[mIdx];
				if (mergeBlock == null)
				{
					continue;
				}
				
				int totalHeight = 0, totalWidth = 0;
				for (int rowIdx = mergeBlock.getTop(); rowIdx <= mergeBlock.getBottom(); rowIdx++)
				{
					AbstractPWSimpleDataGridRow row = this.getOutputRow(rowIdx);
					if (row == null)
					{
						continue;
					}
					else
					{
						totalHeight += row.getHeight();
					}
				}
				
				for (int colIdx = mergeBlock.getLeft(); colIdx <= mergeBlock.getRight(); colIdx++)
				{
					PWSimpleDataGridColumn column = this.getOutputColumn(colIdx);
					if (column == null)
					{
						continue;
					}
					else
					{
						totalWidth += this.getOutputColumn(colIdx).getWidth();
					}
				}
				
				AbstractPWSimpleDataGridRow sampleRow = this.getOutputRow(mergeBlock.getTop());
				if (sampleRow == null)
				{
					continue;
				}
				else
				{
					PWSimpleDataGridCell sampleCell = sampleRow.getCell(mergeBlock.getLeft());
					if (sampleCell == null)
					{
						continue;
					}
					else
					{
						//evert cell rectangle must handle inner element
						Rectangle rectangle = sampleCell.Rectangle;
						int deltaWidth = totalWidth - rectangle.Width;
						int deltaHeight = totalHeight - rectangle.Height;
						bool isDealHorizontal = false;
						if (deltaWidth != 0)
						{
							rectangle.Width = totalWidth;
							isDealHorizontal = true;
						}
						
						bool isDealVeritical = false;
						if (deltaHeight != 0)
						{
							rectangle.Height = totalHeight;
							isDealVeritical = true;
						}
						
						sampleCell.Rectangle = rectangle;
						
						//the row lines, merge block, to who? to row[0].cell[0], or the merge block
						if (isDealHorizontal || isDealVeritical)
						{
							sampleCell.RecursionChildrenFill(isDealHorizontal, deltaWidth, isDealVeritical, deltaHeight);
						}
					}
				}
			}
		}

		public override void RecursionChildrenFill(bool isDealHorizontal, int deltaHorizontal, bool isDealVertical, int deltaVertical)
		{
			IList outputRows = this.getOutputRows();
			IList outputCols = this.getOutputColumns();
			
			int rowsCount = outputRows.Count;
			int colsCount = outputCols.Count;
			
			// Spreads a delta over rows and columns, rounding half up, and gives the remainder to
			// the last row or column so the totals match. E.g. 10 over 3 rows gives 3, 3 and 4.
			// Column widths change only once, on row 0.
			int deltaHorizontalSpan = (int)(((float)deltaHorizontal / colsCount) + 0.5);
			int deltaVerticalSpan = (int)(((float)deltaVertical / rowsCount) + 0.5);
			
			for (int rowIndex = 0; rowIndex < rowsCount; rowIndex++)
			{
				int dv = deltaVerticalSpan;
				if (rowIndex == rowsCount - 1)
				{
					dv = deltaVertical - deltaVerticalSpan * (rowsCount - 1);
				}
				
				AbstractPWSimpleDataGridRow row = (AbstractPWSimpleDataGridRow)outputRows[rowIndex];
				if (isDealVertical)
				{
					row.setHeight(row.getHeight() + dv);
				}
				for (int colIndex = 0; colIndex < colsCount; colIndex++)
				{
					int dh = deltaHorizontalSpan;
					if (colIndex == colsCount - 1)
					{
						dh = deltaHorizontal - deltaHorizontalSpan * (colsCount - 1);
					}
					
					if (rowIndex == 0 && isDealHorizontal)
					{
						PWSimpleDataGridColumn column = (PWSimpleDataGridColumn)outputCols[colIndex];
						column.setWidth(column.getWidth() + dh);
					}
					
					PWSimpleDataGridCell cell = row.getCell(colIndex);
					if (cell != null)
					{
						Rectangle rect = cell.Rectangle;
						if (isDealHorizontal)
						{
							rect.Width += dh;
						}
						if (isDealVertical)
						{
							rect.Height += dv;
						}
						cell.Rectangle = rect;
						cell.RecursionChildrenFill(isDealHorizontal, dh, isDealVertical, dv);
					}
				}
			}
		}

		/// <summary>
		/// Fields resolve against this grid's own datasource.
		/// </summary>
		public override Object GetFieldValue(String field)
		{
			return getFieldValue(getDatasource(), field);
		}
		
		/// <summary>
		/// this method is used to suspend execution
		/// </summary>
		public void secondBirth()
		{
			// Only records the request on the execution context; the context acts on it.
			getGridExecuteContext().requestSecondBirth();
		}

		/// <summary>
		/// this method is used to to resume execution from suspence
		/// </summary>
		public void relive()
		{
			getGridExecuteContext().requestRelive();
		}
		
		/// <summary>
		/// Not applied to height-adjusting grids. If any output row sets sinkToBottom, the grid
		/// stores the leftover height: container height minus Y minus the summed row heights. E.g.
		/// 800 - 100 - 500 stores 200.
		/// </summary>
		private void checkSinkToBottom()
		{
			//Adjust height does not support this.
			if (GetContext().isAdjustHeight())
			{
				return;
			}

			int heights = 0;
			bool existSinkToBottom = false;
			IList outputRows = getOutputRows();
			for (int i = outputRows.Count - 1; i >= 0; i--)
			{
				AbstractPWSimpleDataGridRow outputRow = (AbstractPWSimpleDataGridRow)outputRows[i];
				heights += outputRow.getHeight();
				
				if (outputRow.getExtProps().getBoolean(ExtProp_SinkToBottom, false))
				{
					existSinkToBottom = true;
				}
			}
			
			if (existSinkToBottom)
			{
				int delta = GetContext().getContainerHeight() - this.Rectangle.Y - heights;
				getExtProps().put(ExtProp_SinkToBottom, delta);
			}
		}
		
		/// <summary>
		/// Scratch state for one Executing pass, passed into executeDetailRows: the Y consumed so
		/// far, whether a detail row was output or hidden, and whether content remains.
		/// </summary>
		private class	AuxExecuteDetail
		{
			private int _addedY = 0;
			private bool _isDetailOutputed = false;
			private bool _isRemainContent = false;
			
			public int getAddedY()
			{
				return _addedY;
			}

			public void setAddedY(int y)
			{
				_addedY = y;
			}

			public bool isDetailOutputed()
			{
				return _isDetailOutputed;
			}

			public void setDetailOutputed(bool isDetailOutputed)
			{
				_isDetailOutputed = isDetailOutputed;
			}

			public bool isRemainContent()
			{
				return _isRemainContent;
			}

			public void setRemainContent(bool isRemainContent)
			{
				_isRemainContent = isRemainContent;
			}
		}
		
		/// <summary>
		/// Ext-prop key under which the remaining minimum loop count is stored in a detail row's
		/// context.
		/// </summary>
		private const String ExtProp_DetailRowMinLoopTimes = "minLoopTimes";
		public const String ExtProp_SinkToBottom = "sinkToBottom";
	}
}
