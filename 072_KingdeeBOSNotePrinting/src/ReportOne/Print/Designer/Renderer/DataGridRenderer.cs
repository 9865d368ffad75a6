/*
 * Draws a data grid in the designer, row by row and column by column, handling merged blocks, rows
 * that the grid draws several times, and hidden rows. getCellStyle builds each cell's style and
 * fills in light gray placeholder borders. The class also implements IBorderHolder, so drawBorder
 * can get the style of a cell or its neighbour through getCellStyle and getVirtualCellStyle. The
 * styles for invalid values, hidden rows, repeated rows and statistic labels are built once, on
 * first use, and kept in fields. setReportObject must supply the DataGrid before draw runs.
 */
using System;
using System.Text;

using Kingdee.BOS.NotePrinting.ZENTEDEX.Render;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge;
using Kingdee.BOS.Resource;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Renderer
{
    /// <summary>
    /// DataGrid的绘制类 
    /// </summary>
    public class DataGridRenderer : AbstractObjectRenderer, IBorderHolder
    {
        /// <summary>
        /// DataGrid对象
        /// </summary>
        private DataGrid _grid;
        /// <summary>
        /// 显示无效数据时使用的样式
        /// </summary>
        private Style _style4InvlidValue;
        /// <summary>
        /// Cached style for hidden rows; drawHideBackground uses only its background colour.
        /// </summary>
        private Style _style4Hide;
        /// <summary>
        /// Cached style for the box and caption drawn around the repeated row passes at the end of
        /// draw.
        /// </summary>
        private Style _style4RepeatRows;
        /// <summary>
        /// 统计字段的样式
        /// </summary>
        private Style _style4StatRange;
        /// <summary>
        /// 重复行的颜色
        /// </summary>
        private Color _color4RepeatRows;

        /// <summary>
        /// 获得显示无效数据时使用的样式
        /// </summary>
        /// <returns>显示无效数据时使用的样式</returns>
        private Style getStyle4InvalidValue()
        {
            // Built on first use, then reused for every invalid cell this renderer draws.
            if (_style4InvlidValue == null)
            {
                StyleAttributes attrib = Styles.getDefaultSA();
                attrib.setFontColor(Color.Red);
                _style4InvlidValue = Styles.getStyle(attrib);
            }
            return _style4InvlidValue;
        }
        private Style getStyle4Hide()
        {
            if (_style4Hide == null)
            {
                StyleAttributes attrib = Styles.getDefaultSA();
                // Black at alpha 10 gives a faint darkening when it is filled over cells already
                // drawn.
                attrib.setBackground(Color.FromArgb(10, 0, 0, 0));
                attrib.setPattern(Pattern.Percent5);
                _style4Hide = Styles.getStyle(attrib);
            }
            return _style4Hide;
        }
        private Style getStyle4RepeatRows()
        {
            if (_style4RepeatRows == null)
            {
                StyleAttributes attrib = Styles.getDefaultSA();
                attrib.setFontColor(Color.LightGray);
                // The caption font is twice FONT_SIZE_16, and text shrinking is turned on for it.
                attrib.setFontSize(FontConstants.FONT_SIZE_16 * 2);
                attrib.setItalic(true);
                attrib.setShrinkText(true);
                // A dotted light gray single-line border for the repeated-row box.
                RendererUtil.initBorder(attrib, LineStyle.SINGLE_LINE, PenStyle.PS_DOT, Color.LightGray);
                _style4RepeatRows = Styles.getStyle(attrib);
            }
            return _style4RepeatRows;
        }
        private Style getStyle4StatRange()
        {
            if (_style4StatRange == null)
            {
                StyleAttributes attrib = Styles.getDefaultSA();
                attrib.setHorizontalAlign(HorizontalAlignment.LEFT);
                attrib.setVerticalAlign(VerticalAlignment.TOP);
                attrib.setFontColor(Color.LightGray);
                _style4StatRange = Styles.getStyle(attrib);
            }
            return _style4StatRange;
        }

        public override void setReportObject(ReportOne.Common.Element.IReportObject obj)
        {
            _grid = (DataGrid)obj;
        }

        public override void draw(Graphics g, PageContainer c)
        {
            // Walks the rows top to bottom and adds each pass's height to curY. Within a pass it
            // walks the columns left to right and adds each column width to curX, even for cells
            // covered by a merge, so later cells keep their positions.
            int curY = _grid.getY();
            int curX;
            int curHeight;
            int curWidth;

            // Holds the top of the first repeated pass (-1 means there is none yet) and the summed
            // height of all repeated passes; the box drawn after the loop uses both. Example: a
            // row of height 20 at y 100 drawn 3 times gives passes at 100, 120 and 140, so
            // begY_repeatrows becomes 120 and lenY_repeatrows 40.
            int begY_repeatrows = -1;
            int lenY_repeatrows = 0;

            int rowCount = _grid.getRowsCount();
            for (int i = 0; i < rowCount; i++)
            {
                ReportOne.Common.Element.Grid.AbstractRow row = _grid.getRow(i);
                // //记算每行显示的次数
                int times = _grid.getRowDrawingTimes(row);
                // Pass 0 draws the row in full; each later pass only marks its space with the
                // repeat colour and borders, and draws no text.
                for (int n = 0; n < times; n++)
                {
                    curX = _grid.getX();
                    curHeight = row.getFeatHeight();

                    int curColumnCount = _grid.getColumnsCount();
                    for (int k = 0; k < curColumnCount; k++)
                    {
                        bool drawIt = true;

                        curWidth = _grid.getColumn(k).getFeatWidth();
                        DataGridCell cell = (DataGridCell)row.getCell(k);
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
                        {
                            // Only the top-left cell of a merge block draws, using the size of the
                            // whole block; the other cells of the block are skipped.
                            if (mergeBlock.isFirstCell(i, k))
                            {
                                realCellWidth = mergeBlock.getBlockWidth(_grid);
                                realCellHeight = mergeBlock.getBlockHeight(_grid);
                            }
                            else
                            {
                                drawIt = false;
                            }
                        }
                        if (drawIt)
                        {
                            // Stores this cell's row and column in the shared static BORDER_INFO
                            // before any border is drawn for it, so it has to be set again for
                            // every cell.
                            ReportOne.Common.Renderer.AbstractObjectRenderer.BORDER_INFO.setRowCol(i, k);

                            Style style = this.getCellStyle(cell);

                            // One pixel is added to the width and height, so each cell's rectangle
                            // reaches the first pixel of its right and lower neighbours and
                            // adjacent borders overlap.
                            Rectangle r = new Rectangle(curX, curY, realCellWidth + 1, realCellHeight + 1);
                            if (n > 0)
                            {
                                // Repeat passes mark only cells whose drawn height equals the row
                                // height, which leaves out blocks merged across several rows.
                                if (curHeight == realCellHeight)
                                {
                                    drawBackground(g, r, _color4RepeatRows);
                                    //	//绘制边框
                                    drawBorder(g, r, style, this);
                                }
                            }
                            else
                            {
                                //绘制底色
                                drawBackground(g, r, style);
                                //绘制边框
                                drawBorder(g, r, style, this);
                                //绘制文本
                                this.drawText(g, cell.getValue(), r, style, cell);
                            }
                        }
                        curX = curX + curWidth;
                    }
                    //which drawed 4 已经隐藏
                    if (row.IsHide())
                    {
                        // The hide overlay runs from the grid's left edge to curX, the right end
                        // this pass reached, and is as tall as the row.
                        Rectangle r = new Rectangle(_grid.getX(), curY, curX - _grid.getX(), row.getFeatHeight());
                        drawHideBackground(g, r);
                    }
                    if (n > 0)
                    {
                        if (begY_repeatrows == -1)
                        {
                            begY_repeatrows = curY;
                        }
                        lenY_repeatrows += curHeight;
                    }
                    curY = curY + curHeight;
                }
            }
            // Drawn once after all rows, so a single box covers the repeated passes instead of one
            // per row. It is inset one pixel on every side and labelled with the localized
            // caption.
            if (begY_repeatrows != -1)
            {
                Rectangle r = new Rectangle(_grid.getX() + 1, begY_repeatrows + 1, _grid.getWidth() - 2, lenY_repeatrows - 2);
                drawBorder(g, r, this.getStyle4RepeatRows());
                drawText(g, new ReportOne.Common.Element.Grid.CellValue.Text(ResManager.LoadKDString("重复数据行", "002024030007147", SubSystemType.BOS, new object[0])), r, this.getStyle4RepeatRows(), null);
            }
        }

        private void drawHideBackground(Graphics g, Rectangle rect)
        {
            using (Brush b = new SolidBrush(getStyle4Hide().getBackground()))
            {
                // Filled one pixel in from every edge, so the outer pixel line of the rectangle is
                // left unpainted.
                g.FillRectangle(b, rect.X + 1, rect.Y + 1, rect.Width - 2, rect.Height - 2);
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
            // A null value draws nothing, not even the statistic label.
            if (value == null)
            {
                return;
            }
            R1PrintStringRender sr = R1PrintStringRender.GetKeepClipInstance();
            // The rectangle is inset by a quarter of FONT_SIZE_8 at left and top and shrunk by
            // half of it, which gives the same margin on all four sides.
            rect = new Rectangle(rect.X + FontConstants.FONT_SIZE_8 / 4, rect.Y + FontConstants.FONT_SIZE_8 / 4, rect.Width - FontConstants.FONT_SIZE_8 / 2, rect.Height - FontConstants.FONT_SIZE_8 / 2);
            // An invalid value replaces the cell style with the red style, and statistic labels
            // are drawn only for valid values.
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

                if (value is ReportOne.Common.Element.Grid.CellValue.StatField)
                {
                    // Builds a label in the form "[range]type" from the statistic's range and
                    // type; an enum value that matches no case leaves its part empty, for example
                    // "[]". The label uses the top-left light gray style, and the value is then
                    // drawn in the same rectangle with the cell style.
                    StringBuilder str = new StringBuilder("[");
                    switch (((ReportOne.Common.Element.Grid.CellValue.StatField)value).getRange())
                    {
                        case ReportOne.Common.Element.Grid.CellValue.StatField.Range.ZONE:
                            str.Append(ResManager.LoadKDString("区", "002024030012229", SubSystemType.BOS, new object[0]));
                            break;
                        case ReportOne.Common.Element.Grid.CellValue.StatField.Range.SUM:
                            str.Append(ResManager.LoadKDString("累", "002024030012232", SubSystemType.BOS, new object[0]));
                            break;
                        case ReportOne.Common.Element.Grid.CellValue.StatField.Range.GROUP:
                            str.Append(ResManager.LoadKDString("组", "002024030012235", SubSystemType.BOS, new object[0]));
                            break;
                    }
                    str.Append("]");
                    switch (((ReportOne.Common.Element.Grid.CellValue.StatField)value).getType())
                    {
                        case ReportOne.Common.Element.Grid.CellValue.StatField.Stat_Type.SUM:
                            str.Append(ResManager.LoadKDString("求和", "002024030007150", SubSystemType.BOS, new object[0]));
                            break;
                        case ReportOne.Common.Element.Grid.CellValue.StatField.Stat_Type.AVERAGE:
                            str.Append(ResManager.LoadKDString("平均值", "002024030007153", SubSystemType.BOS, new object[0]));
                            break;
                        case ReportOne.Common.Element.Grid.CellValue.StatField.Stat_Type.MAX:
                            str.Append(ResManager.LoadKDString("最大值", "002024030006211", SubSystemType.BOS, new object[0]));
                            break;
                        case ReportOne.Common.Element.Grid.CellValue.StatField.Stat_Type.MIN:
                            str.Append(ResManager.LoadKDString("最小值", "002024030006214", SubSystemType.BOS, new object[0]));
                            break;
                        case ReportOne.Common.Element.Grid.CellValue.StatField.Stat_Type.COUNT:
                            str.Append(ResManager.LoadKDString("计数", "002024030007156", SubSystemType.BOS, new object[0]));
                            break;
                    }
                    sr.DrawText(g, rect, str.ToString(), this.getStyle4StatRange(), target);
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
            // Starts from the cell's style attributes, or the defaults when it has none. Every
            // side without a border line gets a light gray dash-dot single line, so cells without
            // borders still show their edges.
            StyleAttributes attrib = cell.GetStyleAttribute();
            if (attrib == null)
            {
                attrib = Styles.getDefaultSA();
            }
            else
            {
                attrib = Styles.getSA(attrib);
            }

            if (LineStyle.isNull(attrib.getBorderLineStyle(Position.LEFT)))
            {
                RendererUtil.initBorder(attrib, Position.LEFT, LineStyle.SINGLE_LINE, PenStyle.PS_DASHDOT, Color.LightGray);
            }
            if (LineStyle.isNull(attrib.getBorderLineStyle(Position.RIGHT)))
            {
                RendererUtil.initBorder(attrib, Position.RIGHT, LineStyle.SINGLE_LINE, PenStyle.PS_DASHDOT, Color.LightGray);
            }
            if (LineStyle.isNull(attrib.getBorderLineStyle(Position.TOP)))
            {
                RendererUtil.initBorder(attrib, Position.TOP, LineStyle.SINGLE_LINE, PenStyle.PS_DASHDOT, Color.LightGray);
            }
            if (LineStyle.isNull(attrib.getBorderLineStyle(Position.BOTTOM)))
            {
                RendererUtil.initBorder(attrib, Position.BOTTOM, LineStyle.SINGLE_LINE, PenStyle.PS_DASHDOT, Color.LightGray);
            }

            return Styles.getStyle(attrib);
        }

        #region IBorderHolder Members

        public Style getCellStyle(int row, int col)
        {
            // IBorderHolder lookup by position: it reads the cell from the grid and styles it the
            // same way draw does.
            return this.getCellStyle(_grid.getCell(row, col));
        }

        public Style getVirtualCellStyle(int row, int col, Dir dir)
        {

            // /////////////////
            //
            // Important: 请注意当临近单元格边框为无效的情况下的处理
            //
            // /////////////////
            if (dir.isNorth())
            {
                // Moves one step to the neighbour in direction dir. North and south change the
                // row, west and east change the column, and both can apply. The result is null
                // when the neighbour lies just outside the grid; for example, row 0 looking north
                // becomes -1.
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
