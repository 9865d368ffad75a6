/*
 * Renders a grid data model as a Windows Forms control and supports picking elements and finding
 * resize handles on it. A model is attached with setReportObject. Painting draws each cell,
 * drawing merged blocks once from their first cell, then a one-pixel outline, then red frames for
 * the selected elements. SelectObject maps a mouse point to an ElementPath by walking the grid's
 * sub-elements and nested containers, then stores it in the selection model, which drawSelection
 * and getDirectionByPoint later read. getDirectionByPoint tests a point against handle zones
 * around the selected item's rectangle and returns a direction code, filtered by the object's
 * lock, resize and fill flags.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ZENTEDEX;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Form
{
    public class KDDataGrid : Control
    {
        /// <summary>
        /// Size in pixels of each drag-handle hit zone; the zones reach this far outside a selected
        /// rectangle, plus one more pixel on the left and top.
        /// </summary>
        private const int BLOCK_WIDTH = 6;

        /// <summary>
        /// Direction codes: LEFT, RIGHT, TOP and BOTTOM are added together to form corners
        /// (LEFT+TOP=10, LEFT+BOTTOM=6, RIGHT+TOP=9, RIGHT+BOTTOM=5), and -1 means no handle is
        /// under the point.
        /// </summary>
        private const int DIRECTION_NULL = -1;
        private const int DIRECTION_CENTER = 0;
        private const int DIRECTION_RIGHT = 1;
        private const int DIRECTION_LEFT = 2;
        private const int DIRECTION_BOTTOM = 4;
        private const int DIRECTION_TOP = 8;
        /// <summary>
        /// Equals DIRECTION_LEFT + DIRECTION_TOP, the sum the hit test produces for the top-left
        /// corner.
        /// </summary>
        private const int DIRECTION_LEFT_TOP = 10;

        // 纯数据模型：用于纸张
        private Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid.DataGrid _grid;

        protected BorderRender _borderRender;
        protected BorderRender.BorderInfo _bi;
        /// <summary>
        /// Holds the ElementPath values of the current selection; SelectObject replaces it, and
        /// drawSelection and getDirectionByPoint read it.
        /// </summary>
        private ReportSelectionModel _selectionModel;

        public KDDataGrid()
            : base()
        {
            _bi = new BorderRender.BorderInfo(15);
            _selectionModel = new ReportSelectionModel();
        }

        public Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid.DataGrid DataGrid
        {
            get
            {
                return _grid;
            }
        }

        /// <summary>
        /// Attaches the model. Until this is called, OnPaint only draws the empty-grid message, and
        /// the other members that use _grid would dereference null.
        /// </summary>
        public void setReportObject(Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid.DataGrid obj)
        {
            this._grid = obj;
        }

        /// <summary>
        /// Delegates to the model and may return null, in which case drawCells falls back to the
        /// default style.
        /// </summary>
        public Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style getCellStyle(
                                               int row,
                                               int col
                                               )
        {
            return _grid.getCellStyle(row,col);
        }


        protected override void SetClientSizeCore(int x, int y)
        {
            base.SetClientSizeCore(x, y);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // With no model, only a localized message is drawn in the clip rectangle. Otherwise
            // cells are painted first, then the outline inset by one pixel so it stays inside the
            // control, then the selection frames last so they sit on top.
            if (_grid == null)
            {
                e.Graphics.DrawString(ResManager.LoadKDString("表格为空", "002024030006790", SubSystemType.RPTENGINE), Font, Brushes.Black, e.ClipRectangle);
            }
            else
            {
                // 绘制表格单元
                drawCells(e.Graphics);

                // 绘制边框 
                // 边框直接绘制在表格的区域去了
                // 处理方案：   工程区域加了一个像素，边框画在了工程的区域上，现在是其区域内缩
                e.Graphics.DrawRectangle(Pens.Black, 0, 0, Width - 1, Height - 1);

                // 绘制表格选择框
                drawSelection(e.Graphics);
            }

        }

        /// <summary>
        /// Walks the grid row by row, with y summing each row's fitted height and x summing each
        /// column's fitted width, so cell positions are running totals; e.g. columns 40 and 60 wide
        /// put the third column at x=100.
        /// </summary>
        protected virtual void drawCells(Graphics graphics)
        {
            // 纵坐标
            int y = 0;
            int x;
            int rows = _grid.getRowsCount();
            for (int row = 0; row < rows; row++)
            {
                // 横坐标
                x = 0;
                // 当前行的高度
                int nRowHeight = _grid.getRow(row).getFeatHeight();
                // The column count is read once per row and shared by every cell in it.
                for (int col = 0, iCols = _grid.getColumnsCount(); col < iCols; col++)
                {

                    // A cell inside a merge block that is not the block's first cell is skipped,
                    // but x still advances by its column width so later columns stay aligned.
                    bool isDrawCell = true;
                    // 当前列的宽度
                    int nColWidth = _grid.getColumn(col).getFeatWidth();

                    AbstractCell cell = _grid.getCell(row, col);
                    int width = 0;
                    int height = 0;
                    // 计算当前单元格所占区域横纵尺寸
                    if (cell.getMergeBlock() == null)
                    {
                        width = nColWidth;
                        height = nRowHeight;
                    }
                    else
                    {
                        MergeBlock block = cell.getMergeBlock();
                        // Only the block's first cell draws, using the block's full width and
                        // height, so the merged area is painted once.
                        if (block.isFirstCell(row, col))
                        {
                            width = block.getBlockWidth(_grid);
                            height = block.getBlockHeight(_grid);
                        }
                        else
                        {
                            isDrawCell = false;
                        }
                    }
                    if (isDrawCell)
                    {
                        Rectangle rectangle = new Rectangle(x, y, width, height);
                        // Picks a dashed gridline color that contrasts with the background:
                        // lighter when the background brightness is under 0.5, darker otherwise.
                        Color cborder = BackColor.GetBrightness() < 0.5 ?
                                                  ControlPaint.Light(BackColor) :
                                                  ControlPaint.Dark(BackColor);

                        using (Pen p = new Pen(cborder))
                        {
                            p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                            graphics.DrawRectangle(p, rectangle);
                        }

                        // 获取当前单元格的样式
                        Style style = getCellStyle(row,col);

                        // Only data-grid cells get text; other cell types show just the dashed
                        // frame.
                        if (cell is AbstractDataGridCell)
                        {
                            // 如果是值表达式，evaluate
                            ICellValue value = ((AbstractDataGridCell)cell).getValue();
                            drawText(graphics, value, rectangle, style == null ? Styles.getDefaultStyle() : style);
                        }
                    }
                    // Advances by the single column width even for a merged first cell; the
                    // block's extra width is covered as x advances over the skipped cells that
                    // follow.
                    x += nColWidth;
                }
                // 纵坐标累加
                y += nRowHeight;
            }
        }

        /// <summary>
        /// Draws the value's display string in the style's font, laid out within the cell rectangle
        /// with default alignment; a null value instead draws a fixed literal centered both
        /// horizontally and vertically.
        /// </summary>
        protected void drawText(Graphics graphics,
                                ICellValue value,
                                Rectangle rect,
                                Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style style
                                )
        {
            if (value != null)
            {
                graphics.DrawString(value.getDrawString(), style.getKDFont(), Brushes.Black, rect);
            }
            else
            {
                StringFormat stringFormat = new StringFormat();
                stringFormat.Alignment = StringAlignment.Center;
                stringFormat.LineAlignment = StringAlignment.Center;

                graphics.DrawString("Test", style.getKDFont(), Brushes.Black, rect, stringFormat);
            }
        }




        /// <summary>
        /// Frames each selected element in red, walking the selection from last to first and using
        /// the grid's rectangle for the last component of each path.
        /// </summary>
        private void drawSelection(Graphics g)
        {
            for (int i = _selectionModel.size() - 1; i >= 0; i--)
            {
                IElement element = (IElement)_selectionModel.get(i).getLastPathComponent();
                Rectangle rect = _grid.getSubElementRectangle(element);
                // Keeps the frame inside the element: e.g. (10,10,50,20) becomes (11,11,47,17),
                // and since DrawRectangle covers width+1 pixels the outline spans x 11..58 within
                // the original 10..59.
                rect.Inflate(-1, -1);
                rect.Width -= 1;
                rect.Height -= 1;
                g.DrawRectangle(Pens.Red, rect);
            }
        }

        /// <summary>
        /// Grid-level hit test with no extra tolerance around child objects.
        /// </summary>
        private ElementPath searchTopElement(
                        Point pointAtContainer
                        )
        {
            return searchTopElementWidthExt(
                                pointAtContainer,
                                0);
        }
        /// <summary>
        /// Takes the first grid sub-element containing the point and, if it is a container,
        /// searches its children for a deeper match. Returns null when no sub-element contains the
        /// point. extOutsideObj is only passed down to the child hit tests.
        /// </summary>
        public ElementPath searchTopElementWidthExt(
                                Point pointAtContainer,
                                int extOutsideObj
                                )
        {
            ElementPath path = null;
            IElement[] ieles = ((ICompositeObject)_grid).getViewSubElements();
            for (int i = 0; i < ieles.Length; i++)
            {
                if (((ICompositeObject)_grid).isPointInSubElement(ieles[i], pointAtContainer))
                {
                    // 如果是容器，开始递归
                    if (ieles[i] is IContainer)
                    {
                        path = searchTopElement((IContainer)ieles[i], pointAtContainer, extOutsideObj, 1);
                    }
                    // When nothing deeper matched, the path to the sub-element itself is returned.
                    return path == null ? ((ICompositeObject)_grid).makeElementPath(ieles[i]) : path;
                }
            }
            return null;
        }
        /// <summary>
        /// Recursive step: returns the first child in getChildren order whose area, widened by
        /// extOutsideObj, contains the point, descending through nested containers and composite
        /// objects. Returns null when the container is empty or no child matches. Each child is
        /// cast to IReportObject.
        /// </summary>
        private ElementPath searchTopElement(
                                IContainer container,
                                Point pointAtPage,
                                int extOutsideObj,
                                int deep = 1
                                )
        {
            ElementPath path;
            if (container.getChildrenCount() == 0)
            {
                return null;
            }
            foreach (object obj in container.getChildren())
            {
                var ro = (IReportObject)obj;
                if (ro.isPointInside(pointAtPage, extOutsideObj))
                {
                    path = null;
                    if (ro is IContainer)
                    {
                        int currDepth = deep;
                        // The nested search runs through RecursionLimitUtils.Run with the depth
                        // passed by reference, a bound of 100 and a call-site label; a null result
                        // falls back to the child itself.
                        path = RecursionLimitUtils.Run(ref currDepth, 100, () => searchTopElement((IContainer)ro, pointAtPage, extOutsideObj, currDepth), "KDDataGrid.searchTopElement1", null);
                        return path == null ? new ElementPath(ro) : path;
                    }
                    else if (ro is ICompositeObject)
                    {
                        // 如果在某个区域内部
                        IElement[] ieles = ((ICompositeObject)ro).getViewSubElements();
                        // A composite child is searched through its own sub-elements; if none
                        // contains the point, the composite itself is returned.
                        for (int i = 0; i < ieles.Length; i++)
                        {
                            if (((ICompositeObject)ro).isPointInSubElement(ieles[i], pointAtPage))
                            {
                                if (ieles[i] is IContainer)
                                {
                                    int currDepth = deep;
                                    path = RecursionLimitUtils.Run(ref currDepth, 100, () => searchTopElement((IContainer)ieles[i], pointAtPage, extOutsideObj, currDepth), "KDDataGrid.searchTopElement2", null);

                                }
                                // path is still null here when the matched sub-element is not a
                                // container, because it was reset before the type checks.
                                return path == null ? ((ICompositeObject)ro).makeElementPath(ieles[i]) : path;
                            }
                        }
                        return new ElementPath(ro);
                    }
                    else
                    {
                        return new ElementPath(ro);
                    }

                }
            }
            return null;
        }

        /// <summary>
        /// Converts the mouse coordinates by subtracting the control's Left and Top, then replaces
        /// the selection with the hit path; a miss leaves the current selection unchanged.
        /// </summary>
        public void SelectObject(MouseEventArgs e)
        {
            Point p = new Point(e.X - this.Left, e.Y - this.Top);
            ElementPath path = searchTopElement(p);
            if (path != null)
            {
                this._selectionModel.set(path);
            }
        }
        /// <summary>
        /// Returns the handle code for the first selected path whose last component is a report
        /// object or an element. Paths with other component types are skipped, and -1 is returned
        /// when none applies.
        /// </summary>
        public int getDirectionByPoint(Point ptAtContainer)
        {
            Point ptAtPage = new Point(ptAtContainer.X - Left, ptAtContainer.Y - Top);
            for (int i = 0, len = _selectionModel.size(); i < len; i++)
            {
                ElementPath path = _selectionModel.get(i);
                object obj = path.getLastPathComponent();
                if (obj is IReportObject)
                {
                    IReportObject ro = (IReportObject)obj;
                    // 如果是锁定对象直接返回.
                    if (ro.isLocked())
                    {
                        return DIRECTION_NULL;
                    }
                    int direction = getDirectionByPoint(ro, ptAtPage);
                    System.Boolean notHorizonDraggable = !ro.isHorizontalResizable();
                    System.Boolean notVDraggable = !ro.isVerticalResizable();
                    System.Boolean hfill = ro.isHorizontalFill();
                    System.Boolean vfill = ro.isVerticalFill();
                    // A vertically filling or non-vertically-resizable object gives -1 for TOP and
                    // BOTTOM. Any restriction suppresses center and the corners 9, 6 and 5 through
                    // the default case, while the top-left corner is blocked only when the object
                    // fills both ways.
                    switch (direction)
                    {
                        case DIRECTION_LEFT_TOP:
                            return (hfill && vfill) ? DIRECTION_NULL : direction;
                        case DIRECTION_TOP:
                        case DIRECTION_BOTTOM:
                            return ((vfill || notVDraggable) ? DIRECTION_NULL : direction);
                        case DIRECTION_LEFT:
                        case DIRECTION_RIGHT:
                            return ((hfill || notHorizonDraggable) ? DIRECTION_NULL : direction);
                        default:
                            return ((notVDraggable || vfill || hfill || notHorizonDraggable) ? DIRECTION_NULL : direction);
                    }
                }
                else if (obj is IElement)
                {
                    // Element branch: the same zones are computed against the grid's rectangle for
                    // the element, and an empty rectangle yields -1.
                    IElement ro = (IElement)_selectionModel.get(i).getLastPathComponent();
                    Rectangle rectangle = _grid.getSubElementRectangle(ro);
                    if (rectangle.IsEmpty) return DIRECTION_NULL;
                    // Example: with X=100 and Width=50, left=93, right=150 and
                    // middleX=(150-93)/2+93=121; a point outside x 93..156, or outside the
                    // matching vertical band, gives -1.
                    int left = rectangle.X - BLOCK_WIDTH - 1;
                    int right = rectangle.X + rectangle.Width;
                    int middleX = (right - left) / 2 + left;

                    int top = rectangle.Y - BLOCK_WIDTH - 1;
                    int bottom = rectangle.Y + rectangle.Height;
                    int middleY = (bottom - top) / 2 + top;

                    int direction = DIRECTION_NULL;
                    bool vRange = ptAtPage.Y >= top && ptAtPage.Y <= bottom + BLOCK_WIDTH;
                    if (ptAtPage.X < left || ptAtPage.X > right + BLOCK_WIDTH || !vRange)
                    {
                        return direction;
                    }
                    bool minXPos = ptAtPage.X >= left && ptAtPage.X <= rectangle.X;
                    bool middleXPos = ptAtPage.X >= middleX && ptAtPage.X <= middleX + BLOCK_WIDTH;
                    // Unlike the report-object overload, the right zone here also accepts points
                    // up to BLOCK_WIDTH pixels inside the right edge, e.g. x 144..156 in the
                    // example above.
                    bool maxXPos = (Math.Abs(ptAtPage.X - right) <= BLOCK_WIDTH);
                    bool minYPos = ptAtPage.Y >= top && ptAtPage.Y <= rectangle.Y;
                    bool middleYPos = ptAtPage.Y >= middleY && ptAtPage.Y <= middleY + BLOCK_WIDTH;
                    bool maxYPos = ptAtPage.Y >= bottom && ptAtPage.Y <= bottom + BLOCK_WIDTH;

                    // 中垂线点击区域内(分别判断区域使用中左右)
                    if (minXPos)
                    {
                        // On the left band the codes add up: top gives 2+8=10, bottom 2+4=6,
                        // middle stays 2, and any other height gives 2-2=0, the center code.
                        direction = DIRECTION_LEFT;
                        // 左上，中，下，左下，上，
                        direction += minYPos ? DIRECTION_TOP :
                                     maxYPos ? DIRECTION_BOTTOM :
                                     middleYPos ? 0 : -DIRECTION_LEFT;
                    }
                    else if (maxXPos && vRange)
                    {
                        // On the right band: top gives 9, bottom 5, middle 1, and any other height
                        // 1-1=0.
                        direction = DIRECTION_RIGHT;
                        // 右上，中，下，右下，上
                        direction += minYPos ? DIRECTION_TOP :
                                     maxYPos ? DIRECTION_BOTTOM :
                                     middleYPos ? 0 : -DIRECTION_RIGHT;
                    }
                    // 判断点击是否中点拽框范围内
                    else if (middleXPos)
                    {
                        // The middle-column handles map only to TOP or BOTTOM.
                        direction = minYPos ? DIRECTION_TOP :
                                    maxYPos ? DIRECTION_BOTTOM :
                                    DIRECTION_NULL;
                    }
                    /*判断点击区域是否点拽框范围内(判断区域使用中上下)
                    *判断点击是否上下范围内
                    */
                    else if (minYPos || maxYPos)

                    {
                        // Elsewhere along the top or bottom band this branch returns TOP or
                        // BOTTOM; a point inside the rectangle but away from every band stays -1.
                        if (minYPos) direction = DIRECTION_TOP;
                        else direction = DIRECTION_BOTTOM;
                    }
                    return direction;
                }
            }
            return DIRECTION_NULL;

        }
        /********************************
         *  根据鼠标在可以上的停留位置获取，窗体方向样式
         *******************************/
        private int getDirectionByPoint(IReportObject ro, Point ptAtPage)
        {
            // Uses the same zones as the element branch, but measured against the object's page
            // rectangle, and with the right zone only outside the edge, from right to
            // right+BLOCK_WIDTH.
            Rectangle rectangle = ro.getRectAtPage();
            int left = rectangle.X - BLOCK_WIDTH - 1;
            int right = rectangle.X + rectangle.Width;
            int middleX = (right - left) / 2 + left;

            int top = rectangle.Y - BLOCK_WIDTH - 1;
            int bottom = rectangle.Y + rectangle.Height;
            int middleY = (bottom - top) / 2 + top;

            int direction = DIRECTION_NULL;

            bool vRange = ptAtPage.Y >= top && ptAtPage.Y <= bottom + BLOCK_WIDTH;
            if (ptAtPage.X < left || ptAtPage.X > right + BLOCK_WIDTH || !vRange)
            {
                return direction;
            }
            bool minXPos = (ptAtPage.X >= left && ptAtPage.X <= rectangle.X);
            bool middleXPos = (ptAtPage.X >= middleX && ptAtPage.X <= middleX + BLOCK_WIDTH);
            bool maxXPos = (ptAtPage.X >= right && ptAtPage.X <= right + BLOCK_WIDTH);
            bool minYPos = (ptAtPage.Y >= top && ptAtPage.Y <= rectangle.Y);
            bool middleYPos = (ptAtPage.Y >= middleY && ptAtPage.Y <= middleY + BLOCK_WIDTH);
            bool maxYPos = (ptAtPage.Y >= bottom && ptAtPage.Y <= bottom + BLOCK_WIDTH);

            // 中垂线点击区域内(分别判断区域使用中左右)
            if (minXPos)
            {
                direction = DIRECTION_LEFT;
                // 左上，中，下，左下，上，
                direction += minYPos ? DIRECTION_TOP :
                             maxYPos ? DIRECTION_BOTTOM :
                             middleYPos ? 0 : -DIRECTION_LEFT;
            }
            else if (maxXPos && vRange)
            {
                direction = DIRECTION_RIGHT;
                // 右上，中，下，右下，上
                direction += minYPos ? DIRECTION_TOP :
                             maxYPos ? DIRECTION_BOTTOM :
                             middleYPos ? 0 : -DIRECTION_RIGHT;
            }
            // 判断点击是否中点拽框范围内
            else if (middleXPos)
            {
                direction = minYPos ? DIRECTION_TOP :
                            maxYPos ? DIRECTION_BOTTOM :
                            DIRECTION_NULL;
            }
            /*判断点击区域是否点拽框范围内(判断区域使用中上下)
            *判断点击是否上下范围内
            */
            else if (minYPos || maxYPos)
            {
                // Unlike the element branch, the top or bottom band away from the middle handle
                // yields the center code 0, which the caller handles in its default case.
                direction = DIRECTION_CENTER;
            }

            return direction;
        }

    }
}
