/*
 * Renders a SimpleDataGrid by walking its rows and columns with fitted widths and heights and
 * painting each cell's background, border and text. A row whose drawing count is above one is
 * painted again directly below itself, those extra passes showing only background and border. All
 * extra passes are then covered by a single dotted frame holding a localized caption. Merged
 * blocks paint once, at block size, from their first cell. Because the class is its own border
 * holder, drawBorder can ask it for cell and neighbour styles by row and column; fixed styles are
 * cached lazily in fields.
 */
using System.Drawing;

using Kingdee.BOS.Resource;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.CustomGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.SimpleDataGrid;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Renderer {
    /// <summary>
    /// 数据表格渲染器
    /// </summary>
    public class SimpleDataGridRenderer : AbstractObjectRenderer, IBorderHolder {
        SimpleDataGrid _grid;
        private Style _style4InvlidValue;
        private Style _style4Hide;
        private Style _style4RepeatRows;
        private Style _style4StatRange;
        private Color _color4RepeatRows;
        /// <summary>
        /// Red-font style for cells whose value reports itself invalid; created on the first call
        /// and then reused.
        /// </summary>
        private Style getStyle4InvalidValue() {
            if(_style4InvlidValue == null) {
                StyleAttributes s = Styles.getDefaultSA();
                s.setFontColor(Color.Red);
                _style4InvlidValue = Styles.getStyle(s);
            }
            return _style4InvlidValue;
        }
        /// <summary>
        /// A faint translucent background with a 5 percent pattern, whose colour alone is used to
        /// fill hidden rows.
        /// </summary>
        private Style getStyle4Hide() {
            if(_style4Hide == null) {
                StyleAttributes s = Styles.getDefaultSA();
                s.setBackground(Color.FromArgb(10, 0, 0, 0));
                s.setPattern(Pattern.Percent5);
                _style4Hide = Styles.getStyle(s);
            }
            return _style4Hide;
        }
        /// <summary>
        /// Style for the frame and caption over repeated rows: light gray italic 32-point text that
        /// shrinks to fit, with dotted borders on all sides.
        /// </summary>
        private Style getStyle4RepeatRows() {
            if(_style4RepeatRows == null) {
                StyleAttributes s = Styles.getDefaultSA();
                s.setFontColor(Color.LightGray);
                s.setFontSize(32);
                s.setItalic(true);
                s.setShrinkText(true);
                RendererUtil.initBorder(s, LineStyle.SINGLE_LINE, PenStyle.PS_DOT, Color.LightGray);
                _style4RepeatRows = Styles.getStyle(s);
            }
            return _style4RepeatRows;
        }
        private Style getStyle4StatRange() {
            if(_style4StatRange == null) {
                StyleAttributes s = Styles.getDefaultSA();
                s.setHorizontalAlign(HorizontalAlignment.LEFT);
                s.setVerticalAlign(VerticalAlignment.TOP);
                s.setFontColor(Color.LightGray);
                _style4StatRange = Styles.getStyle(s);
            }
            return _style4StatRange;
        }
        /// <summary>
        /// The grid set here is read by draw and by both getCellStyle overloads, so it has to be
        /// set first; a non-SimpleDataGrid object throws on the cast.
        /// </summary>
        public override void setReportObject(IReportObject obj) {
            _grid = (SimpleDataGrid)obj;
        }
        public override void draw(Graphics g, PageContainer c) {
            int y = _grid.getY();
            int x;
            int w;
            // f stays -1 until a repeated pass occurs, then holds that pass's top y; t accumulates
            // the heights of every repeated pass.
            int f = -1;
            int t = 0;
            for(int r = 0, rc = _grid.getRowsCount(); r < rc; r++) {
                AbstractRow row = _grid.getRow(r);
                // The grid decides how many times this row is painted; with 1 it is painted once,
                // with 0 it is not painted and takes no height.
                int drawingTimes = _grid.getRowDrawingTimes(row);
                for(int t1 = 0; t1 < drawingTimes; t1++) {
                    x = _grid.getX();
                    int h = row.getFeatHeight();
                    for(int col = 0, cc = _grid.getColumnsCount(); col < cc; col++) {
                        bool draw = true;
                        w = _grid.getColumn(col).getFeatWidth();

                        SimpleDataGridCell cell = ((SimpleDataGridCell)row.getCell(col));
                        int actualWidth = 0, actualHeight = 0;
                        MergeBlock mb = cell.getMergeBlock();
                        if(mb == null) {
                            actualWidth = w;
                            actualHeight = h;
                        } else {
                            // A merged block is painted from its first cell with the block's total
                            // width and height; its remaining cells are left unpainted.
                            if(mb.isFirstCell(r, col)) {
                                actualWidth = mb.getBlockWidth(_grid);
                                actualHeight = mb.getBlockHeight(_grid);
                            } else {
                                draw = false;
                            }
                        }
                        if(draw) {
                            // drawBorder gets this renderer as IBorderHolder after BORDER_INFO is
                            // set to the current row and column.
                            BORDER_INFO.setRowCol(r, col);
                            Style s = getCellStyle(cell);
                            // Width and height grow by one so this cell's right and bottom edges
                            // fall on the next cells' left and top edges.
                            Rectangle rect = new Rectangle(x, y, actualWidth + 1, actualHeight + 1);
                            if(t1 > 0) {
                                // Repeated passes draw only cells exactly one row tall, with the
                                // repeat background colour and the cell border, and never the
                                // text.
                                if(h == actualHeight) {
                                    drawBackground(g, rect, _color4RepeatRows);
                                    drawBorder(g, rect, s, this);
                                }
                            } else {
                                drawBackground(g, rect, s);
                                drawBorder(g, rect, s, this);
                                DrawText(g, cell.getValue(), rect, s, cell);
                            }
                        }
                        // Advancing by the column width even when a merged cell was skipped keeps
                        // every column at its fitted x.
                        x += w;
                    }
                    // For a hidden row the whole row strip, from the grid's left edge to the final
                    // x, gets the translucent hide fill.
                    if(row.IsHide()) {
                        Rectangle rect = new Rectangle(_grid.getX(), y, x - _grid.getX(), row.getFeatHeight());
                        DrawHideBackground(g, rect);
                    }
                    // Example: row heights 20 and 30 with the second row painted twice from y 120;
                    // its repeat starts at 150, so f is 150 and t is 30.
                    if(t1 > 0) {
                        if(f == -1) {
                            f = y;
                        }
                        t += h;
                    }
                    y += h;
                }
            }
            // The frame and caption appear only after at least one repeated pass; the frame is
            // inset one pixel, so with t 30 its height is 28.
            if(!(f == -1)) {
                Rectangle r = new Rectangle(_grid.getX() + 1, f + 1, _grid.getWidth() - 2, t - 2);
                drawBorder(g, r, getStyle4RepeatRows());
                DrawText(g, new Text(ResManager.LoadKDString("重复数据行", "002024030007147", SubSystemType.FORM)), r, getStyle4RepeatRows(), null);
            }
        }
        /// <summary>
        /// Fills the rectangle minus a one-pixel margin on each side with the hide colour, leaving
        /// the cell borders visible.
        /// </summary>
        private void DrawHideBackground(Graphics g, Rectangle rect) {
            Brush backgroud = new SolidBrush(getStyle4Hide().getBackground());
            using(backgroud) {
                g.FillRectangle(backgroud, rect.X + 1, rect.Y + 1, rect.Width - 2, rect.Height - 2);
            }
        }
        /// <summary>
        /// A null value paints nothing; otherwise the text goes into the rectangle shrunk by 2
        /// pixels per side, using the keep-clip string renderer.
        /// </summary>
        private void DrawText(Graphics g, ICellValue value, Rectangle rect, Style style, object target) {
            if(value != null) {
                R1PrintStringRender sd = R1PrintStringRender.GetKeepClipInstance();
                rect = new Rectangle(rect.X + 2, rect.Y + 2, rect.Width - 4, rect.Height - 4);
                // Invalid values always draw in the red style, whatever style was passed;
                // otherwise a missing style becomes the default style.
                if(value.isInvalid()) {
                    style = getStyle4InvalidValue();
                } else {
                    if(style == null) {
                        style = Styles.getDefaultStyle();
                    }
                }
                sd.DrawText(g, rect, value.getDrawString(), style, target);
            }
        }
        /// <summary>
        /// Resolves the cell's own style attributes, or the defaults when null, and fills in any
        /// side that has no border line.
        /// </summary>
        private Style getCellStyle(AbstractCell cell) {
            StyleAttributes sa = cell.GetStyleAttribute();
            if(sa == null) {
                sa = Styles.getDefaultSA();
            } else {
                sa = Styles.getSA(sa);
            }
            // A side without a line style gets a light gray dash-dot single line, so every side of
            // every cell has a border to draw.
            if(LineStyle.isNull(sa.getBorderLineStyle(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Position.LEFT))) {
                RendererUtil.initBorder(sa, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Position.LEFT, LineStyle.SINGLE_LINE, PenStyle.PS_DASHDOT, Color.LightGray);
            }
            if(LineStyle.isNull(sa.getBorderLineStyle(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Position.RIGHT))) {
                RendererUtil.initBorder(sa, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Position.RIGHT, LineStyle.SINGLE_LINE, PenStyle.PS_DASHDOT, Color.LightGray);
            }
            if(LineStyle.isNull(sa.getBorderLineStyle(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Position.TOP))) {
                RendererUtil.initBorder(sa, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Position.TOP, LineStyle.SINGLE_LINE, PenStyle.PS_DASHDOT, Color.LightGray);
            }
            if(LineStyle.isNull(sa.getBorderLineStyle(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Position.BOTTOM))) {
                RendererUtil.initBorder(sa, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Position.BOTTOM, LineStyle.SINGLE_LINE, PenStyle.PS_DASHDOT, Color.LightGray);
            }
            return Styles.getStyle(sa);
        }
        public Style getCellStyle(int row, int col) {
            return getCellStyle(_grid.getCell(row, col));
        }

        /// <summary>
        /// Returns the style of the cell one step away in the given direction, combining a vertical
        /// and a horizontal step for diagonals.
        /// </summary>
        public Style getVirtualCellStyle(int row, int col, Dir dir) {
            if(dir.isNorth()) {
                row--;
            } else {
                if(dir.isSouth()) {
                    row++;
                }
            }
            if(dir.isWest()) {
                col--;
            } else {
                if(dir.isEast()) {
                    col++;
                }
            }
            // Neighbours just past any edge of the grid return null instead of a style, e.g. the
            // last column moved east equals the column count.
            if(row == -1 || col == -1 || row == _grid.getRowsCount() || col == _grid.getColumnsCount()) {
                return null;
            } else {
                return getCellStyle(row, col);
            }
        }
    }
}
