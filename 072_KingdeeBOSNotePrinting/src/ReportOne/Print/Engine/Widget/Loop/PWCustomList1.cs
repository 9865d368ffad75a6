/*
 * Lays out repeated copies of a loop container template inside a list area, one copy per data
 * record, filling either row by row or column by column, and can continue the records on the next
 * page. Executing prepares the data source, optionally a transposed one kept in the context across
 * passes; dealH or dealV then places each copy through executeContainer, which runs the template
 * and stores the result with its row and column index. Afterwards the context records where the
 * data stopped, adjustWidth spreads unused width over the columns, and with adjust height the area
 * shrinks to the filled height. IsOutputEnd reads that cursor memo to tell the engine whether
 * another page is needed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Loop.Context;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Loop
{
	public class PWCustomList1 : AbstractPrintWidget, IAdjustHeightSupport, IDatasourceSupport, IPaginationSupport
	{
        public override IPrintWidget Copy()
		{
            // The copy holds the result of the container's own Copy rather than this list's
            // container, and the layout settings are assigned after base.Copy returns.
            PWCustomList1 pwcustomList = (PWCustomList1)base.Copy();
            pwcustomList._container = (PWLoopContainer)this._container.Copy();
            pwcustomList._ds = this._ds;
            pwcustomList._loopOrientation = this._loopOrientation;
            pwcustomList._isAdjustHeight = this._isAdjustHeight;
            pwcustomList._toUseOutWidth = this._toUseOutWidth;
            pwcustomList._blankRowStrategy = this._blankRowStrategy;
			return pwcustomList;
		}

		public override ExecuteContext GetContext()
		{
			return this.getMyContext();
		}

        private CustomListContext getMyContext()
		{
			// The context is created on first use with the datasource current at that moment, so a
			// later setDatasource does not reach an existing context; the cast assumes
			// _executeContext was created here.
			if (this._executeContext == null)
			{
				this._executeContext = new CustomListContext(this.getDatasource());
			}
            return (CustomListContext)this._executeContext;
		}

        protected override void Executing(IWidgetExecuteHelper helper, IPrintWidget outputWidget)
		{
            PWCustomList1 pwcustomList = (PWCustomList1)outputWidget;

            string datasource = pwcustomList.getDatasource();
            IDataHelper iDataHelper;
            if (this._transpose != null)
            {
                // A memo of -1 means a fresh start, so the transposed rows are built once and
                // kept; on a continuation page the kept helper is reused, so the saved cursor
                // position still refers to the same rows.
                if (this.getMyContext().getDataCursorMemo() == -1)
                {
                    iDataHelper = this.createTansposedDataHelper(helper);
                    this.getMyContext().setKeepDataHelper(iDataHelper);
                }
                else
                {
                    iDataHelper = this.getMyContext().getKeepDataHelper();
                }
                // Both this list's context and the loop container's context get the helper, so the
                // container's fields read the same transposed rows the list iterates.
                this.getMyContext().setContextDataHelper(iDataHelper, datasource);
                this.getLoopContainer().getMyContext().setContextDataHelper(iDataHelper, datasource);
            }
            IDataHelper dataHelper = base.GetDataHelper(helper, datasource);
            // A cursor still before the first record is moved onto it, so the first copy shows
            // record one; an empty source stays at EOF and no copy is output.
            if (dataHelper.IsBOF(datasource) && !dataHelper.IsEOF(datasource))
            {
                dataHelper.Next(datasource);
            }
            // true is Orientation_H and fills across; false fills down.
            if (this.getLoopOrientation())
            {
                this.dealH(pwcustomList, helper);
                return;
            }
            this.dealV(pwcustomList, helper);
		}

		private void dealH(PWCustomList1 outputArea, IWidgetExecuteHelper helper)
		{
			int width = outputArea.Rectangle.Width;
			int height = outputArea.Rectangle.Height;
			int copyWidth = outputArea.getLoopContainer().Rectangle.Width;
			int copyHeight = outputArea.getLoopContainer().Rectangle.Height;
			bool isAdjustHeight = outputArea.isAdjustHeight();
			int heightLimit;
			// With adjust height the list may grow to the context's maximum adjust height, or to
			// the container height when the context does not adjust, measured from the list's own
			// top.
			if (isAdjustHeight)
			{
				heightLimit = ((this.GetContext().isAdjustHeight() ? this.GetContext().getMaxHeightToAdjust() : this.GetContext().getContainerHeight()) - outputArea.Rectangle.Y);
			}
			else
			{
				heightLimit = height;
			}
			string datasource = outputArea.getDatasource();
			IDataHelper iDataHelper = this.GetDataHelper(helper, datasource);
			int copyRow = 0;
			int copyCol = 0;
			int copyRight = copyWidth;
			int rowBottom = copyHeight;
			// filledBottom is the bottom of the last row that was started, and under adjust height
			// it becomes the list height.
			int filledBottom = rowBottom;
			int rightmostEdge = copyRight;
			bool loopOn = !iDataHelper.IsEOF(datasource);
			bool isBlankRow = false;
			bool dataDone = !loopOn;
			while (loopOn)
			{
                this.executeContainer(helper, outputArea, isBlankRow, copyRow, copyCol, copyRight, rowBottom, copyWidth, copyHeight);
			    bool recordFollows = iDataHelper.HasNext(datasource);
				// With the blank row strategy the loop does not stop when the records run out:
				// later copies are output as blank rows until the area is full, or, under adjust
				// height, until the current row ends.
				if (outputArea.isBlankRowStrategy())
				{
					isBlankRow = !recordFollows;
				}
				else
				{
                    loopOn = recordFollows;
				}
				dataDone = !recordFollows;
				if (!iDataHelper.IsEOF(datasource))
				{
					iDataHelper.Next(datasource);
				}
				// rightmostEdge records the rightmost edge reached, used later to spread spare width.
				if (rightmostEdge < copyRight)
				{
					rightmostEdge = copyRight;
				}
				copyRight += copyWidth;
				copyCol++;
				if (copyRight > width)
				{
					// Under adjust height, once the data is done the list stops at the end of the
					// row instead of starting another row of blanks.
					if (isAdjustHeight && dataDone)
					{
						break;
					}
					rowBottom += copyHeight;
					copyRow++;
					// No room for another row. With adjust height, dataDone false means data remains
					// and the cursor is saved so the next page continues; without it the rest is
					// dropped and the output counts as finished.
					if (rowBottom > heightLimit)
					{
                        dataDone=!isAdjustHeight;
						break;
					}
					copyRight = copyWidth;
					copyCol = 0;
					filledBottom = rowBottom;
				}
			}
			// -1 tells IsOutputEnd and the next Executing that nothing remains; otherwise the
			// current cursor position is kept so the next page resumes there.
			if (dataDone)
			{
                this.getMyContext().setDataCursorMemo(-1);
			}
            else
			{
				int currentPositon = iDataHelper.GetCurrentPositon(datasource);
                this.getMyContext().setDataCursorMemo(currentPositon);
			}
            this.adjustWidth(outputArea, width, rightmostEdge);
			if (isAdjustHeight)
			{
				outputArea.Rectangle = new Rectangle(outputArea.Rectangle.Location, new Size(outputArea.Rectangle.Width, filledBottom));
			}
		}

		/// <summary>
		/// Fills top to bottom and moves to the next column after rowsPerColumn rows.
		/// </summary>
		private void dealV(PWCustomList1 outputArea, IWidgetExecuteHelper helper)
		{
			int width = outputArea.Rectangle.Width;
			int height = outputArea.Rectangle.Height;
			int templateWidth = outputArea.getLoopContainer().Rectangle.Width;
			int templateHeight = outputArea.getLoopContainer().Rectangle.Height;
			bool isAdjustHeight = outputArea.isAdjustHeight();
			int usableHeight;
			if (isAdjustHeight)
			{
				usableHeight = ((this.GetContext().isAdjustHeight() ? this.GetContext().getMaxHeightToAdjust() : this.GetContext().getContainerHeight()) - outputArea.Rectangle.Y);
			}
			else
			{
				usableHeight = height;
			}
			string datasource = outputArea.getDatasource();
			IDataHelper iDataHelper = this.GetDataHelper(helper, datasource);
			// copiesPerColumn is the number of whole copies that fit in the usable height, e.g.
			// 250 / 50 = 5.
			int copiesPerColumn = usableHeight / templateHeight;
			int rowsPerColumn;
			int columnsFit;
			int recordCount;
			// Under adjust height the rows per column are balanced against the records still to
			// print. Example: width 300 / 100 gives 3 columns; 7 records with memo -1 leave 7,
			// needing 7 / 3 = 2 rows plus 1 for the remainder = 3, which is below 5, so the
			// columns hold 3, 3 and 1. A memo of 2 would leave 5 records and 2 rows.
			if (isAdjustHeight)
			{
				columnsFit = width / templateWidth;
				recordCount = iDataHelper.GetRowsCount(datasource);
				int cursorMemo = this.getMyContext().getDataCursorMemo();
				int recordsLeft = recordCount - ((cursorMemo < 0) ? 0 : cursorMemo);
				int rowsNeeded = recordsLeft / columnsFit + ((recordsLeft % columnsFit > 0) ? 1 : 0);
				if (rowsNeeded > copiesPerColumn)
				{
					rowsPerColumn = copiesPerColumn;
				}
				else
				{
					rowsPerColumn = rowsNeeded;
				}
			}
			else
			{
				rowsPerColumn = copiesPerColumn;
			}
			int rowInColumn = 0;
			int columnIdx = 0;
			int columnRight = templateWidth;
			int copyBottom = templateHeight;
			int lowestBottom = copyBottom;
			int widthReached = columnRight;
			bool keepLooping = !iDataHelper.IsEOF(datasource);
			bool isBlankRow = false;
			bool allDataOutput = !keepLooping;
			while (keepLooping)
			{
                this.executeContainer(helper, outputArea, isBlankRow, rowInColumn, columnIdx, columnRight, copyBottom, templateWidth, templateHeight);
                bool nextRecordExists = iDataHelper.HasNext(datasource);
				if (outputArea.isBlankRowStrategy())
				{
					isBlankRow = !nextRecordExists;
				}
				else
				{
                    keepLooping = nextRecordExists;
				}
				allDataOutput = !nextRecordExists;
				// Next is called only when HasNext reported a record, whereas dealH calls it
				// whenever the cursor is not at EOF.
				if (nextRecordExists)
				{
					iDataHelper.Next(datasource);
				}
				if (lowestBottom < copyBottom)
				{
					lowestBottom = copyBottom;
				}
				copyBottom += templateHeight;
				rowInColumn++;
				// A column is full after rowsPerColumn copies; the next column starts one template
				// width to the right, and if that passes the area width the loop stops. Under
				// adjust height that means data remains and its position is saved; without adjust
				// height the rest is dropped.
				if (rowInColumn >= rowsPerColumn)
				{
					if (isAdjustHeight && allDataOutput)
					{
						break;
					}
					columnRight += templateWidth;
					columnIdx++;
					if (columnRight > width)
					{
                        allDataOutput=!isAdjustHeight;
						break;
					}
					copyBottom = templateHeight;
					rowInColumn = 0;
					// widthReached becomes the right edge of each newly started column, and
					// adjustWidth measures the unused width against it.
					widthReached = columnRight;
				}
			}
			if (allDataOutput)
			{
                this.getMyContext().setDataCursorMemo(-1);
			}
            else
			{
				int currentPositon = iDataHelper.GetCurrentPositon(datasource);
                this.getMyContext().setDataCursorMemo(currentPositon);
			}
            this.adjustWidth(outputArea, width, widthReached);
			if (isAdjustHeight)
			{
				// lowestBottom is the deepest copy bottom, which is rowsPerColumn template heights
				// once a column has filled.
				outputArea.Rectangle = new Rectangle(outputArea.Rectangle.Location, new Size(outputArea.Rectangle.Width, lowestBottom));
			}
		}

		private void executeContainer(IWidgetExecuteHelper helper, PWCustomList1 outputArea, bool isBlankRow, int rowIdx, int colIdx, int addX, int addY, int ctnWidth, int ctnHeight)
		{
			// The template's datasource, blank-row flag and output parent are set before each
			// Execute so that every run sees the current values. addX and addY are the copy's
			// right and bottom edges, so subtracting the template size gives its top-left corner;
			// e.g. addX 200 with width 100 puts the copy at X 100.
			this.getLoopContainer().setDatasource(outputArea.getDatasource());
			this.getLoopContainer().getMyContext().setBlankRow(isBlankRow);
			this.getLoopContainer().getMyContext().setOutputedParent(R1PrintEngine.CreateOutputedParent(outputArea.GetOutputedParent(), outputArea));
			PWLoopContainer pwloopContainer = (PWLoopContainer)this.getLoopContainer().Execute(helper);
			pwloopContainer.setRowIdx(rowIdx);
			pwloopContainer.setColIdx(colIdx);
			Rectangle rectangle = pwloopContainer.Rectangle;
			rectangle.X = addX - ctnWidth;
			rectangle.Y = addY - ctnHeight;
			pwloopContainer.Rectangle = rectangle;
            outputArea.getOutputContainers().Add(pwloopContainer);
			outputArea.updateRowColCount(rowIdx, colIdx);
		}

		/// <summary>
		/// Shares the unused width over the columns. The first remainderColumns columns get one extra pixel,
		/// and each column is shifted by the extra given to the columns before it. Example: 10
		/// spare, 3 columns, gives widths +4, +3, +3 and offsets 0, 4, 7.
		/// </summary>
		private void adjustWidth(PWCustomList1 outputArea, int areaWidth, int widthUsed)
		{
			// This runs only when the list is set to use the outer width and the copies did not
			// reach it. The divisor is _maxColIdx + 1, and _maxColIdx starts at 0, so it is at
			// least 1.
			if (outputArea.isToUseOutWidth() && widthUsed < areaWidth)
			{
				int spareWidth = areaWidth - widthUsed;
				int extraPerColumn = spareWidth / outputArea.getOutputColsCount();
				int remainderColumns = spareWidth % outputArea.getOutputColsCount();
				foreach (object obj in outputArea.getOutputContainers())
				{
					PWLoopContainer pwloopContainer = (PWLoopContainer)obj;
					int colIdx = pwloopContainer.getColIdx();
					int shiftX = colIdx * extraPerColumn + ((colIdx >= remainderColumns) ? remainderColumns : colIdx);
					int extraWidth = extraPerColumn + ((colIdx >= remainderColumns) ? 0 : 1);
					Rectangle rectangle = pwloopContainer.Rectangle;
					rectangle.X += shiftX;
					rectangle.Width += extraWidth;
					pwloopContainer.Rectangle = rectangle;
					pwloopContainer.RecursionChildrenFill(true, extraWidth, false, 0);
				}
			}
		}

		private void updateRowColCount(int rowIdx, int colIdx)
		{
			// Keeps the highest row and column index seen; the counts are these plus one, so a
			// list with one copy or none reports 1 by 1.
			if (rowIdx > this._maxRowIdx)
			{
				this._maxRowIdx = rowIdx;
			}
			if (colIdx > this._maxColIdx)
			{
				this._maxColIdx = colIdx;
			}
		}

		private IDataHelper createTansposedDataHelper(IWidgetExecuteHelper helper)
		{
			// Builds a data helper over the transposed rows and their list form, both read from
			// the engine's data helper for this list's datasource; it returns null when no
			// transposer is set.
			if (this._transpose != null)
			{
				Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection rows = this._transpose.trans(helper.DataHelper, this.getDatasource());
				IList list = this._transpose.ToList(helper.DataHelper, this.getDatasource());
				return new TransposedDataHelper(rows, list);
			}
			return null;
		}

        public int getOutputRowsCount()
		{
			return this._maxRowIdx + 1;
		}

        public int getOutputColsCount()
		{
			return this._maxColIdx + 1;
		}

		public void setAdjustHeight(bool isAdjustHeight)
		{
            this._isAdjustHeight = isAdjustHeight;
		}

		public bool isAdjustHeight()
		{
			return this._isAdjustHeight;
		}

		public void setMaxHeightToAdjust(int maxHeight)
		{
			this._maxHeightToAdjust = maxHeight;
		}

		public int getMaxHeightToAdjust()
		{
			return this._maxHeightToAdjust;
		}

		public void setRemainContent(bool isRemain)
		{
		}

		public bool isRemainContent()
		{
			return false;
		}

		public void setDatasource(string ds)
		{
			this._ds = ds;
		}

		public string getDatasource()
		{
			return this._ds;
		}

		public void setTranspose(DataTransposer transpose)
		{
			this._transpose = transpose;
		}

		public DataTransposer getTranspose()
		{
			return this._transpose;
		}

		public void setLoopContainer(PWLoopContainer ctn)
		{
			this._container = ctn;
		}

		public PWLoopContainer getLoopContainer()
		{
			return this._container;
		}

		public void setLoopOrientation(bool orientation)
		{
			this._loopOrientation = orientation;
		}

		public bool getLoopOrientation()
		{
			return this._loopOrientation;
		}

		public void setBlankRowStrategy(bool isBlankRowStrategy)
		{
            this._blankRowStrategy = isBlankRowStrategy;
		}

        public bool isBlankRowStrategy()
        {
            return this._blankRowStrategy;
        }

		public void setToUseOutWidth(bool toUseOutWidth)
		{
			this._toUseOutWidth = toUseOutWidth;
		}

		public bool isToUseOutWidth()
		{
			return this._toUseOutWidth;
		}

		public IList getOutputContainers()
		{
			if (this._outputContainers == null)
			{
				this._outputContainers = new System.Collections.ArrayList();
			}
			return this._outputContainers;
		}

        public bool IsOutputEnd()
		{
			// Without adjust height a single pass is the whole output, because leftover records
			// are dropped; with it, output ends only when the memo was reset to -1 after the last
			// record.
			if (this.isAdjustHeight())
			{
				return this.getMyContext().getDataCursorMemo() == -1;
			}
			return true;
		}

		public void relive()
		{
            this.getMyContext().requestRelive();
		}

		public void secondBirth()
		{
            this.getMyContext().requestSecondBirth();
		}

        public void SetPictureNotAdjustHeight(bool result)
        {
        }
        public bool GetPicturNotAdjustHeight()
        {
            return false;
        }


        public const bool Orientation_H = true;

        public const bool Orientation_V = false;

		private PWLoopContainer _container;

		private string _ds;

		/// <summary>
		/// Holds Orientation_H (true, rows first) or Orientation_V (false, columns first).
		/// </summary>
		private bool _loopOrientation;

		private bool _isAdjustHeight;

		private bool _toUseOutWidth;

        private bool _blankRowStrategy;

		private DataTransposer _transpose = null;

		private int _maxHeightToAdjust;

		/// <summary>
		/// Created on the first call to getOutputContainers; holds each executed PWLoopContainer in
		/// placement order, and adjustWidth reads them back.
		/// </summary>
		private System.Collections.ArrayList _outputContainers;

		private int _maxRowIdx = 0;

		private int _maxColIdx = 0;
	}
}
