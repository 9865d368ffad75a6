/*
 * Lays out a loop area by executing its one loop container once per data record and placing each
 * result in a grid of container-sized slots. Horizontal orientation fills rows left to right and
 * wraps to a new row. Vertical orientation fills columns top to bottom and then moves right. When
 * the area adjusts its height and fills up, the loop stops and the data position is saved in
 * LoopAreaContext. The next execution resumes from there, and IsOutputEnd reports false until the
 * data runs out. After layout the area can stretch its columns to the full width, and an
 * adjust-height area shrinks to the rows used.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Loop.Context;
using System;
using System.Collections;
using System.Drawing;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Loop
{
    public class PWLoopArea : AbstractPrintWidget, IAdjustHeightSupport, IDatasourceSupport, IPaginationSupport
    {
        /// <summary>
        /// Values for setLoopOrientation: true lays containers out horizontally and false
        /// vertically. Executing picks dealH or dealV from this.
        /// </summary>
        public const bool Orientation_H = true;
        public const bool Orientation_V = false;

        /// <summary>
        /// The design container executed for every record. Its outputs are collected in the output
        /// area's _outputContainers.
        /// </summary>
        private PWLoopContainer _container;
        private string _ds;
        private bool _loopOrientation;
        private bool _isAdjustHeight;
        private bool _toUseOutWidth;
        private bool _blankRowStrategy;
        private DataTransposer _transpose;

        private int _maxHeightToAdjust;
        private IList _outputContainers;
        /// <summary>
        /// Highest row and column indexes placed so far; the row and column counts are these plus
        /// one.
        /// </summary>
        private int _maxRowIdx;
        private int _maxColIdx;

        /// <summary>
        /// The container is duplicated through its own Copy, and the other listed settings are
        /// assigned field by field.
        /// </summary>
        public override IPrintWidget Copy()
        {
            PWLoopArea copy = (PWLoopArea)base.Copy();

            copy._container = (PWLoopContainer)_container.Copy();
            copy._ds = _ds;
            copy._loopOrientation = _loopOrientation;
            copy._isAdjustHeight = _isAdjustHeight;
            copy._toUseOutWidth = _toUseOutWidth;
            copy._blankRowStrategy = _blankRowStrategy;

            return copy;
        }

        public override ExecuteContext GetContext()
        {
            return getMyContext();
        }

        /// <summary>
        /// Creates the context on first use, bound to the data source set at that moment.
        /// </summary>
        private LoopAreaContext getMyContext()
        {
            if (_executeContext == null)
            {
                _executeContext = new LoopAreaContext(this.getDatasource());
            }

            return (LoopAreaContext)_executeContext;
        }

        protected override void Executing(IWidgetExecuteHelper helper, IPrintWidget outputWidget)
        {
            PWLoopArea outputArea = (PWLoopArea)outputWidget;
            String ds = outputArea.getDatasource();

            // 行列转置
            if (_transpose != null)
            {   // 行列转置DataHelper生成一次即可
                IDataHelper transposedDataHelper;
                // A memo of -1 means there is no paused position, so a new transposed helper is
                // built from the current record. Otherwise the helper kept from the previous
                // execution is reused.
                if (getMyContext().getDataCursorMemo() == -1)
                {
                    transposedDataHelper = createTansposedDataHelper(helper);
                    getMyContext().setKeepDataHelper(transposedDataHelper);
                    
                }
                else
                {
                    transposedDataHelper = getMyContext().getKeepDataHelper();
                }
                // The area context and the container context both receive the transposed helper
                // for ds.
                getMyContext().setContextDataHelper(transposedDataHelper, ds);
                this.getLoopContainer().getMyContext().setContextDataHelper(transposedDataHelper, ds);
            }

            IDataHelper dataHelper = this.GetDataHelper(helper, ds);
            // Moves a cursor that sits before the first record onto it, provided any record
            // exists. A cursor resumed partway through the data is left alone.
            if (dataHelper.IsBOF(ds) && !dataHelper.IsEOF(ds))
            {
                dataHelper.Next(ds);
            }

            if (this.getLoopOrientation())
            {   //横向
                this.dealH(outputArea, helper);
            }
            else
            {   //默认竖向
                this.dealV(outputArea, helper);
            }
        }

        /// <summary>
        /// Horizontal layout. addX and addY are the right and bottom edges of the slot about to be
        /// filled. Example: an area width of 300 and a container width of 100 give slots at x 0,
        /// 100 and 200. After the third slot addX is 400, which exceeds 300, so the next record
        /// starts a new row.
        /// </summary>
        private void dealH(PWLoopArea outputArea, IWidgetExecuteHelper helper)
        {
            // areaWidth为循环区域的最大宽度, 如果不自动换行, 就只会有一行
            int areaWidth = outputArea.Rectangle.Width;
            int areaHeight = outputArea.Rectangle.Height;

            int ctnWidth = outputArea.getLoopContainer().Rectangle.Width;
            int ctnHeight = outputArea.getLoopContainer().Rectangle.Height;

            // 最大输出高度
            int maxOutHeight;
            bool isAdapterHeight = outputArea.isAdjustHeight();
            bool isHasDataNextIsNUll = false;
            if (isAdapterHeight)
            {
                // With adjust height, the limit is the context's max height to adjust (or its
                // container height) minus the area's top. Otherwise it is the area's own height.
                maxOutHeight = (GetContext().isAdjustHeight() ?
                        GetContext().getMaxHeightToAdjust() :
                        GetContext().getContainerHeight())
                                - outputArea.Rectangle.Y;
            }
            else
            {
                maxOutHeight = areaHeight;
            }

            string ds = outputArea.getDatasource();

            IDataHelper dataHelper = GetDataHelper(helper, ds);

            int rowIdx = 0;
            int colIdx = 0;
            int addX = ctnWidth;// 把一个容器作为一个规整的单元
            int addY = ctnHeight;

            int outHeight = addY;
            int outWidth = addX;

            bool hasData = !dataHelper.IsEOF(ds);
            bool isBlankRow = false;
            bool lastNoData = !hasData;

            while (hasData)
            {   //存在数据
                executeContainer(helper, outputArea, isBlankRow, rowIdx, colIdx, addX, addY, ctnWidth, ctnHeight);
            
                bool dataHasNext = dataHelper.HasNext(ds);
                // With the blank-row strategy, hasData stays true. After the data ends, the loop
                // keeps placing containers flagged blank and stops only through a break below.
                if (outputArea.isBlankRowStrategy())
                {
                    isBlankRow = !dataHasNext;
                }
                else
                {
                    hasData = dataHasNext;
                }
                lastNoData = !dataHasNext;
                // isHasDataNextIsNUll stays false, so the cursor advances here, right after each
                // container runs, unless it is already at EOF.
                if (!isHasDataNextIsNUll)
                {
                    if (!dataHelper.IsEOF(ds))
                    {
                        dataHelper.Next(ds);
                    }
                }

                // outWidth keeps the widest right edge reached so far.
                if (outWidth < addX)
                {
                    outWidth = addX;    
                }

                addX += ctnWidth;
                colIdx++;

                if (addX > areaWidth)
                {   // 如果已经超出范围限制, 换行新起
                    // With adjust height and no data left, the loop stops at the wrap so no empty
                    // row is started. Blank filling therefore only completes the current row.
                    if (isAdapterHeight && lastNoData)
                    {
                        break;
                    }
                    addY += ctnHeight;
                    rowIdx++;
                    if (addY > maxOutHeight)
                    {   // 换行后超出范围限制，暂停循环
                        // The area is full. With adjust height, lastNoData becomes false, so the
                        // cursor is saved and the next execution resumes. Without it, lastNoData
                        // becomes true and the rest of the data is not resumed.
                        lastNoData = !isAdapterHeight;
                        break;
                    }

                    addX = ctnWidth;
                    colIdx = 0;
                    // outHeight grows only when a new row begins, so it ends as the bottom of the
                    // last row started.
                    outHeight = addY;
                }
                

                if (isHasDataNextIsNUll)
                {
                    if (!dataHelper.IsEOF(ds))
                    {
                        dataHelper.Next(ds);
                    }                    
                }
            }

            int memoCursor;
            // A memo of -1 marks the area as finished. Otherwise the current position is stored
            // for the next execution.
            if (lastNoData)
            {
                getMyContext().setDataCursorMemo(-1);
            }
            else
            {
                memoCursor = dataHelper.GetCurrentPositon(ds);
                getMyContext().setDataCursorMemo(memoCursor);
            }

            adjustWidth(outputArea, areaWidth, outWidth);
            // Only an adjust-height area changes its height, to the rows actually used.
            if (isAdapterHeight)
            {
                outputArea.Rectangle = (new Rectangle(outputArea.Rectangle.Location, 
                                        new Size(outputArea.Rectangle.Width, outHeight)));
            }
        }

        /// <summary>
        /// Vertical layout. It follows dealH, but containers stack down a column and then move
        /// right to the next column.
        /// </summary>
        private void dealV(PWLoopArea outputArea, IWidgetExecuteHelper helper)
        {
            // areaWidth为循环区域的最大宽度, 如果不自动换列, 就只会有一列
            int areaWidth = outputArea.Rectangle.Width;
            int areaHeight = outputArea.Rectangle.Height;

            int ctnWidth = outputArea.getLoopContainer().Rectangle.Width;
            int ctnHeight = outputArea.getLoopContainer().Rectangle.Height;

            // 最大输出高度
            int maxOutHeight;
            bool isAdapterHeight = outputArea.isAdjustHeight();
            bool isHasDataNextIsNUll = false;
            if (isAdapterHeight)
            {
                maxOutHeight = (GetContext().isAdjustHeight() ?
                        GetContext().getMaxHeightToAdjust() :
                        GetContext().getContainerHeight())
                                - outputArea.Rectangle.Y;
            }
            else
            {
                maxOutHeight = areaHeight;
            }

            string ds = outputArea.getDatasource();

            IDataHelper dataHelper = GetDataHelper(helper, ds);

            // The number of containers that fit in the height. Integer division drops a partial
            // slot, and a container height of zero would throw.
            int rowMaxView = maxOutHeight / ctnHeight;

            int colMaxView;
            // With adjust height, the column length is the smaller of what fits and the remaining
            // records spread evenly over the columns. Example: 10 remaining records over 3
            // columns, with room for 5, give ceil(10/3) = 4 per column, so the columns hold 4, 4
            // and 2.
            if (isAdapterHeight)
            {
                int colCount = areaWidth / ctnWidth;
                int rowCount = dataHelper.GetRowsCount(ds);
                int cursor = getMyContext().getDataCursorMemo();
                // A cursor of -1 counts as 0, so every row is treated as remaining.
                int remainingRowsCount = rowCount - (cursor < 0 ? 0 : cursor);
                int rowsCount = remainingRowsCount / colCount + (remainingRowsCount % colCount > 0 ? 1 : 0);

                colMaxView = (rowsCount > rowMaxView)
                                ? rowMaxView
                                : rowsCount;
            }
            else
            {
                colMaxView = rowMaxView;
            }

            int rowIdx = 0;
            int colIdx = 0;
            int addX = ctnWidth;
            int addY = ctnHeight;   //循环容器高度过转置循环容器的高度

            int outHeight = addY;
            int outWidth = addX;

            bool hasData = !dataHelper.IsEOF(ds);
            bool isBlankRow = false;
            bool isLastNoData = !hasData;

            while (hasData)
            {   // 存在数据
                executeContainer(helper, outputArea, isBlankRow, rowIdx, colIdx, addX, addY, ctnWidth, ctnHeight);
                
                bool dataHasNext = dataHelper.HasNext(ds);
                if (outputArea.isBlankRowStrategy())
                {
                    isBlankRow = !dataHasNext;
                }
                else
                {
                    hasData = dataHasNext;
                }
                isLastNoData = !dataHasNext;
                if (!isHasDataNextIsNUll)
                {
                    // Unlike dealH, this advances only when HasNext is true, so the cursor stays
                    // on the last record.
                    if (dataHasNext)
                    {
                        dataHelper.Next(ds);
                    }
                }

                if (outHeight < addY)
                {
                    outHeight = addY;
                }

                addY += ctnHeight;
                rowIdx++;

                // colMaxView is the number of containers per column. Reaching it moves placement
                // to the next column.
                if (rowIdx >= colMaxView)
                {   // 如果已经超出范围限制, 换列新起
                    if (isAdapterHeight && isLastNoData)
                    {
                        break;
                    }
                    addX += ctnWidth;
                    colIdx++;
                    if (addX > areaWidth)
                    {   // 换行后超出范围限制，暂停循环
                        isLastNoData = !isAdapterHeight;
                        break;
                    }

                    addY = ctnHeight;
                    rowIdx = 0;
                    // outWidth rises to the new column's right edge only while data continues.
                    // Under the blank-row strategy, hasData is always true here.
                    if (hasData)
                    {
                        outWidth = addX;
                    }

                }

                if (isHasDataNextIsNUll)
                {
                    if (dataHasNext)
                    {
                        dataHelper.Next(ds);
                    }                   
                }
            }

            
            int memoCursor;
            
            if (isLastNoData)
            {
                getMyContext().setDataCursorMemo(-1);
            }
            else
            {
                memoCursor = dataHelper.GetCurrentPositon(ds);
                getMyContext().setDataCursorMemo(memoCursor);
            }

            adjustWidth(outputArea, areaWidth, outWidth);
            if (isAdapterHeight)
            {
                outputArea.Rectangle = (new Rectangle(outputArea.Rectangle.Location,
                                        new Size(outputArea.Rectangle.Width, outHeight)));
            }
        }

        /// <summary>
        /// Runs the shared design container for one slot. It sets the container's data source,
        /// blank flag and outputed parent, then executes it. The result is placed at (addX -
        /// ctnWidth, addY - ctnHeight), added to the output area's list, and counted in the output
        /// area's row and column maxima.
        /// </summary>
        private void executeContainer(IWidgetExecuteHelper helper, PWLoopArea outputArea, bool isBlankRow, int rowIdx, int colIdx, int addX, int addY, int ctnWidth, int ctnHeight)
        {
            this.getLoopContainer().setDatasource(outputArea.getDatasource());
            this.getLoopContainer().getMyContext().setBlankRow(isBlankRow);
            this.getLoopContainer().getMyContext().setOutputedParent(R1PrintEngine.CreateOutputedParent(outputArea.GetOutputedParent(), outputArea));

            // 执行循环容器
            PWLoopContainer each = (PWLoopContainer)this.getLoopContainer().Execute(helper);

            each.setRowIdx(rowIdx);
            each.setColIdx(colIdx);
            Rectangle rec = each.Rectangle;
            rec.X = addX - ctnWidth;
            rec.Y = addY - ctnHeight;
            each.Rectangle = rec;
            outputArea.getOutputContainers().Add(each);

            outputArea.updateRowColCount(rowIdx, colIdx);
        }

        /// <summary>
        /// Spreads unused width over the output columns when isToUseOutWidth is set. Column c moves
        /// right by c*gapAdd + min(c, gapLeft) and widens by gapAdd, plus one more if c &lt;
        /// gapLeft. Example: a gap of 10 over 3 columns gives gapAdd 3 and gapLeft 1. The columns
        /// widen by 4, 3 and 3 and shift by 0, 4 and 7, so the last one ends 10 further right.
        /// </summary>
        private void adjustWidth(PWLoopArea outputArea, int areaWidth, int widthUsed)
        {
            if (outputArea.isToUseOutWidth() && widthUsed < areaWidth)
            {
                int gap = areaWidth - widthUsed;
                int gapAdd = gap / outputArea.getOutputColsCount();
                int gapLeft = gap % outputArea.getOutputColsCount();
                foreach (object child in outputArea.getOutputContainers())
                {
                    PWLoopContainer each = (PWLoopContainer)child;
                    int colIdx = each.getColIdx();
                    int offset = colIdx * gapAdd + (colIdx < gapLeft ? colIdx : gapLeft);
                    int addWidth = gapAdd + (colIdx < gapLeft ? 1 : 0);

                    Rectangle rec = each.Rectangle;
                    rec.X += offset;
                    rec.Width += addWidth;
                    each.Rectangle = rec;
                    each.RecursionChildrenFill(true, addWidth, false, 0);
                }
            }
        }

        private void updateRowColCount(int rowIdx, int colIdx)
        {
            if (rowIdx > _maxRowIdx)
            {
                _maxRowIdx = rowIdx;
            }
            if (colIdx > _maxColIdx)
            {
                _maxColIdx = colIdx;
            }
        }

        /// <summary>
        /// Builds the transposed helper from the current record of this area's data source, read
        /// through helper.DataHelper. It returns null when no transposer is set.
        /// </summary>
        private IDataHelper createTansposedDataHelper(IWidgetExecuteHelper helper)
        {
            if (_transpose != null)
            {
                Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection objs = _transpose.trans(helper.DataHelper, getDatasource());
                IList ListOfData = _transpose.ToList(helper.DataHelper, getDatasource());

                return new TransposedDataHelper(objs, ListOfData);
            }
            return null;
        }
        //控制拉伸的，返回值为最长行数
        public int getOutputRowsCount()
        {
            return _maxRowIdx + 1;
        }

        public int getOutputColsCount()
        {
            return _maxColIdx + 1;
        }

        public void setAdjustHeight(bool isAdjustHeight)
        {
            _isAdjustHeight = isAdjustHeight;
        }

        public bool isAdjustHeight()
        {
            return _isAdjustHeight;
        }

        public void setMaxHeightToAdjust(int maxHeight)
        {
            _maxHeightToAdjust = maxHeight;
        }

        public int getMaxHeightToAdjust()
        {
            return _maxHeightToAdjust;
        }

        /// <summary>
        /// A loop area never keeps leftover content because resuming goes through the cursor memo.
        /// Setting has no effect, and isRemainContent is always false.
        /// </summary>
        public void setRemainContent(bool isRemain)
        {

        }

        public bool isRemainContent()
        {
            return false;
        }

        public void setDatasource(string ds)
        {
            _ds = ds;
        }

        public string getDatasource()
        {
            return _ds;
        }

        public void setTranspose(DataTransposer transpose)
        {
            _transpose = transpose;
        }

        public DataTransposer getTranspose()
        {
            return _transpose;
        }

        public void setLoopContainer(PWLoopContainer ctn)
        {
            _container = ctn;
        }

        public PWLoopContainer getLoopContainer()
        {
            return _container;
        }

        public void setLoopOrientation(bool orientation)
        {
            _loopOrientation = orientation;
        }

        public bool getLoopOrientation()
        {
            return _loopOrientation;
        }

        public void setBlankRowStrategy(bool isBlankRowStrategy)
        {
            _blankRowStrategy = isBlankRowStrategy;
        }

        public bool isBlankRowStrategy()
        {
            return _blankRowStrategy;
        }

        public void setToUseOutWidth(bool toUseOutWidth)
        {
            _toUseOutWidth = toUseOutWidth;
        }

        public bool isToUseOutWidth()
        {
            return _toUseOutWidth;
        }

        public IList getOutputContainers()
        {
            if (_outputContainers == null)
            {
                _outputContainers = new ArrayList();
            }
            return _outputContainers;
        }

        /// <summary>
        /// Only adjust-height areas can span executions, and they finish when the cursor memo is
        /// -1. Other areas always report finished.
        /// </summary>
        public bool IsOutputEnd()
        {
            if (isAdjustHeight())
            {
                return this.getMyContext().getDataCursorMemo() == -1;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// relive and secondBirth only record the request in the context.
        /// </summary>
        public void relive()
        {
            getMyContext().requestRelive();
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
    }
}
