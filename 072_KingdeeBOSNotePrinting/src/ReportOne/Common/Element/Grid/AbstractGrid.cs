/*
 * Models a report grid as two parallel lists: rows, each holding one cell per column, and columns,
 * which carry the widths. Inserting or removing a row or column updates both lists and then calls
 * MergeUtil, so merge blocks follow the new indexes. Every position and size is found by adding up
 * each row's getFeatHeight and each column's getFeatWidth, starting from getOffsetX/getOffsetY.
 * Mouse work happens in order. mouseMoved hit-tests the pointer and stores an operation code and a
 * target line index in _gridMouseOperateState. mouseDragged and mouseReleased then read that state
 * to draw the moving line and commit the new sizes. getSelection(Point) also reads it to pick a
 * whole row or column.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge;

using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.MouseOperate;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;

using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Ruler;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Undo;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer.Operation;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer.Selection;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model;
using Kingdee.BOS.Resource;


namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid
{
	/// <summary>
	/// The grid stays rectangular: each row has exactly getColumnsCount() cells, and cell j of a
	/// row belongs to column j. Subclasses supply the factory and the minimum sizes that rows and
	/// columns may shrink to.
	/// </summary>
	public abstract class AbstractGrid : AbstractReportObject, ICompositeObject, IMouseOperate
	{
		/// <summary>
		/// Operation codes that mouseMoved stores through setOperate. OperateNone is stored
		/// whenever the pointer is over no header edge and no grid line.
		/// </summary>
		private const int OperateNone = 0;

		private const int OperateColumnLine = 16;

		private const int OperateRowLine = 32;

		private const int OperateSelectRow = 48;

		private const int OperateSelectColumn = 64;

		/// <summary>
		/// A new grid has no rows and no columns. Each row is given its cells by the factory when
		/// it is created.
		/// </summary>
		public AbstractGrid()
		{
			this._rows = new ArrayList();
			this._columns = new ArrayList();
		}

		/// <summary>
		/// Used by createRow and createColumn to build new elements. Rows are built with the
		/// current column count so they fit the grid.
		/// </summary>
		protected abstract IGridsFactory getGridsFactory();

		/// <summary>
		/// getDelta calls this with the index of the row above the dragged line. The result is in
		/// lom and is converted to pixels as the most that row may shrink.
		/// </summary>
		protected abstract int getRowChildrenMinRemain(int rowIdx);

		/// <summary>
		/// The column counterpart of getRowChildrenMinRemain, called by getDelta with the index of
		/// the column left of the dragged line.
		/// </summary>
		protected abstract int getColumnChildrenMinRemain(int colIdx);

		/// <summary>
		/// Total displayed height of all rows, not including getOffsetY. It is 0 for a grid with no
		/// rows.
		/// </summary>
		public virtual int getFeatHeight()
		{
			int num = 0;
			for (int i = 0; i < this.getRowsCount(); i++)
			{
				num += this.getRow(i).getFeatHeight();
			}

			return num;
		}

		public virtual int getFeatWidth()
		{
			int num = 0;
			for (int i = 0; i < this.getColumnsCount(); i++)
			{
				num += this.getColumn(i).getFeatWidth();
			}

			return num;
		}

		/// <summary>
		/// rowIndex may equal the row count, which appends. Any other index outside 0..count
		/// returns null instead of throwing.
		/// </summary>
		public virtual AbstractRow insertRow(int type, int rowIndex)
		{
			if (rowIndex < 0 || rowIndex > this._rows.Count)
			{
				return null;
			}

			return this.createRow(type, rowIndex);
		}

		public virtual AbstractRow addRow(int type)
		{
			return this.createRow(type, this._rows.Count);
		}

		/// <summary>
		/// The factory builds the row with one cell per existing column, and it gets a default
		/// height of 50 lom. MergeUtil runs after the list insert, so it sees the new row already
		/// at rowIndex.
		/// </summary>
		protected virtual AbstractRow createRow(int type, int rowIndex)
		{
			AbstractRow row = this.getGridsFactory().createRow(type, this._columns.Count);
			row.setHeightLom(50);
			this._rows.Insert(rowIndex, row);
			MergeUtil.adjustInserRow(this, rowIndex);
			return row;
		}


		/// <summary>
		/// A row built elsewhere is accepted only if its cell count matches the column count and
		/// idx is in 0..count. Otherwise false is returned and nothing changes. Merge blocks on its
		/// cells are cleared so that none of them claims a span in this grid before MergeUtil
		/// adjusts the existing blocks.
		/// </summary>
		public virtual bool insertRow(AbstractRow row, int idx)
		{
			if (row.getCellCount() != this.getColumnsCount() || idx < 0 || idx > this.getRowsCount())
			{
				return false;
			}

			for (int i = 0; i < row.getCellCount(); i++)
			{
				row.getCell(i).setMergeBlock(null);
			}

			this._rows.Insert(idx, row);
			MergeUtil.adjustInserRow(this, idx);

			return true;
		}

		/// <summary>
		/// The index is read before removal, because once the row is removed IndexOf can no longer
		/// report it. MergeUtil needs the old position.
		/// </summary>
		public virtual bool removeRow(AbstractRow row)
		{
			int indexOfRow = this.getIndexOfRow(row);
			this.getRows().Remove(row);
			bool rowRemoved = true;
			if (rowRemoved)
			{
				MergeUtil.adjustDeleteRow(this, indexOfRow);
			}

			return rowRemoved;
		}

		/// <summary>
		/// A negative index gives null. An index at or past the row count throws from the ArrayList
		/// indexer.
		/// </summary>
		public virtual AbstractRow getRow(int rowIndex)
		{
			if (rowIndex >= 0)
			{
				return (AbstractRow) this._rows[rowIndex];
			}

			return null;
		}

		IList getRows()
		{
			return this._rows;
		}

		public virtual int getRowsCount()
		{
			return this.getRows().Count;
		}


		public virtual AbstractColumn addColumn()
		{
			return this.createColumn(this._columns.Count);
		}

		public virtual AbstractColumn insertColumn(int colIndex)
		{
			if (colIndex < 0 || colIndex > this._columns.Count)
			{
				return null;
			}

			return this.createColumn(colIndex);
		}

		/// <summary>
		/// The new column gets a default width of 40 lom. A cell is inserted at colIndex in every
		/// existing row, which keeps the grid rectangular before MergeUtil adjusts the blocks.
		/// </summary>
		AbstractColumn createColumn(int colIndex)
		{
			AbstractColumn column = getGridsFactory().createColumn();
			column.setWidthLom(40);
			this._columns.Insert(colIndex, column);
			for (int i = 0; i < this.getRowsCount(); i++)
			{
				this.getRow(i).insertCell(colIndex);
			}

			MergeUtil.adjustInserCol(this, colIndex);
			return column;
		}

		/// <summary>
		/// The column's old index is read before removal and then used to drop the matching cell
		/// from every row, keeping rows and columns aligned.
		/// </summary>
		public bool removeColumn(AbstractColumn col)
		{
			int indexOfColumn = this.getIndexOfColumn(col);
			this.getColumns().Remove(col);
			bool columnRemoved = true;
			if (columnRemoved)
			{
				for (int i = 0; i < this.getRowsCount(); i++)
				{
					this.getRow(i).removeCell(indexOfColumn);
				}

				MergeUtil.adjustDeleteCol(this, indexOfColumn);
			}

			return columnRemoved;
		}

		/// <summary>
		/// Empties both lists at once, without going through MergeUtil. Afterwards both counts are
		/// 0.
		/// </summary>
		public virtual void removeAllCell()
		{
			this.getColumns().Clear();
			this.getRows().Clear();
		}

		public virtual AbstractColumn getColumn(int colIndex)
		{
			if (colIndex >= 0)
			{
				return (AbstractColumn) this._columns[colIndex];
			}

			return null;
		}

		IList getColumns()
		{
			return this._columns;
		}

		public virtual int getColumnsCount()
		{
			return this.getColumns().Count;
		}

		/// <summary>
		/// Finds the row whose band holds the given y by adding row heights from getOffsetY.
		/// Example: offset 0 and heights 20 and 30 give row 0 for y 0–19 and row 1 for y 20–49. y
		/// 50 or more, or a negative y, gives -1.
		/// </summary>
		int getIndexOfRowByPoint(int pixelYAtGrid)
		{
			if (pixelYAtGrid < 0)
			{
				return -1;
			}

			int num = this.getOffsetY();
			int i = 0;
			int rowsCount = this.getRowsCount();
			while (i < rowsCount)
			{
				num += this.getRow(i).getFeatHeight();
				if (pixelYAtGrid < num)
				{
					return i;
				}

				i++;
			}

			return -1;
		}

		/// <summary>
		/// Same scan as getIndexOfRowByPoint, but over column widths from getOffsetX. Example:
		/// widths 40 and 60 put x 45 in column 1.
		/// </summary>
		protected virtual int getIndexOfColumnByPoint(int pixelXAtGrid)
		{
			if (pixelXAtGrid < 0)
			{
				return -1;
			}

			int num = this.getOffsetX();
			int i = 0;
			int columnsCount = this.getColumnsCount();
			while (i < columnsCount)
			{
				num += this.getColumn(i).getFeatWidth();
				if (pixelXAtGrid < num)
				{
					return i;
				}

				i++;
			}

			return -1;
		}

		/// <summary>
		/// The returned Point holds the row index in X and the column index in Y, the reverse of
		/// screen x/y. Callers such as getSubElementRectangle and getSelection read it that way. A
		/// cell not in the grid gives (-1, -1).
		/// </summary>
		public virtual Point getIndexOfCell(AbstractCell cell)
		{
			int i = 0;
			int rowsCount = this.getRowsCount();
			while (i < rowsCount)
			{
				int num = this.getRow(i).getCells().IndexOf(cell);
				if (num >= 0)
				{
					return new Point(i, num);
				}

				i++;
			}

			return new Point(-1, -1);
		}

		public virtual int getIndexOfRow(AbstractRow row)
		{
			return this.getRows().IndexOf(row);
		}

		public virtual int getIndexOfColumn(AbstractColumn col)
		{
			return this.getColumns().IndexOf(col);
		}

		public virtual AbstractCell getCell(int rowIndex, int colIndex)
		{
			return this.getRow(rowIndex).getCell(colIndex);
		}

		/// <summary>
		/// Looks for a style first on the cell, then on its row, then on its column, and last on
		/// the grid itself. The first one that is not null wins.
		/// </summary>
		public virtual Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style getCellStyle(int rowIndex, int colIndex)
		{
			Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style style = this.getCell(rowIndex, colIndex).GetStyle();
			if (style == null)
			{
				style = this.getRow(rowIndex).GetStyle();
				if (style == null)
				{
					style = this.getColumn(colIndex).GetStyle();
					if (style == null)
					{
						style = this.GetStyle();
					}
				}
			}

			return style;
		}

		/// <summary>
		/// Works out the element's grid-local top-left. The index Point (row in X, column in Y)
		/// says how many row heights and column widths to add before the offsets. Example: a cell
		/// at row 2, column 1, with row heights 20 and 30 and first column width 40, gives (40,
		/// 50). For a row the x part stays at getOffsetX; for a column the y part stays at
		/// getOffsetY.
		/// </summary>
		public virtual Point getRelativePosition(IElement ele)
		{
			int columnsWidth = 0;
			int rowsHeight = 0;
			Point point = new Point(0, 0);
			bool flag = ele is AbstractCell;
			if (flag)
			{
				point = this.getIndexOfCell((AbstractCell) ele);
			}
			else
			{
				flag = (ele is AbstractRow);
				if (flag)
				{
					point.X = this.getIndexOfRow((AbstractRow) ele);
				}
				else
				{
					flag = (ele is AbstractColumn);
					if (flag)
					{
						point.Y = this.getIndexOfColumn((AbstractColumn) ele);
					}
				}
			}

			for (int i = 0; i < point.X; i++)
			{
				rowsHeight += this.getRow(i).getFeatHeight();
			}

			for (int j = 0; j < point.Y; j++)
			{
				columnsWidth += this.getColumn(j).getFeatWidth();
			}

			return new Point(columnsWidth + this.getOffsetX(), rowsHeight + this.getOffsetY());
		}

		/// <summary>
		/// Builds the element's grid-local rectangle. The first cell of a merge block spans the
		/// whole block. Any other cell, including one covered by a block, gets its own column width
		/// and row height. A row spans the full grid width, a column spans the full grid height,
		/// and any other element gives an empty rectangle.
		/// </summary>
		public virtual Rectangle getSubElementRectangle(IElement ele)
		{
			Rectangle result = default(Rectangle);
			Point relativePosition = this.getRelativePosition(ele);
			bool flag = ele is AbstractCell;
			if (flag)
			{
				Point indexOfCell = this.getIndexOfCell((AbstractCell) ele);
				result.X = relativePosition.X;
				result.Y = relativePosition.Y;
				MergeBlock mergeBlock = ((AbstractCell) ele).getMergeBlock();
				if (mergeBlock != null && mergeBlock.isFirstCell(indexOfCell.X, indexOfCell.Y))
				{
					result.Width = mergeBlock.getBlockWidth(this);
					result.Height = mergeBlock.getBlockHeight(this);
				}
				else
				{
					result.Width = this.getColumn(indexOfCell.Y).getFeatWidth();
					result.Height = this.getRow(indexOfCell.X).getFeatHeight();
				}
			}
			else
			{
				flag = (ele is AbstractRow);
				if (flag)
				{
					int indexOfRow = this.getIndexOfRow((AbstractRow) ele);
					result.X = this.getOffsetX();
					result.Y = relativePosition.Y;
					result.Width = this.getFeatWidth();
					result.Height = this.getRow(indexOfRow).getFeatHeight();
				}
				else
				{
					flag = (ele is AbstractColumn);
					if (flag)
					{
						int indexOfColumn = this.getIndexOfColumn((AbstractColumn) ele);
						result.X = relativePosition.X;
						result.Y = this.getOffsetY();
						result.Width = this.getColumn(indexOfColumn).getFeatWidth();
						result.Height = this.getFeatHeight();
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Lists the cells row by row, left to right within each row.
		/// </summary>
		protected virtual ArrayList getCellsList()
		{
			ArrayList arrayList = new ArrayList();
			int i = 0;
			int rowsCount = this.getRowsCount();
			while (i < rowsCount)
			{
				int j = 0;
				int columnsCount = this.getColumnsCount();
				while (j < columnsCount)
				{
					arrayList.Add(this.getRow(i).getCell(j));
					j++;
				}

				i++;
			}

			return arrayList;
		}

		/// <summary>
		/// Only cells count as visible sub-elements. Rows and columns are left out.
		/// </summary>
		public virtual IElement[] getViewSubElements()
		{
			return (IElement[]) this.getCellsList().ToArray(typeof(IElement));
		}

		/// <summary>
		/// Puts all cells first, in row-major order, then every row, then every column.
		/// </summary>
		public virtual IElement[] getAllSubElements()
		{
			ArrayList cellsList = this.getCellsList();
			int i = 0;
			int rowsCount = this.getRowsCount();
			while (i < rowsCount)
			{
				cellsList.Add(this.getRow(i));
				i++;
			}

			i = 0;
			int columnsCount = this.getColumnsCount();
			while (i < columnsCount)
			{
				cellsList.Add(this.getColumn(i));
				i++;
			}

			return (IElement[]) cellsList.ToArray(typeof(IElement));
		}

		/// <summary>
		/// For a row, returns its own cells. For a column, gathers the cell at that column index
		/// from each row, top to bottom. A column not in this grid, or any other element, gives
		/// null.
		/// </summary>
		public virtual IElement[] getSubSubElements(IElement ele)
		{
			bool isTrue = ele is AbstractRow;
			IElement[] result;
			if (isTrue)
			{
				result = (IElement[]) (((AbstractRow) ele).getCells()).ToArray(typeof(IElement));
			}
			else
			{
				isTrue = (ele is AbstractColumn);
				if (isTrue)
				{
					int indexOfColumn = this.getIndexOfColumn((AbstractColumn) ele);
					isTrue = (indexOfColumn >= 0);
					if (isTrue)
					{
						int rowsCount = this.getRowsCount();
						IElement[] array = new IElement[rowsCount];
						for (int i = 0; i < rowsCount; i++)
						{
							array[i] = this.getRow(i).getCell(indexOfColumn);
						}

						return array;
					}
				}

				result = null;
			}

			return result;
		}

		/// <summary>
		/// A cell's path runs grid, row, cell, so its column is not on the path. Rows and columns
		/// hang directly under the grid. For any other element the result is null.
		/// </summary>
		public virtual ElementPath makeElementPath(IElement ele)
		{
			bool flag = ele is AbstractCell;
			ElementPath result;
			if (flag)
			{
				Point indexOfCell = this.getIndexOfCell((AbstractCell) ele);
				result = new ElementPath(new object[]
				{
					this,
					this.getRow(indexOfCell.X),
					ele
				});
			}
			else
			{
				flag = (ele is AbstractRow);
				if (flag)
				{
					result = new ElementPath(new object[]
					{
						this,
						ele
					});
				}
				else
				{
					flag = (ele is AbstractColumn);
					if (flag)
					{
						result = new ElementPath(new object[]
						{
							this,
							ele
						});
					}
					else
					{
						result = null;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Turns the page point into grid-local coordinates by subtracting the grid's page origin.
		/// The tests are strict, so a point exactly on the sub-element's edge counts as outside.
		/// </summary>
		public virtual bool isPointInSubElement(IElement ele, Point ptAtPage)
		{
			Point point = new Point(ptAtPage.X, ptAtPage.Y);
			Point gridOrigin = ContainerUtil.getPointAtPage(this);
			point.Offset(-gridOrigin.X, -gridOrigin.Y);
			Rectangle subElementRectangle = this.getSubElementRectangle(ele);
			int subElementRight = subElementRectangle.X + subElementRectangle.Width;
			int subElementBottom = subElementRectangle.Y + subElementRectangle.Height;
			return point.X > subElementRectangle.X && point.X < subElementRight && point.Y > subElementRectangle.Y && point.Y < subElementBottom;
		}

		public IMouseOperateState getMouseOperateState()
		{
			return this._gridMouseOperateState;
		}


		/// <summary>
		/// All mouse hit tests go through this, passing a tolerance argument of 3 to
		/// Util.isNearEnough.
		/// </summary>
		protected virtual bool isNearEnough(int value, int target)
		{
			return ReportOne.Common.Utils.Util.isNearEnough(value, target, 3);
		}

		public virtual bool mouseMoved(MouseEventArgs evt, Point ptAtPage)
		{
			Point point = ContainerUtil.getPointAtPage(this);
			Point gridPoint = ptAtPage;
			gridPoint.Offset(-point.X, -point.Y);
			bool flag = this.isNearEnough(gridPoint.X, 0);
			if (flag)
			{
				int indexOfRowByPoint = this.getIndexOfRowByPoint(gridPoint.Y);
				if (indexOfRowByPoint >= 0)
				{
					this._gridMouseOperateState.setOperate(OperateSelectRow);
					this._gridMouseOperateState.setTargetLineIdx(indexOfRowByPoint);
					return true;
				}
			}

			flag = this.isNearEnough(gridPoint.Y, 0);
			if (flag)
			{
				int indexOfColumnByPoint = this.getIndexOfColumnByPoint(gridPoint.X);
				if (indexOfColumnByPoint >= 0)
				{
					this._gridMouseOperateState.setOperate(OperateSelectColumn);
					this._gridMouseOperateState.setTargetLineIdx(indexOfColumnByPoint);
					return true;
				}
			}

			// The Ctrl state is read from the keyboard at the moment of the move, not from the
			// event arguments.
			bool ctrlDown = (Control.ModifierKeys & Keys.Control) != Keys.None;
			// Column lines are only tested while y lies inside the rows' span, which is limited to
			// the element's own height.
			flag = (gridPoint.Y < Math.Min(this.getOffsetY() + this.getFeatHeight(), this.getHeight()) && gridPoint.Y > 0);
			if (flag)
			{
				int columnLineX = this.getOffsetX();
				int columnLines = this.getColumnsCount();
				// In keep-size mode the last line is not offered, because moving it would need a
				// column to its right to give up width.
				if (this.isKeepParentSize(true, ctrlDown))
				{
					columnLines--;
				}

				for (int i = 0; i < columnLines; i++)
				{
					columnLineX += this.getColumn(i).getFeatWidth();
					if (this.isNearEnough(gridPoint.X, columnLineX))
					{
						this._gridMouseOperateState.setOperate(OperateColumnLine);
						this._gridMouseOperateState.setTargetLineIdx(i + 1);
						return true;
					}
				}
			}

			// Row lines are tested only while x lies inside the columns' span, limited to the
			// element's width. In keep-size mode the last row line is left out, for the same
			// reason as columns.
			flag = (gridPoint.X < Math.Min(this.getOffsetX() + this.getFeatWidth(), this.getWidth()) && gridPoint.X > 0);
			if (flag)
			{
				int rowLineY = this.getOffsetY();
				int rowLines = this.getRowsCount();
				if (this.isKeepParentSize(false, ctrlDown))
				{
					rowLines--;
				}

				for (int j = 0; j < rowLines; j++)
				{
					rowLineY += this.getRow(j).getFeatHeight();
					if (this.isNearEnough(gridPoint.Y, rowLineY))
					{
						this._gridMouseOperateState.setOperate(OperateRowLine);
						this._gridMouseOperateState.setTargetLineIdx(j + 1);
						return true;
					}
				}
			}

			// Only the operation is reset here. The target index from an earlier hit stays in the
			// state.
			this._gridMouseOperateState.setOperate(OperateNone);
			return false;
		}

		/// <summary>
		/// Acts only while mouseMoved has set a line-adjust operation. It redraws the line preview
		/// at the current mouse point and does not change any sizes.
		/// </summary>
		public virtual void mouseDragged(PageContainer ctrl, Point mousePoint, Point dragStartPoint, IR1Ruler hRuler,
			IR1Ruler vRuler)
		{
			if (this._gridMouseOperateState.isHorizontalAdjust() ||
				this._gridMouseOperateState.isVerticalAdjust())
			{
				this.adjustLine(ctrl, dragStartPoint, mousePoint, false,
					(Control.ModifierKeys & Keys.Control) != Keys.None, hRuler, vRuler);
			}
		}

		/// <summary>
		/// Commits the drag. adjustLine is called with isEnd true, which writes the new widths or
		/// heights, and afterAdjusted runs only when a line was being adjusted.
		/// </summary>
		public virtual void mouseReleased(PageContainer ctrl, Point mousePoint, Point dragStartPoint, UndoHelper undoHelper)
		{
			bool lineAdjusting = false;
			if (this._gridMouseOperateState.isHorizontalAdjust())
			{
				lineAdjusting = true;
			}
			else
			{
				if (this._gridMouseOperateState.isVerticalAdjust())
				{
					lineAdjusting = true;
				}
			}

			if (lineAdjusting)
			{
				this.adjustLine(ctrl, dragStartPoint, mousePoint, true, (Control.ModifierKeys & Keys.Control) != Keys.None,
					null, null);
				this.afterAdjusted();
			}
		}

		/// <summary>
		/// In keep-size mode the line trades width between its two neighbours, so the delta is
		/// clamped to the one that would shrink. Example: dragging right by 50 pixels when the next
		/// column converts to 40 pixels gives X = 39, leaving it 1 pixel. The last line always gets
		/// 0.
		/// </summary>
		Point getDeltaWidthKeepParentSize(Point dragStartPoint, Point dragCurrentPoint, float scale)
		{
			Point result = dragCurrentPoint;
			result.Offset(-dragStartPoint.X, -dragStartPoint.Y);
			int num = this._gridMouseOperateState.getTargetLineIdx();
			bool flag = this._gridMouseOperateState.isHorizontalAdjust();
			bool flag2 = flag;
			if (flag2)
			{
				if (num == this.getColumnsCount())
				{
					result.X = 0;
				}
				else
				{
					if (result.X > 0)
					{
						AbstractColumn column = this.getColumn(num);
						int nextColumnWidth = ReportOne.Common.Utils.Util.lom2Pixel(column.getWidthLom());
						if (nextColumnWidth > 0)
						{
							nextColumnWidth--;
						}

						if (nextColumnWidth < result.X)
						{
							result.X = nextColumnWidth;
						}
					}
					else
					{
						AbstractColumn prevColumn = this.getColumn(num - 1);
						int prevColumnWidth = ReportOne.Common.Utils.Util.lom2Pixel(prevColumn.getWidthLom());
						if (prevColumnWidth > 0)
						{
							prevColumnWidth--;
						}

						if (prevColumnWidth < -result.X)
						{
							result.X = -prevColumnWidth;
						}
					}
				}
			}
			else
			{
				flag2 = (num == this.getRowsCount());
				if (flag2)
				{
					result.Y = 0;
				}
				else
				{
					if (result.Y > 0)
					{
						AbstractRow row = this.getRow(num);
						int nextRowHeight = ReportOne.Common.Utils.Util.lom2Pixel(row.getHeightLom());
						if (nextRowHeight > 0)
						{
							nextRowHeight--;
						}

						if (nextRowHeight < result.Y)
						{
							result.Y = nextRowHeight;
						}
					}
					else
					{
						AbstractRow prevRow = this.getRow(num - 1);
						// For the row above the line an extra pixel is taken off before the usual
						// one. A row of 30 pixels therefore limits an upward drag to 28.
						int prevRowHeight = ReportOne.Common.Utils.Util.lom2Pixel(prevRow.getHeightLom()) - 1;
						if (prevRowHeight > 0)
						{
							prevRowHeight--;
						}

						if (prevRowHeight < -result.Y)
						{
							result.Y = -prevRowHeight;
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Without keep-size, only the element before the line changes size, so the grid grows or
		/// shrinks. Growth is clamped so that the grid's far edge does not pass the parent's width
		/// or height. Example: a parent 1000 lom wide and a grid at x 100 with width 800 allow at
		/// most lom2Pixel(100) more. Shrinking is clamped by getColumnChildrenMinRemain or
		/// getRowChildrenMinRemain.
		/// </summary>
		protected virtual Point getDelta(Point dragStartPoint, Point dragCurrentPoint, float scale)
		{
			Point result = dragCurrentPoint;
			result.Offset(-dragStartPoint.X, -dragStartPoint.Y);
			int num = this._gridMouseOperateState.getTargetLineIdx();
			bool flag = this._gridMouseOperateState.isHorizontalAdjust();
			bool flag2 = flag;
			if (flag2)
			{
				if (result.X > 0)
				{
					int farEdgeXLom = this.getXLom() + this.getWidthLom() + ReportOne.Common.Utils.Util.pixel2Lom(result.X);
					ElementPath parent = this.getParent();
					IElement ele = (IElement) parent.getLastPathComponent();
					// -1 means no limit was found. The clamp below then does nothing.
					int maxWidthLom = -1;
					flag = (ele is IReportObject);
					if (flag)
					{
						maxWidthLom = ((IReportObject) ele).getWidthLom();
					}
					else
					{
						// When the parent is not a report object, the root of the path is asked
						// for the inset width of that sub-container instead.
						IReportObject reportObject = (IReportObject) parent.getRootPathComponent();
						flag = (reportObject is ICompositeContainer);
						if (flag)
						{
							maxWidthLom = ((ICompositeContainer) reportObject).getSubContainerInsetsWidthLom((IContainer) ele);
						}
					}

					if (maxWidthLom > 0 && farEdgeXLom > maxWidthLom)
					{
						result.X = ReportOne.Common.Utils.Util.lom2Pixel(maxWidthLom - this.getXLom() - this.getWidthLom());
					}
				}
				else
				{
					int childrenMinRemain = this.getColumnChildrenMinRemain(num - 1);
					int minRemainWidth = ReportOne.Common.Utils.Util.lom2Pixel(childrenMinRemain);
					if (-result.X > minRemainWidth)
					{
						result.X = -minRemainWidth;
					}
				}
			}
			else
			{
				flag2 = this._gridMouseOperateState.isVerticalAdjust();
				if (flag2)
				{
					if (result.Y > 0)
					{
						int farEdgeYLom = this.getYLom() + this.getHeightLom() + ReportOne.Common.Utils.Util.pixel2Lom(result.Y);
						ElementPath verticalParent = this.getParent();
						IElement verticalParentEle = (IElement) verticalParent.getLastPathComponent();
						int maxHeightLom = -1;
						flag = (verticalParentEle is IReportObject);
						if (flag)
						{
							maxHeightLom = ((IReportObject) verticalParentEle).getHeightLom();
						}
						else
						{
							IReportObject verticalRoot = (IReportObject) verticalParent.getRootPathComponent();
							flag = (verticalRoot is ICompositeContainer);
							if (flag)
							{
								maxHeightLom = ((ICompositeContainer) verticalRoot).getSubContainerInsetsHeightLom(
									(IContainer) verticalParentEle);
							}
						}

						if (maxHeightLom > 0 && farEdgeYLom > maxHeightLom)
						{
							result.Y = ReportOne.Common.Utils.Util.lom2Pixel(maxHeightLom - this.getYLom() - this.getHeightLom());
						}
					}
					else
					{
						int rowMinRemain = this.getRowChildrenMinRemain(num - 1);
						int minRemainHeight = ReportOne.Common.Utils.Util.lom2Pixel(rowMinRemain);
						if (-result.Y > minRemainHeight)
						{
							result.Y = -minRemainHeight;
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Ctrl down, or the fill flag for that direction, makes line drags keep the grid's total
		/// size.
		/// </summary>
		protected virtual bool isKeepParentSize(bool isHorizontalAdjust, bool isCtrlDown)
		{
			bool result = false;
			if (isHorizontalAdjust)
			{
				result = (this.isHorizontalFill() || isCtrlDown);
			}
			else
			{
				result = (this.isVerticalFill() || isCtrlDown);
			}

			return result;
		}


		/// <summary>
		/// While dragging, this draws a preview. The grid-local line rectangle is moved to page
		/// coordinates, scaled to the zoom, shifted by the page position, and then converted to
		/// screen coordinates. At the end it writes the new sizes in lom.
		/// </summary>
		protected void adjustLine(PageContainer ctrl, Point dragStartPoint, Point dragCurrentPoint, bool isEnd,
			bool isCtrlDown, IR1Ruler hRuler, IR1Ruler vRuler)
		{
			float scale = ctrl.GetScale();
			Point pointAtPage = ContainerUtil.getPointAtPage(this);
			// 1 means a column line (horizontal adjust) and 2 means a row line.
			int num = this._gridMouseOperateState.isHorizontalAdjust() ? 1 : 2;
			bool keepSize = this.isKeepParentSize(num == 1, isCtrlDown);
			Point delta;
			if (keepSize)
			{
				delta = this.getDeltaWidthKeepParentSize(dragStartPoint, dragCurrentPoint, scale);
			}
			else
			{
				delta = this.getDelta(dragStartPoint, dragCurrentPoint, scale);
			}

			// At the end the rectangle stays empty, so lastDragRect is left empty after the final
			// draw.
			Rectangle rectangle = Rectangle.Empty;
			if (!isEnd)
			{
				R1PrintInfo printInfo = R1PrintModelHelper.GetPrintInfo(ctrl.GetModel());
				rectangle = this.getAdjustingLine(delta, keepSize);
				if (printInfo != null)
				{
					pointAtPage.X += ctrl.GetPagePosition().X; //打印界面则加上打印界面的偏移
					pointAtPage.Y += ctrl.GetPagePosition().Y;
				}

				rectangle.Offset(pointAtPage);
				rectangle.Offset(-ctrl.GetPagePosition().X,
					-ctrl.GetPagePosition().Y); //减去页面的偏移,使得rectangle为当前页面上的位置
				rectangle.X = (int) (rectangle.X * scale); //这里要的是缩放后的位置
				rectangle.Y = (int) (rectangle.Y * scale);
				rectangle.Offset(ctrl.GetPagePosition().X,
					ctrl.GetPagePosition().Y); //加上新页面的偏移,使得rectangle.X为屏幕坐标(正常模式)或总体坐标(打印模式)
				rectangle.Width = (int) (rectangle.Width * scale);
				rectangle.Height = (int) (rectangle.Height * scale);
				rectangle = ctrl.RectangleToScreen(rectangle);
			}

			// The far edge of the grid in the drag direction, passed to the renderer along with
			// the rectangles.
			int lineOffsetAtPage = num == 1 ? this.getOffsetX() + this.getFeatWidth() : this.getOffsetY() + this.getFeatHeight();
			GridLineAdjustRenderer lineAdjustRenderer = AbstractGrid._lineAdjustRenderer;
			Graphics target = null;
			Rectangle lastDragRect = this.lastDragRect;
			// The renderer gets both the previous and the new rectangle on every call, and
			// lastDragRect then remembers the new one.
			lineAdjustRenderer.draw(target, lastDragRect, rectangle, num == 1, lineOffsetAtPage);
			this.lastDragRect = rectangle;
			if (isEnd)
			{
				int targetLineIdx = this._gridMouseOperateState.getTargetLineIdx();
				bool lineMoved = this._gridMouseOperateState.isHorizontalAdjust() && delta.X != 0;
				if (lineMoved)
				{
					// Keep-size moves the same lom amount from the column after the line to the
					// column before it, so their total width does not change.
					if (keepSize)
					{
						AbstractColumn column = this.getColumn(targetLineIdx - 1);
						AbstractColumn columnAfterLine = this.getColumn(targetLineIdx);
						int deltaLom = ReportOne.Common.Utils.Util.pixel2Lom(delta.X);
						column.setWidthLom(column.getWidthLom() + deltaLom);
						columnAfterLine.setWidthLom(columnAfterLine.getWidthLom() - deltaLom);
					}
					else
					{
						AbstractColumn columnBeforeLine = this.getColumn(targetLineIdx - 1);
						columnBeforeLine.setWidthLom(columnBeforeLine.getWidthLom() + ReportOne.Common.Utils.Util.pixel2Lom(delta.X));
					}
				}
				else
				{
					lineMoved = (this._gridMouseOperateState.isVerticalAdjust() && delta.Y != 0);
					if (lineMoved)
					{
						if (keepSize)
						{
							AbstractRow row = this.getRow(targetLineIdx - 1);
							AbstractRow rowAfterLine = this.getRow(targetLineIdx);
							int deltaLom = ReportOne.Common.Utils.Util.pixel2Lom(delta.Y);
							row.setHeightLom(row.getHeightLom() + deltaLom);
							rowAfterLine.setHeightLom(rowAfterLine.getHeightLom() - deltaLom);
						}
						else
						{
							AbstractRow rowBeforeLine = this.getRow(targetLineIdx - 1);
							rowBeforeLine.setHeightLom(rowBeforeLine.getHeightLom() + ReportOne.Common.Utils.Util.pixel2Lom(delta.Y));
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the preview rectangle in grid-local coordinates, with its leading edge at the
		/// moved line. Without keep-size it also covers everything after the line, because those
		/// elements move too. With keep-size its width or height is 0. Example: widths 40 and 60,
		/// target 1, delta 5 gives x 45 and width 60.
		/// </summary>
		protected virtual Rectangle getAdjustingLine(Point delta, bool isKeepParentSize)
		{
			int targetLineIdx = this._gridMouseOperateState.getTargetLineIdx();
			bool flag = this._gridMouseOperateState.isHorizontalAdjust();
			Rectangle result;
			if (flag)
			{
				int num = 0;
				for (int i = 0; i < targetLineIdx; i++)
				{
					num += this.getColumn(i).getFeatWidth();
				}

				int widthAfterLine = 0;
				if (!isKeepParentSize)
				{
					widthAfterLine = this.getFeatWidth() - num;
				}

				result = new Rectangle(num + delta.X + this.getOffsetX(), this.getOffsetY(), widthAfterLine, this.getFeatHeight());
			}
			else
			{
				flag = this._gridMouseOperateState.isVerticalAdjust();
				if (flag)
				{
					int lineY = 0;
					for (int j = 0; j < targetLineIdx; j++)
					{
						lineY += this.getRow(j).getFeatHeight();
					}

					int heightAfterLine = 0;
					if (!isKeepParentSize)
					{
						heightAfterLine = this.getFeatHeight() - lineY;
					}

					result = new Rectangle(this.getOffsetX(), lineY + delta.Y + this.getOffsetY(), this.getFeatWidth(), heightAfterLine);
				}
				else
				{
					result = Rectangle.Empty;
				}
			}

			return result;
		}

		/// <summary>
		/// Extends the current selection to epSelecting when both end on the same kind of element.
		/// Every index from the anchor to the end is included, in either direction. Example: anchor
		/// cell (2,3) and end (0,1) walk rows 2, 1, 0 and columns 3, 2, 1. Cells covered by a merge
		/// block are skipped, so each block is added once, through its first cell.
		/// </summary>
		public virtual ElementPath[] getSelection(ReportSelectionModel selectionModel, ElementPath epSelecting)
		{
			ElementPath current = selectionModel.getCurrent();
			ElementPath[] result;
			if (current == null)
			{
				result = new ElementPath[]
				{
					epSelecting
				};
			}
			else
			{
				ArrayList arrayList = new ArrayList();
				object lastPathComponent = current.getLastPathComponent();
				object selectingEnd = epSelecting.getLastPathComponent();
				bool sameKind = lastPathComponent is AbstractCell && selectingEnd is AbstractCell;
				if (sameKind)
				{
					Point indexOfCell = this.getIndexOfCell((AbstractCell) lastPathComponent);
					Point endCell = this.getIndexOfCell((AbstractCell) selectingEnd);
					int num = indexOfCell.X;
					int startColumn = indexOfCell.Y;
					int endRow = endCell.X;
					int endColumn = endCell.Y;
					int i = num;
					while (num > endRow ? i >= endRow : i <= endRow)
					{
						int j = startColumn;
						while (startColumn > endColumn ? j >= endColumn : j <= endColumn)
						{
							AbstractCell cell = this.getCell(i, j);
							if (cell.getMergeBlock() == null || cell.getMergeBlock().isFirstCell(i, j))
							{
								arrayList.Add(this.makeElementPath(cell));
							}

							j += ((startColumn > endColumn) ? -1 : 1);
						}

						i += ((num > endRow) ? -1 : 1);
					}
				}
				else
				{
					sameKind = (lastPathComponent is AbstractRow && selectingEnd is AbstractRow);
					if (sameKind)
					{
						int indexOfRow = this.getIndexOfRow((AbstractRow) lastPathComponent);
						int endRowIndex = this.getIndexOfRow((AbstractRow) selectingEnd);
						int i = indexOfRow;
						while (indexOfRow > endRowIndex ? i >= endRowIndex : i <= endRowIndex)
						{
							arrayList.Add(this.makeElementPath(this.getRow(i)));
							i += ((indexOfRow > endRowIndex) ? -1 : 1);
						}
					}
					else
					{
						sameKind = (lastPathComponent is AbstractColumn && selectingEnd is AbstractColumn);
						if (sameKind)
						{
							int indexOfColumn = this.getIndexOfColumn((AbstractColumn) lastPathComponent);
							int endColumnIndex = this.getIndexOfColumn((AbstractColumn) selectingEnd);
							int columnIndex = indexOfColumn;
							while (indexOfColumn > endColumnIndex ? columnIndex >= endColumnIndex : columnIndex <= endColumnIndex)
							{
								arrayList.Add(this.makeElementPath(this.getColumn(columnIndex)));
								columnIndex += ((indexOfColumn > endColumnIndex) ? -1 : 1);
							}
						}
					}
				}

				// Ends of different kinds, or ends that produced no paths, give null rather than
				// an empty array.
				result = ((arrayList.Count <= 0) ? null : ((ElementPath[]) arrayList.ToArray(typeof(ElementPath))));
			}

			return result;
		}

		/// <summary>
		/// Relies on the state left by mouseMoved. Only the row-select and column-select operations
		/// give a path, and any other operation gives null.
		/// </summary>
		public virtual ElementPath getSelection(Point ptAtPage)
		{
			int targetLineIdx = this._gridMouseOperateState.getTargetLineIdx();
			bool flag = this._gridMouseOperateState.isToSelectRow();
			ElementPath result;
			if (flag)
			{
				result = this.makeElementPath(this.getRow(targetLineIdx));
			}
			else
			{
				flag = this._gridMouseOperateState.isToSelectColumn();
				if (flag)
				{
					result = this.makeElementPath(this.getColumn(targetLineIdx));
				}
				else
				{
					result = null;
				}
			}

			return result;
		}

		/// <summary>
		/// Only rows and columns that belong to this grid can be removed. Cells and other elements
		/// never can.
		/// </summary>
		public virtual bool isSubElementCanRemove(IElement ele)
		{
			bool flag = ele is AbstractRow;
			bool result;
			if (flag)
			{
				result = (-1 != this.getIndexOfRow((AbstractRow) ele));
			}
			else
			{
				flag = (ele is AbstractColumn);
				if (flag)
				{
					result = (-1 != this.getIndexOfColumn((AbstractColumn) ele));
				}
				else
				{
					result = false;
				}
			}

			return result;
		}

		public virtual bool removeSubElement(IElement ele)
		{
			bool flag = ele is AbstractRow;
			bool result;
			if (flag)
			{
				result = this.removeRow((AbstractRow) ele);
			}
			else
			{
				flag = (ele is AbstractColumn);
				if (flag)
				{
					result = this.removeColumn((AbstractColumn) ele);
				}
				else
				{
					result = false;
				}
			}

			return result;
		}

		/// <summary>
		/// A cell counts as contained when some row holds it. Any element that is not a row, column
		/// or cell throws.
		/// </summary>
		public bool isContains(object ele)
		{
			bool flag = ele is AbstractCell;
			bool result;
			if (flag)
			{
				if (this.getIndexOfCell((AbstractCell) ele).X == -1)
				{
					result = false;
				}
				else
				{
					result = true;
				}
			}
			else
			{
				flag = (ele is AbstractRow);
				if (flag)
				{
					result = this.getRows().Contains(ele);
				}
				else
				{
					flag = (ele is AbstractColumn);
					if (!flag)
					{
						throw new Exception("Element in Grid must be Row/Column/Cell.");
					}

					result = this.getColumns().Contains(ele);
				}
			}

			return result;
		}

		/// <summary>
		/// Adds one node per column first, then one node per row, with 1-based labels. A row's type
		/// prompt, when not empty, is added in parentheses. Under each row, a cell node is added
		/// only for unmerged cells and the first cell of each merge block. Cells that are
		/// containers have their own contents added below their node.
		/// </summary>
		public virtual void updateStructureTree(Updater treeUpdater, TreeNode nodeSelf)
		{
			int i = 0;
			int columnsCount = this.getColumnsCount();
			while (i < columnsCount)
			{
				AbstractColumn column = this.getColumn(i);
				StringBuilder sb = new StringBuilder(string.Format(ResManager.LoadKDString("第{0}列", "002024030023866", SubSystemType.ReportTool, new object[0]), i + 1));
				Node child = treeUpdater.CreateNode(column, sb.ToString());
				nodeSelf.Nodes.Add(child);
				i++;
			}

			i = 0;
			int rowsCount = this.getRowsCount();
			while (i < rowsCount)
			{
				AbstractRow row = this.getRow(i);
				StringBuilder sb = new StringBuilder(string.Format(ResManager.LoadKDString("第{0}行", "002024030023867", SubSystemType.ReportTool, new object[0]), i + 1));
				if (!string.IsNullOrEmpty(row.GetTypePrompt()))
				{
					sb.Append("(");
					sb.Append(row.GetTypePrompt());
					sb.Append(")");
				}

				Node node = treeUpdater.CreateNode(row, sb.ToString());
				nodeSelf.Nodes.Add(node);
				int j = 0;
				int cellCount = row.getCellCount();
				while (j < cellCount)
				{
					AbstractCell cell = row.getCell(j);
					MergeBlock mergeBlock = cell.getMergeBlock();
					if (mergeBlock == null || mergeBlock.isFirstCell(i, j))
					{
						sb = new StringBuilder(string.Format(ResManager.LoadKDString("第{0}单元", "002024030023868", SubSystemType.ReportTool, new object[0]), j + 1));
						Node cellNode = treeUpdater.CreateNode(cell, sb.ToString());
						node.Nodes.Add(cellNode);
						if (cell is IContainer)
						{
							treeUpdater.UpdateContainer(cellNode, (IContainer) cell);
						}
					}

					j++;
				}

				i++;
			}
		}

		/// <summary>
		/// Both offsets are 0 here. Subclasses may override them to shift the whole grid, and every
		/// position and hit test adds them.
		/// </summary>
		public virtual int getOffsetX()
		{
			return 0;
		}

		public virtual int getOffsetY()
		{
			return 0;
		}

		/// <summary>
		/// The changed (dirty) attributes of sa are first merged into the element's own attributes.
		/// For a column, row or the grid itself they are then pushed down into each affected cell.
		/// A cell with no attributes gets Styles.getSA(sa) instead of a merge.
		/// </summary>
		public virtual void applySubElementStyle(IElement ele, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleAttributes sa)
		{
			Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleAttributes notNullSA = ele.GetNotNullSA();
			notNullSA.replaceDirty(sa);
			ele.SetStyleAttribute(notNullSA);
			bool flag = ele is AbstractColumn;
			if (flag)
			{
				AbstractColumn column = (AbstractColumn) ele;
				int indexOfColumn = this.getIndexOfColumn(column);
				if (!(indexOfColumn < 0))
				{
					for (int i = this.getRowsCount() - 1; i >= 0; i--)
					{
						AbstractCell cell = this.getCell(i, indexOfColumn);
						Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleAttributes styleAttributes = cell.GetStyleAttribute();
						if (styleAttributes == null)
						{
							styleAttributes = Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Styles.getSA(sa);
						}
						else
						{
							styleAttributes.replaceDirty(sa);
						}

						cell.SetStyleAttribute(styleAttributes);
					}
				}
			}
			else
			{
				flag = (ele is AbstractRow);
				if (flag)
				{
					AbstractRow row = (AbstractRow) ele;
					for (int i = row.getCellCount() - 1; i >= 0; i--)
					{
						AbstractCell cell = row.getCell(i);
						Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleAttributes styleAttributes = cell.GetStyleAttribute();
						if (styleAttributes == null)
						{
							styleAttributes = Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Styles.getSA(sa);
						}
						else
						{
							styleAttributes.replaceDirty(sa);
						}

						cell.SetStyleAttribute(styleAttributes);
					}
				}
				else
				{
					if (ele == this)
					{
						for (int i = this.getRowsCount() - 1; i >= 0; i--)
						{
							AbstractRow row = this.getRow(i);
							for (int j = row.getCellCount() - 1; j >= 0; j--)
							{
								AbstractCell cell = row.getCell(j);
								Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleAttributes styleAttributes = cell.GetNotNullSA();
								styleAttributes.replaceDirty(sa);
								cell.SetStyleAttribute(styleAttributes);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Gathers the attributes of each cell the element covers, using the defaults for null or
		/// empty ones, and mixes them into one set. That mix is merged with the defaults, so
		/// attributes the mix leaves unset come from defaults. A single cell contributes only
		/// itself.
		/// </summary>
		public Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleAttributes mixSubElementStyle(IElement ele)
		{
			ArrayList arrayList = new ArrayList();
			Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleAttributes defaultSA = Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Styles.getDefaultSA();
			if (ele == this)
			{
				for (int i = this.getRowsCount() - 1; i >= 0; i--)
				{
					AbstractRow row = this.getRow(i);
					for (int j = row.getCellCount() - 1; j >= 0; j--)
					{
						Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleAttributes styleAttribute = row.getCell(j).GetStyleAttribute();
						arrayList.Add((styleAttribute != null && !styleAttribute.isEmpty()) ? styleAttribute : defaultSA);
					}
				}
			}
			else
			{
				if (ele is AbstractRow)
				{
					AbstractRow row = (AbstractRow) ele;
					for (int j = row.getCellCount() - 1; j >= 0; j--)
					{
						Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleAttributes styleAttribute = row.getCell(j).GetStyleAttribute();
						arrayList.Add((styleAttribute != null && !styleAttribute.isEmpty()) ? styleAttribute : defaultSA);
					}
				}
				else
				{
					if (ele is AbstractColumn)
					{
						AbstractColumn column = (AbstractColumn) ele;
						int indexOfColumn = this.getIndexOfColumn(column);
						for (int i = this.getRowsCount() - 1; i >= 0; i--)
						{
							Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleAttributes styleAttribute = this.getCell(i, indexOfColumn).GetStyleAttribute();
							arrayList.Add((styleAttribute != null && !styleAttribute.isEmpty()) ? styleAttribute : defaultSA);
						}
					}
					else
					{
						if (ele is AbstractCell)
						{
							Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleAttributes styleAttribute = ele.GetStyleAttribute();
							arrayList.Add((styleAttribute != null && !styleAttribute.isEmpty()) ? styleAttribute : defaultSA);
						}
					}
				}
			}

			Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleAttributes styleAttributes = Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Styles.mixSA((Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleAttributes[]) arrayList.ToArray(typeof(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleAttributes)));
			ShareStyleAttributes shareStyleAttributes = Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Styles.mergeSSA(new Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleAttributes[]
			{
				styleAttributes,
				defaultSA
			});
			return Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Styles.getSA(shareStyleAttributes);
		}

		/// <summary>
		/// Each row is drawn once unless a subclass overrides this.
		/// </summary>
		public virtual int getRowDrawingTimes(AbstractRow row)
		{
			return 1;
		}

		public IPropertyPanel getExtendPropertyPanel(string key)
		{
			return null;
		}

		/// <summary>
		/// True only for a cell covered by another cell's merge block. The first cell of a block,
		/// like an unmerged cell, gives false.
		/// </summary>
		public bool isMergedCell(AbstractCell cell)
		{
			bool result;
			if (cell.getMergeBlock() == null)
			{
				result = false;
			}
			else
			{
				result = !cell.getMergeBlock().isFirstCell(this.getIndexOfCell(cell));
			}

			return result;
		}

		public AbstractCell getMainCell(int rowIndex, int colIndex)
		{
			return this.getMainCell(this.getRow(rowIndex), rowIndex, colIndex);
		}

		public AbstractCell getMainCell(AbstractRow row, int colIndex)
		{
			int indexOfRow = this.getIndexOfRow(row);
			return this.getMainCell(row, indexOfRow, colIndex);
		}

		/// <summary>
		/// Returns the cell itself unless it is covered by a merge block. In that case it returns
		/// the block's top-left cell, taken from getTop and getLeft.
		/// </summary>
		AbstractCell getMainCell(AbstractRow row, int rowIndex, int colIndex)
		{
			AbstractCell cell = row.getCell(colIndex);
			MergeBlock mergeBlock = cell.getMergeBlock();
			AbstractCell result;
			if (mergeBlock == null || mergeBlock.isFirstCell(rowIndex, colIndex))
			{
				result = cell;
			}
			else
			{
				result = this.getCell(mergeBlock.getTop(), mergeBlock.getLeft());
			}

			return result;
		}

		public virtual ICompositeSelectionRenderer getInnerSelectionRenderer()
		{
			GridElementSelectionRenderer gridElementSelectionRenderer = new GridElementSelectionRenderer();
			gridElementSelectionRenderer.setCompositeObject(this);
			return gridElementSelectionRenderer;
		}

		/// <summary>
		/// Row limit used by InsertRowCheck. It can be overridden, unlike MaxColCount.
		/// </summary>
		internal virtual int MaxRowCount
		{
			get { return 100; }
		}

		/// <summary>
		/// Returns an empty string when the insert fits. Otherwise it returns a localized message
		/// naming the grid type and the limit; for example, 98 rows plus 3 exceeds 100.
		/// </summary>
		public string InsertRowCheck(int insertRowCnt)
		{
			string result;
			if (this.getRowsCount() + insertRowCnt > MaxRowCount)
			{
				result = string.Format(ResManager.LoadKDString("{0}最大行数限制为{1},无法插入行", "002024030033742", SubSystemType.ReportTool, new object[0]), GetTypePrompt(), MaxRowCount);
			}
			else
			{
				result = string.Empty;
			}

			return result;
		}

		internal int MaxColCount
		{
			get { return 100; }
		}

		/// <summary>
		/// Same check as InsertRowCheck, applied to columns against MaxColCount.
		/// </summary>
		public string InsertColumnCheck(int insertColCnt)
		{
			string result;
			if (this.getColumnsCount() + insertColCnt > this.MaxColCount)
			{
				result = string.Format(ResManager.LoadKDString("{0}最大列数限制为{1},无法插入列", "002024030033743", SubSystemType.ReportTool, new object[0]), GetTypePrompt(), MaxColCount);
			}
			else
			{
				result = string.Empty;
			}

			return result;
		}

		/// <summary>
		/// Rows in display order. The list index is the row index used everywhere, including by
		/// MergeUtil and merge blocks.
		/// </summary>
		protected ArrayList _rows;

		/// <summary>
		/// Columns in display order. The index of a column matches the index of its cell in every
		/// row.
		/// </summary>
		protected ArrayList _columns;

		/// <summary>
		/// Static, so a single renderer instance is shared by all grids.
		/// </summary>
		private static GridLineAdjustRenderer _lineAdjustRenderer = new GridLineAdjustRenderer();

		/// <summary>
		/// The screen rectangle of the last preview drawn, handed back to the renderer on the next
		/// draw.
		/// </summary>
		private Rectangle lastDragRect;

		/// <summary>
		/// Holds the operation and target line index that mouseMoved sets. The drag, release and
		/// getSelection(Point) methods read it later.
		/// </summary>
		protected GridState _gridMouseOperateState = new GridState();
	}

}
