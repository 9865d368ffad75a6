/*
 * Draws a layout grid in the designer in a single pass over rows and columns. A merged block is
 * drawn once at full size, and cell text can be turned by 90, 180 or 270 degrees. getCellStyle
 * builds each cell's style and fills missing borders with gray dotted lines. The IBorderHolder
 * methods let drawBorder look up the style of a cell or its neighbour by row and column.
 * setReportObject must store the LayoutGrid before draw is called, and the red style for invalid
 * values is created once and cached.
 */
using System.Drawing;

using Kingdee.BOS.NotePrinting.ZENTEDEX.Render;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.LayoutGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge;
using System.Drawing.Drawing2D;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Renderer
{
    /// <summary>
    /// LayoutGrid的绘制类
    /// </summary>
    public class LayoutGridRenderer : AbstractObjectRenderer, IBorderHolder
    {
        /// <summary>
        /// LayoutGrid对象
        /// </summary>
        private LayoutGrid _grid;

        /// <summary>
        /// 显示无效数据时使用的样式
        /// </summary>
        private Style _style4InvlidValue;

        /// <summary>
        /// 获得显示无效数据时使用的样式
        /// </summary>
        /// <returns>显示无效数据时使用的样式</returns>
        private Style getStyle4InvalidValue()
        {
            // Created on first use and reused for every invalid value.
            if (_style4InvlidValue == null)
            {

                StyleAttributes attrib = Styles.getDefaultSA();
                attrib.setFontColor(Color.Red);
                _style4InvlidValue = Styles.getStyle(attrib);
            }
            return _style4InvlidValue;
        }

        public override void setReportObject(ReportOne.Common.Element.IReportObject obj)
        {
            _grid = (LayoutGrid)obj;
        }

        public override void draw(Graphics graphics, PageContainer c)
        {
            // Positions add up from the grid origin: curX grows by each column width, including
            // columns covered by a merge, and curY grows by each row height.
            int curY = _grid.getY();
            int curX;
            int curWidth;
            int curHeight;

            int rowCount = _grid.getRowsCount();

            for (int i = 0; i < rowCount; i++)
            {
                curX = _grid.getX();
                curHeight = _grid.getRow(i).getFeatHeight();

                int curColumnCount = _grid.getColumnsCount();
                for (int k = 0; k < curColumnCount; k++)
                {

                    bool drawIt = true;

                    curWidth = _grid.getColumn(k).getFeatWidth();
                    LayoutGridCell cell = (LayoutGridCell)_grid.getCell(i, k);

                    // //记算实际要Draw的长/宽
                    int realCellWidth = 0;
                    int realCellHeight = 0;

                    MergeBlock mergeBlock = cell.getMergeBlock();
                    if (mergeBlock == null)
                    {
                        realCellWidth = curWidth;
                        realCellHeight = curHeight;
                    }
                    else
                    {  //已经合并单元格
                        if (mergeBlock.isFirstCell(i, k))
                        {
                            //第一个单元格则画出
                            realCellWidth = mergeBlock.getBlockWidth(_grid);
                            realCellHeight = mergeBlock.getBlockHeight(_grid);
                        }
                        else
                        {
                            //否则不画
                            drawIt = false;
                        }
                    }
                    if (drawIt)
                    {
                        // Sets the shared BORDER_INFO to this cell's position before its border is
                        // drawn.
                        ReportOne.Common.Renderer.AbstractObjectRenderer.BORDER_INFO.setRowCol(i, k);

                        Style style = this.getCellStyle(i, k);

                        // The extra pixel in width and height makes the rectangles of neighbouring
                        // cells overlap by one pixel.
                        Rectangle r = new Rectangle(curX, curY, realCellWidth + 1, realCellHeight + 1);
                        //绘制背景
                        drawBackground(graphics, r, style);

                        // //绘制边框
                        drawBorder(graphics, r, style, this);

                        //旋转文字
                        float rotate = style.getRotationAngleF();
                        // Only these three angles take the rotation path; any other angle draws
                        // the text here without a transform, with the style passed on unchanged.
                        if (rotate == 90 || rotate == 180 || rotate == 270)
                        {
                            // The pivot is the centre of the enlarged rectangle, computed with
                            // integer division before the rectangle is replaced.
                            PointF p = new PointF(r.X + (r.Width / 2), r.Y + (r.Height / 2));
                            int bdLeftWidth = style.getBorderLineStyle(Position.LEFT).getWidth();
                            int bdRightWidth = style.getBorderLineStyle(Position.RIGHT).getWidth();
                            int bdTopWidth = style.getBorderLineStyle(Position.TOP).getWidth();
                            int bdBottomWidth = style.getBorderLineStyle(Position.BOTTOM).getWidth();
                            // The text area is shrunk by half of each border width, so the text
                            // stays off the border lines.
                            r = new Rectangle(curX + (bdLeftWidth / 2), curY + (bdTopWidth / 2), realCellWidth - (bdLeftWidth + bdRightWidth) / 2, realCellHeight - (bdTopWidth + bdBottomWidth) / 2);
                            if (rotate == 90 || rotate == 270)
                            {//上下旋转90度后,画的区域必须居中以适应页宽
                                // Swaps width and height around the same centre, so after a 90 or
                                // 270 degree turn the box covers the cell. Example: with
                                // zero-width borders, a 100x40 cell at (x, y) becomes a 40x100 box
                                // at (x+30, y-30), centred on (x+50, y+20).
                                r = new Rectangle(r.X + (r.Width - r.Height) / 2, r.Y + (r.Height - r.Width) / 2, r.Height, r.Width);
                            }
                            // The matrix must be assigned back to Transform for the rotation to
                            // take effect. The opposite rotation is assigned after the text is
                            // drawn, so later cells are not drawn turned.
                            Matrix matrix = graphics.Transform;
                            matrix.RotateAt(rotate, p);
                            graphics.Transform = matrix;
                            //绘制文本
                            this.drawText(graphics, cell.getValue(), r, style, cell);
                            matrix.RotateAt(-rotate, p);
                            graphics.Transform = matrix;
                        }
                        else
                        {
                            //绘制文本
                            this.drawText(graphics, cell.getValue(), r, style, cell);
                        }

                    }
                    curX = curX + curWidth;
                }
                curY = curY + curHeight;
            }
        }

        /// <summary>
        /// 绘制文本
        /// </summary>
        /// <param name="g">绘图对象</param>
        /// <param name="value">文本值</param>
        /// <param name="rect">矩形区域</param>
        /// <param name="style">样式</param>
        private void drawText(Graphics g, ReportOne.Common.Element.Grid.CellValue.ICellValue value, Rectangle rect, Style style, object target)
        {
            if (value == null)
            {
                return;
            }
            R1PrintStringRender sr = R1PrintStringRender.GetKeepClipInstance();
            // The same quarter and half FONT_SIZE_8 inset as in the data grid renderer, leaving
            // equal margins on all sides.
            rect = new Rectangle(rect.X + FontConstants.FONT_SIZE_8 / 4, rect.Y + FontConstants.FONT_SIZE_8 / 4, rect.Width - FontConstants.FONT_SIZE_8 / 2, rect.Height - FontConstants.FONT_SIZE_8 / 2);
            // An invalid value uses the cached red style; otherwise a null style falls back to the
            // default style.
            if (value.isInvalid())
            {
                style = this.getStyle4InvalidValue();
            }
            else
            {
                if (style == null)
                {
                    style = Styles.getDefaultStyle();
                }
            }

            sr.DrawText(g, rect, value.getDrawString(), style, target);

        }

        /// <summary>
        /// 获得单元格的样式
        /// </summary>
        /// <param name="cell">单元格对象</param>
        /// <returns>样式</returns>
        private Style getCellStyle(ReportOne.Common.Element.Grid.AbstractCell cell)
        {
            StyleAttributes attrib = cell.GetStyleAttribute();
            if (attrib == null)
            {
                attrib = Styles.getDefaultSA();
            }
            else
            {
                attrib = Styles.getSA(attrib);
            }

            // Every side without a border becomes a gray dotted single line, so empty cell edges
            // stay visible.
            if (LineStyle.isNull(attrib.getBorderLineStyle(Position.LEFT)))
            {
                RendererUtil.initBorder(attrib, Position.LEFT, LineStyle.SINGLE_LINE, PenStyle.PS_DOT, Color.Gray);
            }
            if (LineStyle.isNull(attrib.getBorderLineStyle(Position.RIGHT)))
            {
                RendererUtil.initBorder(attrib, Position.RIGHT, LineStyle.SINGLE_LINE, PenStyle.PS_DOT, Color.Gray);
            }
            if (LineStyle.isNull(attrib.getBorderLineStyle(Position.TOP)))
            {
                RendererUtil.initBorder(attrib, Position.TOP, LineStyle.SINGLE_LINE, PenStyle.PS_DOT, Color.Gray);
            }
            if (LineStyle.isNull(attrib.getBorderLineStyle(Position.BOTTOM)))
            {
                RendererUtil.initBorder(attrib, Position.BOTTOM, LineStyle.SINGLE_LINE, PenStyle.PS_DOT, Color.Gray);
            }

            return Styles.getStyle(attrib);
        }

        #region IBorderHolder Members

        /// <summary>
        /// 获得某单元格的样式
        /// </summary>
        /// <param name="row">单元格位于第几行.</param>
        /// <param name="col">单元格位于第几列.</param>
        /// <returns>样式属性</returns>
        public Style getCellStyle(int row, int col)
        {
            return this.getCellStyle(_grid.getCell(row, col));
        }

        /// <summary>
        /// 获得某虚拟单元格的样式
        /// </summary>
        /// <param name="row">单元格位于第几行.</param>
        /// <param name="col">单元格位于第几列.</param>
        /// <param name="dir">虚拟单元格方向 </param>
        /// <returns>样式属性</returns>
        public Style getVirtualCellStyle(int row, int col, Dir dir)
        {

            // /////////////////
            //
            // Important: 请注意当临近单元格边框为无效的情况下的处理
            //
            // /////////////////
            if (dir.isNorth())
            {
                // The neighbour is one step away in the given direction. An index of -1, or one
                // equal to the row or column count, lies outside the grid, and null is returned;
                // for example, the last column looking east.
                row--;
            }
            else if (dir.isSouth())
            {
                row++;
            }
            if (dir.isWest())
            {
                col--;
            }
            else if (dir.isEast())
            {
                col++;
            }
            if (row == -1 || col == -1 || row == _grid.getRowsCount() || col == _grid.getColumnsCount())
            {
                return null;
            }
            else
            {
                return this.getCellStyle(row, col);
            }
        }

        #endregion

    }
}
