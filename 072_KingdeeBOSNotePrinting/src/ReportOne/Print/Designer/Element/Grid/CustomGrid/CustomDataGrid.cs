/*
 * Models a print-designer grid with a repeatable detail row. Heights count each DataGridDetailRow
 * once per repeat, while widths are plain sums of the columns. mouseMoved must run first: it turns
 * the pointer position into an operation code and a target row or column index, kept in
 * _gridMouseOperateState. mouseDragged and getAdjustingLine then read that state to preview and
 * apply a resize. Every cell is a sub-container for child report objects, and after an adjustment
 * layoutAllSubContainer stretches fill-flagged children to the cell's inner size. checkProperty
 * warns when a repeating detail row sits beside rows that are not shown on every page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer.Selection;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Ruler;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property.Check;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Data;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;

using Kingdee.BOS.Resource;

using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.CustomGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using Kingdee.BOS.PrintModel.ReportOne.Form.Designer.Util;
using DataGridCell = Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid.DataGridCell;


namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.CustomGrid
{
    /// <summary>
    /// Sub-elements can never be removed through this grid, printing is switched on at
    /// construction, and the no-print property is reported as unsupported.
    /// </summary>
    public class CustomDataGrid: AbstractDataGrid, ICompositeContainer, IPropertyUnsupported
    {

        public CustomDataGrid()
            : base()
        {
            // Printing starts enabled, and getUnsupportedPropertyKeys lists the no-print key as
            // unsupported, so this setting stays as set here.
            setPrint(true);
        }
        override protected IReportObjectRenderer CreateRenderer()
        {
            return new CustomGridRenderer();
        }

        /// <summary>
        /// Every request is refused whatever the element is; removeSubElement below refuses the
        /// removal itself in the same way.
        /// </summary>
        public override bool isSubElementCanRemove(IElement ele)
        {
            return false;
        }

        public override bool removeSubElement(IElement ele)
        {
            return false;
        }
        
        /// <summary>
        /// Scans from the top and returns the first detail row for which isBackwardForward is
        /// false. A grid without such a row is treated as invalid and throws, and checkProperty
        /// relies on this to find the row whose repeat count it inspects.
        /// </summary>
        public int getIndexOfDetailRow()
        {
            for (int i = 0; i < getRowsCount(); i++)
            {
                AbstractRow row = getRow(i);
                if (row is AbstractDetailRow)
                {
                    if (!((IDataGridRow)row).isBackwardForward())
                    {
                        return i;
                    }
                }
            }
            throw new Exception("The DataGrid has no DetailRow. It's invalid.");
        }

        /// <summary>
        /// True when the row directly above or directly below is a group row whose getGroup()
        /// result compares equal to this one's. The bounds checks keep the first and last rows from
        /// reading outside the grid.
        /// </summary>
        private Boolean isNextRowSameGroup(AbstractGroupRow groupRow)
        {
            int indexOfGroup = getIndexOfRow(groupRow);
            if (indexOfGroup > 0)
            {
                if (isSameGroup(groupRow, getRow(indexOfGroup - 1)))
                {
                    return true;
                }
            }
            if (indexOfGroup < getRowsCount() - 1)
            {
                if (isSameGroup(groupRow, getRow(indexOfGroup + 1)))
                {
                    return true;
                }
            }
            return false;
        }

        private Boolean isSameGroup(AbstractGroupRow targetRow, AbstractRow compareRow)
        {
            if (compareRow is AbstractGroupRow)
            {
                return ((AbstractGroupRow)targetRow).getGroup() == ((AbstractGroupRow)compareRow).getGroup();
            }
            else
                return false;
        }

        private Boolean isMoreThanOneDetailRow()
        {
            return false;
        }


        /// <summary>
        /// Returns the first contiguous run of detail rows as a half-open range {start, end}.
        /// Example: Normal, Detail, Detail, Normal gives {1, 3}. If the run reaches the last row,
        /// end falls back to the row count, so Normal, Detail gives {1, 2}. Detail rows after a
        /// later gap are not included.
        /// </summary>
        public override int[] locateDetailRow()
        {
            int[] detailLocation = new int[2];
            // -1 marks an end that is not yet found, so the fallback after the loop can set it to
            // the row count.
            detailLocation[1] = -1;
            bool findFlag = true;
            int rowCount = getRowsCount();

            for (int i = 0; i < rowCount; i++)
            {
                if (findFlag && getRow(i) is AbstractDetailRow)
                {
                    detailLocation[0] = i;
                    findFlag = false;
                }
                else if (!findFlag && !(getRow(i) is AbstractDetailRow))
                {
                    detailLocation[1] = i;
                    break;
                }
            }

            if (detailLocation[1] < 0)
            {
                detailLocation[1] = rowCount;
            }
            return detailLocation;
        }

        /// <summary>
        /// Created on the first request and cached in _bindDs, so later calls return the same
        /// instance.
        /// </summary>
        public override IBindDataSource GetDataSource()
        {
            if (_bindDs == null) _bindDs = new R1PrintBindDataSource();
            return _bindDs;
        }

        /// <summary>
        /// Returns the node constant for custom data grids as a string, not a System.Type.
        /// </summary>
        public override string GetType()
        {
            return R1PrintConstant.Node_CustomDataGrid;
        }

        public override Boolean IsDraggedCanBind(Object mc, Field mf, IElement subElement)
        {
            return true;
        }

        public override string GetIdPrefix()
        {
            return "customDataGrid";
        }


      

        public override string GetTypePrompt()
        {
            return ResManager.LoadKDString("动态表格", "002425030028798", SubSystemType.REPORT, new object[0]);
        }


        /// <summary>
        /// Recomputed from the rows instead of read from _heightLom: each row's height times its
        /// drawing count. Example: a header of 50 plus a detail row of 100 repeated 5 times gives
        /// 550.
        /// </summary>
        public override int getHeightLom()
        {
            int totalHeight = 0;
            for (int i = 0; i < getRowsCount(); i++)
            {
                AbstractRow row = getRow(i);
                totalHeight += row.getHeightLom() * getRowDrawingTimes(row);
            }
            return totalHeight;
        }


        public override int getFeatHeight()
        {
            return addRowHeight(0, getRowsCount());
        }

        /// <summary>
        /// Sums the rows in the half-open range [fromIdx, toIdx) and counts a repeated detail row
        /// once per drawing. getRelativePosition uses this for a row's y offset.
        /// </summary>
        private int addRowHeight(int fromIdx, int toIdx)
        {
            int totalHeight = 0;
            for (int i = fromIdx; i < toIdx; i++)
            {
                AbstractRow row = getRow(i);
                totalHeight += row.getFeatHeight() * getRowDrawingTimes(row);
            }
            return totalHeight;
        }

        /// <summary>
        /// Example: a DataGridDetailRow with repeat count 3 is drawn 3 times. A count of 0 or any
        /// negative count falls back to 1, and so does every row of another type.
        /// </summary>
        public override int getRowDrawingTimes(AbstractRow row)
        {
            if (row is DataGridDetailRow)
            {
                int repeatTimes = ((DataGridDetailRow)row).getRepeatTimes();
                if (repeatTimes == 0)
                {
                    return 1;
                }
                return (repeatTimes > 0? repeatTimes : 1);
            }
            else
                return 1;
        }

        /// <summary>
        /// Stores the requested height, lets GridLayoutUtil spread it over the rows, then notifies
        /// listeners with the old and new requested values. getHeightLom reads the rows back rather
        /// than _heightLom.
        /// </summary>
        public override void setHeightLom(int height)
        {
            int oldHeight = _heightLom;
            _heightLom = height;
            GridLayoutUtil.layoutPrintGridHeight(this, _heightLom);
            firePropertyChange("heightLom", oldHeight, height);
        }


        public override int getWidthLom()
        {
            int totalWidth = 0;
            for (int i = 0, n = getColumnsCount(); i < n; i++)
            {
                totalWidth += getColumn(i).getWidthLom();
            }
            return totalWidth;
        }

        /// <summary>
        /// Same order as setHeightLom: store, lay out the column widths through GridLayoutUtil,
        /// then fire the change. getWidthLom sums the columns rather than reading _widthLom.
        /// </summary>
        public override void setWidthLom(int width)
        {
            int oldWidth = _widthLom;
            _widthLom = width;
            GridLayoutUtil.layoutWidth(this, _widthLom);
            firePropertyChange("widthLom", oldWidth, width);
        }
       
        /// <summary>
        /// Here Point.X holds the row index and Point.Y the column index, the reverse of the screen
        /// axes. A row sets only X and a column only Y, so a row starts at the left edge and a
        /// column at the top. Example: a cell at row 2, column 1, below a row of 20 and a detail
        /// row of 30 repeated twice, right of a column 40 wide, gives (40, 80) plus the grid
        /// offset.
        /// </summary>
        public override Point getRelativePosition(IElement ele)
        {
            Point index = new Point(0, 0);
            if (ele is AbstractCell)
            {
                index = getIndexOfCell((AbstractCell)ele);
            }
            else if (ele is AbstractRow)
            {
                index.X = getIndexOfRow((AbstractRow)ele);
            }
            else if (ele is AbstractColumn)
            {
                index.Y = getIndexOfColumn((AbstractColumn)ele);
            }

            int y = addRowHeight(0, index.X);
            int x = 0;
            for (int i = 0; i < index.Y; i++)
            {
                x += getColumn(i).getFeatWidth();
            }

            return new Point(x + getOffsetX(), y + getOffsetY());
        }

        /// <summary>
        /// A cell's height uses one copy of its row, even when that row repeats. The first cell of
        /// a merge block takes the whole block's size, while any other cell of the block gets a
        /// single-cell size. A cell not found in the grid yields Rectangle.Empty, and a row or
        /// column not found keeps a zero height or width.
        /// </summary>
        public override Rectangle getSubElementRectangle(IElement ele)
        {
            Rectangle rect = new Rectangle();
            Point relativePosition = getRelativePosition(ele);
            if (ele is AbstractCell)
            {
                Point index = getIndexOfCell((AbstractCell)ele);

                if (index.X < 0 || index.Y < 0)
                    return Rectangle.Empty;
                rect.X = relativePosition.X;
                rect.Y = relativePosition.Y;

                MergeBlock mb = ((AbstractCell)ele).getMergeBlock();
                if (mb != null && mb.isFirstCell(index.X, index.Y))
                {
                    rect.Width = mb.getBlockWidth(this);
                    rect.Height = mb.getBlockHeight(this);
                }
                else
                {
                    rect.Width = getColumn(index.Y).getFeatWidth();
                    rect.Height = getRow(index.X).getFeatHeight();
                }
            }
            else if (ele is AbstractRow)
            {
                rect.X = getOffsetX();
                rect.Y = relativePosition.Y;
                rect.Width = getFeatWidth();
                int indexRow = getIndexOfRow((AbstractRow)ele);
                if (indexRow >= 0)
                    rect.Height = getRow(indexRow).getFeatHeight();
            }
            else if (ele is AbstractColumn)
            {
                rect.X = relativePosition.X;
                rect.Y = getOffsetY();
                rect.Height = getFeatHeight();
                int indexCol = getIndexOfColumn((AbstractColumn)ele);
                if (indexCol >= 0)
                    rect.Width = getColumn(indexCol).getFeatWidth();
            }
            return rect;
        }

        /// <summary>
        /// Walks down from the grid's y offset, and a repeated detail row covers all of its copies
        /// under one index. Example: with zero offset and rows of 20 and 30 repeated twice, y 15
        /// gives 0, y 25 gives 1, and y 90 gives -1, as does any negative y.
        /// </summary>
        protected int getIndexOfRowByPoint(int pixelYAtGrid)
        {
            if (pixelYAtGrid < 0) return -1;
            int tmpY = getOffsetY();
            for (int i = 0, n = getRowsCount(); i < n; i++)
            {
                AbstractRow row = getRow(i);
                tmpY += row.getFeatHeight() * getRowDrawingTimes(row);
                if (pixelYAtGrid < tmpY)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Same walk over the column widths; a negative x or an x past the last column gives -1.
        /// </summary>
        protected override int getIndexOfColumnByPoint(int pixelXAtGrid)
        {
            if (pixelXAtGrid < 0) return -1;
            int tmpX = getOffsetX();
            for (int i = 0, n = getColumnsCount(); i < n; i++)
            {
                tmpX += getColumn(i).getFeatWidth();
                if (pixelXAtGrid < tmpX)
                {
                    return i;
                }
            }
            return -1;
        }


        /// <summary>
        /// Hit-tests in grid-local coordinates and stores an operation code plus a target index in
        /// _gridMouseOperateState. The checks run in this order and the first hit wins: left edge
        /// with a row under the pointer, top edge with a column under it, then column borders, then
        /// row borders. When nothing is hit the code is reset to 0 and the method returns false.
        /// </summary>
        public override bool mouseMoved(MouseEventArgs evt, Point ptAtPage)
        {

            // ptAtPage is in page coordinates, and subtracting the grid's page origin puts (0,0)
            // at the grid's top-left corner.
            Point ptStart = ContainerUtil.getPointAtPage(this);
            Point pt4Grid = ptAtPage;
            pt4Grid.Offset(-ptStart.X, -ptStart.Y);

            int targetLineIdx;

            if (isNearEnough(pt4Grid.X, 0))
            {
                targetLineIdx = getIndexOfRowByPoint(pt4Grid.Y);
                if (targetLineIdx >= 0)
                {
                    _gridMouseOperateState.setOperate(48);
                    _gridMouseOperateState.setTargetLineIdx(targetLineIdx);
                    return true;
                }
            }

            if (isNearEnough(pt4Grid.Y, 0))
            {
                targetLineIdx = getIndexOfColumnByPoint(pt4Grid.X);
                if (targetLineIdx >= 0)
                {
                    _gridMouseOperateState.setOperate(64);
                    _gridMouseOperateState.setTargetLineIdx(targetLineIdx);
                    return true;
                }
            }

            // Ctrl held asks to keep the parent's size. isKeepParentSize then decides whether the
            // last border is left out of the hit test.
            Boolean keepParentSize = (Control.ModifierKeys & Keys.Control) != 0;

            // Column borders are only looked for while the pointer is vertically inside the grid.
            // The target i + 1 names the border to the right of column i.
            if (pt4Grid.Y < Math.Min(getOffsetY() + getFeatHeight(), getFeatHeight()) && pt4Grid.Y > 0)
            {
                int tmpX = getOffsetX();
                int ColsCount = getColumnsCount();

                if (isKeepParentSize(true, keepParentSize))
                    ColsCount--;
                for (int i = 0; i < ColsCount; i++)
                {
                    tmpX += getColumn(i).getFeatWidth();
                    if (isNearEnough(pt4Grid.X, tmpX))
                    {
                        _gridMouseOperateState.setOperate(16);
                        _gridMouseOperateState.setTargetLineIdx(i + 1);
                        return true;
                    }
                }
            }

            if (pt4Grid.X < Math.Min(getOffsetX() + getFeatWidth(), getFeatWidth()) && pt4Grid.X > 0)
            {
                int tmpY = getOffsetY();
                int RowsCount = getRowsCount();

                if (isKeepParentSize(false, keepParentSize))
                    RowsCount--;
                // Row borders are added up like rows, except that a detail row's extra copies are
                // added only when the next row is reached. Example: a row of 20, a detail row of
                // 30 repeated 3 times, then a row of 10 give borders at 20, 50 and 120 for targets
                // 1, 2 and 3.
                for (int i = 0; i < RowsCount; i++)
                {
                    AbstractRow row = this.getRow(i);
                    if (i > 0
                        && this.getRow(i - 1) is DataGridDetailRow)
                    {
                        DataGridDetailRow detailRow = (DataGridDetailRow)this.getRow(i - 1);
                        tmpY += (this.getRowDrawingTimes(detailRow) - 1) * detailRow.getFeatHeight() + row.getFeatHeight();
                    }
                    else
                    {
                        tmpY += row.getFeatHeight();
                    }
                    if (isNearEnough(pt4Grid.Y, tmpY))
                    {
                        _gridMouseOperateState.setOperate(32);
                        _gridMouseOperateState.setTargetLineIdx(i + 1);
                        return true;
                    }
                }
            }

            _gridMouseOperateState.setOperate(0);
            return false;
        }

        /// <summary>
        /// Builds the preview for an active resize. It sums the sizes before the target border,
        /// then adds the drag delta and the grid offset. The rectangle runs from there to the far
        /// edge of the grid, or has zero extent on that axis when the parent size is kept, and it
        /// spans the grid's full size on the other axis.
        /// </summary>
        protected override Rectangle getAdjustingLine(Point delta, Boolean isKeepParentSize)
        {
            int targetLineIdx = _gridMouseOperateState.getTargetLineIdx();
            if (_gridMouseOperateState.isHorizontalAdjust())
            {
                int horizenLine = 0;
                int i = 0;
                for (; i < targetLineIdx; i++)
                {
                    horizenLine += getColumn(i).getFeatWidth();
                }
                int lenLocal = 0;
                if (!isKeepParentSize)
                    lenLocal = this.getFeatWidth() - horizenLine;

                return new Rectangle(horizenLine + delta.X + this.getOffsetX(), this.getOffsetY(), lenLocal, getHeight());
            }
            else if (_gridMouseOperateState.isVerticalAdjust())
            {
                int verticalLine = 0;
                int i = 0;
                AbstractRow row;
                for (; i < targetLineIdx; i++)
                {
                    row = getRow(i);
                    // Same accumulation as the row-border hit test in mouseMoved, so the preview
                    // starts at the border that was hit.
                    if (i > 0 && this.getRow(i - 1) is DataGridDetailRow)
                    {
                        DataGridDetailRow detailRow = (DataGridDetailRow)this.getRow(i - 1);
                        verticalLine += (this.getRowDrawingTimes(detailRow) - 1) * detailRow.getFeatHeight() + row.getFeatHeight();
                    }
                    else
                    {
                        verticalLine += getRow(i).getFeatHeight();
                    }
                }
                int lenLocal = 0;
                if (!isKeepParentSize)
                    lenLocal = getHeight() - verticalLine;

                return new Rectangle(getOffsetX(), verticalLine + delta.Y + getOffsetY(), getFeatWidth(), lenLocal);

            }
            else
                return Rectangle.Empty;
        }

        /// <summary>
        /// Acts only after mouseMoved has stored an adjust state; the Ctrl key is read again at
        /// drag time.
        /// </summary>
        public override void mouseDragged(PageContainer ctrl, Point mousePoint, Point dragStartPoint, IR1Ruler hRuler, IR1Ruler vRuler)
        {
            if (_gridMouseOperateState.isHorizontalAdjust() || _gridMouseOperateState.isVerticalAdjust())
            {
                adjustLine(ctrl, dragStartPoint, mousePoint, false, (Control.ModifierKeys & Keys.Control) != 0, hRuler, vRuler);
            }
        }
        
        protected override IGridsFactory getGridsFactory()
        {
            return DataGridFactory.getPrintDataGridFactory();
        }

        /// <summary>
        /// A new selection renderer is created on each call and bound to this grid.
        /// </summary>
        override public ICompositeSelectionRenderer getInnerSelectionRenderer()
        {
            GridElementSelectionRenderer gridSelectionRenderer = new GridElementSelectionRenderer();
            gridSelectionRenderer.setCompositeObject(this);
            return gridSelectionRenderer;
        }

        public override string[] GetPropertyPanelKeys(ICompositeObject co)
        {
            return new string[] { R1PrintPropertyPanelProvider.CustomDataGrid
                                    , R1PrintPropertyPanelProvider.Style
                                    , R1PrintPropertyPanelProvider.Border
                                    , R1PrintPropertyPanelProvider.ReportObjectCommon};
        }

        #region ICompositeContainer 成员

        /// <summary>
        /// For each cell that has children, a horizontally filling child is moved to x 0 and given
        /// the cell's inner width, and a vertically filling child likewise on the y axis. Nested
        /// containers are then laid out. IContainer is tested first, so an object of both kinds
        /// only gets layout().
        /// </summary>
        public void layoutAllSubContainer()
        {
            foreach (IContainer container in getSubContainers())
            {
                if (container.getChildrenCount() > 0)
                {
                    foreach (IReportObject subObj in container.getChildren())
                    {
                        if (subObj.isHorizontalFill())
                        {
                            subObj.setXLom(0);
                            subObj.setWidthLom(getSubContainerInsetsWidthLom(container));
                        }
                        if (subObj.isVerticalFill())
                        {
                            subObj.setYLom(0);
                            subObj.setHeightLom(getSubContainerInsetsHeightLom(container));
                        }
                        if (subObj is IContainer)
                        {
                            ((IContainer)subObj).layout();
                        }
                        else if (subObj is ICompositeContainer)
                        {
                            ((ICompositeContainer)subObj).layoutAllSubContainer();
                        }
                    }
                }
            }
        }

        public IContainer[] getSubContainers()
        {
            //R1Grid2表格从左到右，从上到下遍历
            return (IContainer[])getCellsList().ToArray(typeof(IContainer)); ;
        }

        /// <summary>
        /// Only cells can hold children. The child is added to the cell first, then given the
        /// cell's element path as its parent; removeChild undoes both in the same order.
        /// </summary>
        public void addChild(IContainer subElement, IReportObject child)
        {
            // 表格特殊处理
            if (!(subElement is AbstractCell))
            {
                throw new ArgumentException("SubElement must be Cell");
            }

            subElement.addChild(child, null);
            ElementPath parentPath = makeElementPath((AbstractCell)subElement);
            child.setParent(parentPath);
        }

        public void removeChild(IContainer subElement, IReportObject child)
        {
            subElement.removeChild(child);
            child.setParent(null);
        }

        /// <summary>
        /// Inner width of a cell: the merge block's width for a merged cell, otherwise the
        /// column's, minus left and right padding. Padding is ignored when the cell has no style or
        /// dock-fill is configured for its template id. Example: 1000 wide with padding 20 and 30
        /// gives 950. An argument that is not a cell fails the cast.
        /// </summary>
        public int getSubContainerInsetsWidthLom(IContainer subElement)
        {
            AbstractCell cell = (AbstractCell)subElement;
            int width = getCellWidthLom(cell);
            Style curStyle = cell.GetStyle();

            if (curStyle != null && (!DesignerConfig.ControlDockFill(cell.DBTemplateId)))
                return width - (curStyle.getPadding().getLeft() + curStyle.getPadding().getRight());
            else
                return width;
        }

        /// <summary>
        /// Same rule as the width, using the merge block or row height and subtracting top plus
        /// bottom padding.
        /// </summary>
        public int getSubContainerInsetsHeightLom(IContainer subElement)
        {
            AbstractCell cell = (AbstractCell)subElement;
            int height = getCellHeightLom(cell);
            Style curStyle = cell.GetStyle();
            if (curStyle != null && (!DesignerConfig.ControlDockFill(cell.DBTemplateId)))
                return height - (curStyle.getPadding().getTop() + curStyle.getPadding().getBottom());
            else
                return height;
        }

        private int getCellHeightLom(AbstractCell cell)
        {
            // An unmerged cell takes a single row's height, not multiplied by that row's repeat
            // count.
            MergeBlock mb = cell.getMergeBlock();
            if (mb != null)
            {
                return mb.getBlockHeightLom(this);
            }
            else
            {
                int rowIndex = getIndexOfCell(cell).X;
                
                return getRow(rowIndex).getHeightLom();
            }
        }

        private int getCellWidthLom(AbstractCell cell)
        {
            MergeBlock mb = cell.getMergeBlock();
            if (mb != null)
            {
                return mb.getBlockWidthLom(this);
            }
            else
            {
                int colIndex = getIndexOfCell(cell).Y;
                return getColumn(colIndex).getWidthLom();
            }
        }

        /// <summary>
        /// Smallest free vertical space in any cell of the row: the inner height minus the lowest
        /// child bottom. A cell inside a merge block is measured through the block's top-left cell.
        /// Example: inner heights of 100 and 100 with children reaching 60 and 80 give 20. A grid
        /// with no columns returns the row's height, and the result goes negative when children
        /// overflow.
        /// </summary>
        protected override int getRowChildrenMinRemain(int rowIdx)
        {
            int remain = int.MaxValue;
            for (int j = 0; j < getColumnsCount(); j++)
            {
                DataGridCell cell = (DataGridCell)getCell(rowIdx, j);
                MergeBlock mb = cell.getMergeBlock();
                if (mb != null)
                {
                    if (!mb.isFirstCell(rowIdx, j))
                    {
                        cell = (DataGridCell)getCell(mb.getTop(), mb.getLeft());
                    }
                }
                int childrenMaxBottomLom = ContainerUtil.searchChildrenMaxBottom(cell);
                int tmpRemain = getSubContainerInsetsHeightLom(cell) - childrenMaxBottomLom;
                if (tmpRemain < remain)
                {
                    remain = tmpRemain;
                }
            }
            if (remain == int.MaxValue)
            {
                remain = getRow(rowIdx).getHeightLom();
            }
            return remain;
        }

        /// <summary>
        /// Column counterpart of getRowChildrenMinRemain, using inner widths and the rightmost
        /// child edge. A grid with no rows returns the column's width.
        /// </summary>
        protected override int getColumnChildrenMinRemain(int colIdx)
        {
            int remain = int.MaxValue;
            for (int i = 0; i < getRowsCount(); i++)
            {
                DataGridCell cell = (DataGridCell)getCell(i, colIdx);
                MergeBlock mb = cell.getMergeBlock();
                if (mb != null)
                {
                    if (!mb.isFirstCell(i, colIdx))
                    {
                        cell = (DataGridCell)getCell(mb.getTop(), mb.getLeft());
                    }
                }
                int childrenMaxRight = ContainerUtil.searchChildrenMaxRight(cell);
                int tmpRemain = getSubContainerInsetsWidthLom(cell) - childrenMaxRight;

                if (tmpRemain < remain)
                {
                    remain = tmpRemain;
                }
            }
            if (remain == int.MaxValue)
            {
                remain = getColumn(colIdx).getWidthLom();
            }
            return remain;
        }

        #endregion

        /// <summary>
        /// Lays the cell children out again after an adjustment, so fill-flagged children follow
        /// the new cell sizes.
        /// </summary>
        public override void afterAdjusted()
        {
            //Container布局

            layoutAllSubContainer();
        }

        /// <summary>
        /// Printing cannot be switched off for this grid: the no-print key is reported as
        /// unsupported, matching setPrint(true) in the constructor.
        /// </summary>
        public IList getUnsupportedPropertyKeys()
        {
            return (new System.Collections.Generic.List<string> { PanelElementCommon.NSP_NoPrint });
        }

        public override bool isVerticalResizable()
        {
            return false;
        }

        /// <summary>
        /// Starts from the base class's findings, or from an empty info object. When the detail row
        /// repeats, it adds one warning for every row that implements IDisplayEveryPage but is not
        /// shown on every page. Group and normal rows get different messages, each with the row id
        /// embedded. Returns null when nothing was collected.
        /// </summary>
        public override ReportEleErrorInfo checkProperty()
        {
            ReportEleErrorInfo errorInfor;

            if (base.checkProperty() != null)
            {
                errorInfor = base.checkProperty();
            }
            else
            {
                errorInfor = new ReportEleErrorInfo(this);
            }

            // 如果表格数据行是动态套打行，要求其分组行和普通行也是套打升序
            if (((DataGridDetailRow)getRow(getIndexOfDetailRow())).getRepeatTimes() != 0)
            {
                // This loop runs only for a non-zero repeat count, positive or negative. Reaching
                // it needs a qualifying detail row, or getIndexOfDetailRow throws, and that row
                // must be a DataGridDetailRow, or the cast fails.
                for (int i = 0, n = getRowsCount(); i < n; i++)
                {
                    AbstractRow row = getRow(i);
                    if (row is IDisplayEveryPage)
                    {
                        if (!((IDisplayEveryPage)row).isDisplayEveryPage())
                        {
                            if (row is AbstractGroupRow)
                            {
                                errorInfor.addInfo(ResManager.LoadKDString("数据行是套打型,建议分组行", "002024030006826", SubSystemType.REPORT, new object[0]) 
                                                  + row.GetId() + ResManager.LoadKDString("设置每页出现", "002024030006829", SubSystemType.REPORT, new object[0]));
                            }
                            else if (row is AbstractNormalRow)
                            {
                                errorInfor.addInfo(ResManager.LoadKDString("数据行是套打型,建议普通行", "002024030006832", SubSystemType.REPORT, new object[0]) 
                                                  + row.GetId() + ResManager.LoadKDString("设置每页出现", "002024030006829", SubSystemType.REPORT, new object[0]));
                            }
                        }
                    }
                }
            }
            //如果没出问题，就返回null
            if (errorInfor.getInfosSize() > 0)
            {
                return errorInfor;
            }
            return null;
        }

        public override int ElementType
        {
            get
            {
                return (int)DesignerElementType.custom;
            }
        }
    }
}
