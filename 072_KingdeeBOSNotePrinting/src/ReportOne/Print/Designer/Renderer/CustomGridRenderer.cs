/*
 * Paints a CustomDataGrid cell by cell onto a Graphics surface, walking rows top to bottom and
 * columns left to right with the grid's fitted widths and heights. Each row is painted as many
 * times as the grid's drawing count for it: the first pass draws background, border and text, and
 * later passes draw only background and border. One dotted frame with a localized caption is then
 * laid over the rows painted in later passes. Merged blocks are painted once, from their first
 * cell, at full block size. The renderer is also the border holder, resolving cell styles by row
 * and column.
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
    public class CustomGridRenderer : AbstractObjectRenderer, IBorderHolder {
        CustomDataGrid _grid;
        private Style _style4InvlidValue;
        private Style _style4Hide;
        private Style _style4RepeatRows;
        private Style _style4StatRange;
        private Color _color4RepeatRows;
        /// <summary>
        /// Builds the red-font style for invalid cell values on first use and caches it for the
        /// rest of this renderer's life.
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
        /// Background of alpha 10 over black with a 5 percent pattern; DrawHideBackground reads
        /// only the background colour from it.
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
        /// Light gray, italic, 32-point shrinking text with dotted single-line borders, used for
        /// the frame and caption over repeated rows.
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
        /// Must be called before draw or any style lookup, since every one of them reads _grid; an
        /// object of another type fails the cast.
        /// </summary>
        public override void setReportObject(IReportObject obj) {
            _grid = (CustomDataGrid)obj;
        }
        public override void draw(Graphics g, PageContainer c) {
            int y = _grid.getY();
            int x;
            int w;
            // f keeps the y of the first repeated pass (-1 until one happens) and t sums the
            // heights of all repeated passes.
            int f = -1;
            int t = 0;
            for(int r = 0, rc = _grid.getRowsCount(); r < rc; r++) {
                AbstractRow row = _grid.getRow(r);
                // A row can be painted more than once; each pass is stacked below the previous one
                // because y grows by the row height after every pass.
                int drawingTimes = _grid.getRowDrawingTimes(row);
                for(int t1 = 0; t1 < drawingTimes; t1++) {
                    x = _grid.getX();
                    int h = row.getFeatHeight();
                    for(int col = 0, cc = _grid.getColumnsCount(); col < cc; col++) {
                        bool draw = true;
                        w = _grid.getColumn(col).getFeatWidth();

                        DataGridCell cell = ((DataGridCell)row.getCell(col));
                        int actualWidth = 0, actualHeight = 0;
                        MergeBlock mb = cell.getMergeBlock();
                        if(mb == null) {
                            actualWidth = w;
                            actualHeight = h;
                        } else {
                            // Only the block's first cell paints, with the block's full width and
                            // height; the other cells of the block paint nothing.
                            if(mb.isFirstCell(r, col)) {
                                actualWidth = mb.getBlockWidth(_grid);
                                actualHeight = mb.getBlockHeight(_grid);
                            } else {
                                draw = false;
                            }
                        }
                        if(draw) {
                            // The current row and column go into BORDER_INFO before drawBorder,
                            // which receives this renderer as the holder that answers getCellStyle
                            // and getVirtualCellStyle.
                            BORDER_INFO.setRowCol(r, col);
                            Style s = getCellStyle(cell);
                            // One extra pixel in each direction makes the right and bottom edges
                            // reach x + w and y + h, where the neighbouring cells start, so shared
                            // edges coincide.
                            Rectangle rect = new Rectangle(x, y, actualWidth + 1, actualHeight + 1);
                            if(t1 > 0) {
                                // In a repeated pass, a cell whose height differs from the row
                                // height (a merged block spanning rows) is skipped; only
                                // background and border are drawn, no text.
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
                        // x advances by the column width even for skipped merged cells, so later
                        // columns stay aligned.
                        x += w;
                    }
                    // A hidden row gets a translucent overlay across the full painted width (x
                    // minus the grid's left edge).
                    if(row.IsHide()) {
                        Rectangle rect = new Rectangle(_grid.getX(), y, x - _grid.getX(), row.getFeatHeight());
                        DrawHideBackground(g, rect);
                    }
                    // Example: grid y 100, row height 20 painted twice; the second pass has y 120,
                    // so f is 120, t is 20 and the frame becomes y 121 with height 18.
                    if(t1 > 0) {
                        if(f == -1) {
                            f = y;
                        }
                        t += h;
                    }
                    y += h;
                }
            }
            // The frame is inset by 1 pixel on each side, so it sits just inside the cell borders.
            // It is drawn only if some row was drawn more than once; otherwise nothing extra is
            // drawn.
            if(!(f == -1)) {
                Rectangle r = new Rectangle(_grid.getX() + 1, f + 1, _grid.getWidth() - 2, t - 2);
                drawBorder(g, r, getStyle4RepeatRows());
                DrawText(g, new Text(ResManager.LoadKDString("重复数据行", "002024030007147", SubSystemType.FORM)), r, getStyle4RepeatRows(), null);
            }
        }
        /// <summary>
        /// The fill is inset one pixel on each side so the row's borders stay visible; the brush is
        /// disposed by the using block.
        /// </summary>
        private void DrawHideBackground(Graphics g, Rectangle rect) {
            Brush backgroud = new SolidBrush(getStyle4Hide().getBackground());
            using(backgroud) {
                g.FillRectangle(backgroud, rect.X + 1, rect.Y + 1, rect.Width - 2, rect.Height - 2);
            }
        }
        /// <summary>
        /// Null values draw nothing. Text is inset 2 pixels per side, e.g. a rect of (10, 20, 51,
        /// 31) becomes (12, 22, 47, 27).
        /// </summary>
        private void DrawText(Graphics g, ICellValue value, Rectangle rect, Style style, object target) {
            if(value != null) {
                R1PrintStringRender sd = R1PrintStringRender.GetKeepClipInstance();
                rect = new Rectangle(rect.X + 2, rect.Y + 2, rect.Width - 4, rect.Height - 4);
                // An invalid value replaces the cell's style entirely with the red style; a null
                // style falls back to the default style.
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
        /// Starts from the cell's style attributes, or defaults when it has none, and returns a
        /// Style in which all four sides have a line style.
        /// </summary>
        private Style getCellStyle(AbstractCell cell) {
            StyleAttributes sa = cell.GetStyleAttribute();
            if(sa == null) {
                sa = Styles.getDefaultSA();
            } else {
                sa = Styles.getSA(sa);
            }
            // Each side with no border line gets a light gray dash-dot single line; sides that
            // already have one keep it.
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
        /// Moves one step from the given cell per direction component, so a diagonal changes both
        /// row and column; north is checked before south and west before east.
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
            // A neighbour one step outside the grid has no style and yields null, e.g. row 0 moved
            // north becomes -1.
            if(row == -1 || col == -1 || row == _grid.getRowsCount() || col == _grid.getColumnsCount()) {
                return null;
            } else {
                return getCellStyle(row, col);
            }
        }
    }
}
