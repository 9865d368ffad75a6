/*
 * Paints a loop area in the designer: the whole area, a grid of repeat cells, and the first cell,
 * which holds the template value. Every rectangle and line is built from the area's logical (Lom)
 * coordinates and converted to pixels with lom2Pixel. draw runs in a fixed order: outer background
 * and border, light-grey shading of the repeat zones with grid lines, arrows for the repeat
 * direction, then the first cell and its text on top. Styles for the area and the cell get a grey
 * dashed border on any side left unset, and invalid cell values use a cached red-font style.
 */
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Loop;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Renderer
{
    public class LoopAreaRenderer : AbstractObjectRenderer
    {
        /// <summary>
        /// Fill colour for the zones below and to the right of the first cell, where its content
        /// repeats.
        /// </summary>
        private Color _color4RepeatArea = Color.LightGray;
        /// <summary>
        /// Shared pen for grid lines and arrows; drawArrowhead sets its colour to blue before
        /// drawing arrows.
        /// </summary>
        private Pen p = new Pen(Color.Black);
        private Color _color4Arrowhead = Color.Blue;
        /// <summary>
        /// Set by setReportObject and read by draw and the arrow methods, so it must be set before
        /// draw runs.
        /// </summary>
        private LoopArea _loopArea;

        /// <summary>
        /// Built on first use by getStyle4InvalidValue and reused afterwards.
        /// </summary>
        private ZENTEDEX.Style.Style _style4InvlidValue;

        /// <summary>
        /// 无效取值的sytle
        /// </summary>
        private ZENTEDEX.Style.Style getStyle4InvalidValue()
        {
            // Lazy build from default attributes with a red font, so invalid values stand out;
            // later calls return the same Style.
            if (_style4InvlidValue == null)
            {
                StyleAttributes sa = ZENTEDEX.Style.Styles.getDefaultSA();
                sa.setFontColor(Color.Red);
                _style4InvlidValue = ZENTEDEX.Style.Styles.getStyle(sa);
            }

            return _style4InvlidValue;
        }

        public override void setReportObject(IReportObject obj)
        {
            _loopArea = (LoopArea)obj;
        }

        public override void draw(Graphics graphics, PageContainer c)
        {
            // draw outsize
            ZENTEDEX.Style.Style style = getStyle(_loopArea);
            // Area geometry stays in logical units; the helpers below do their arithmetic in these
            // units and convert to pixels only at the end.
            int x = _loopArea.getXLom();
            int y = _loopArea.getYLom();
            int width = _loopArea.getWidthLom();
            int height = _loopArea.getHeightLom();

            Rectangle rect = new Rectangle(x, y, width, height);
            ReportOne.Common.Utils.Util.lom2Pixel(ref rect);
            rect.Width += 1;
            rect.Height += 1;

            drawBackground(graphics, rect, style);
            drawBorder(graphics, rect, style);

            // draw inside
            LoopContainer loopCon = _loopArea.getLoopContainer();
            // Size of one repeat cell, in the same logical units; it sets the grid spacing and the
            // row and column counts used for the arrows.
            int unitW = loopCon.getWidthLom();
            int unitH = loopCon.getHeightLom();

            // Shading and grid go down before the first cell is painted, so the first cell's fill
            // and border end up on top where they meet.
            drawAssLine(graphics, x, y, width, height, unitW, unitH);
            drawArrowhead(graphics, x, y, width, height, unitW, unitH);

            style = getStyle(loopCon);
            // The first cell sits at the area's top-left corner.
            rect = new Rectangle(x, y, unitW, unitH);
            ReportOne.Common.Utils.Util.lom2Pixel(ref rect);
            rect.Width += 1;
            rect.Height += 1;

            drawBackground(graphics, rect, style);
            drawBorder(graphics, rect, style);

            // draw text
            drawText(graphics, loopCon.getValue(), rect, style, loopCon);
        }

        /// <summary>
        /// Draws a cell value inside rect, inset by 2 pixels on every side; a null value draws
        /// nothing. An invalid value replaces the given style with the red one, and a null style
        /// falls back to the default style.
        /// </summary>
        private void drawText(Graphics g, ICellValue value, Rectangle rect, ZENTEDEX.Style.Style style, object target)
        {
            if (value != null)
            {
                R1PrintStringRender render = R1PrintStringRender.GetKeepClipInstance();
                rect = new Rectangle(rect.X + 2, rect.Y + 2, rect.Width - 4, rect.Height - 4);
                // 用户指定的值
                if (value.isInvalid())
                {
                    style = getStyle4InvalidValue();
                }
                else
                {
                    if (style == null)
                    {
                        style = ZENTEDEX.Style.Styles.getDefaultStyle();
                    }
                }

                render.DrawText(g, rect, value.getDrawString(), style, target);
            }
        }

        /// <summary>
        /// Shades two zones in light grey: the strip under the first cell (one cell wide, area
        /// height minus one cell high) and the block to its right (area width minus one cell wide,
        /// full height). After conversion, the block's X is moved to 2 pixels before the strip's
        /// right edge so the two zones join. Grid lines are skipped when isTooSmall holds.
        /// </summary>
        private void drawAssLine(Graphics graphics, int x, int y, int width, int height, int unitW, int unitH)
        {
            // 长值重复区域背景
            Rectangle tRect = new Rectangle(x, y + unitH, unitW, height - unitH);
            ReportOne.Common.Utils.Util.lom2Pixel(ref tRect);
            // 为了绘制美观, 逻辑大小加1
            tRect.Width += 1;
            drawBackground(graphics, tRect, _color4RepeatArea);

            // 宽值重复区域背景
            Rectangle wRect = new Rectangle(0, y, width - unitW, height);
            ReportOne.Common.Utils.Util.lom2Pixel(ref wRect);
            wRect.X = tRect.X + tRect.Width - 2;       // 减少重叠区域重复绘制
            drawBackground(graphics, wRect, _color4RepeatArea);

            if (!isTooSmall(unitW, unitH))
            {
                // draw line
                int lineYEnd = y + (height / unitH) * unitH;
                int lineXEnd = x + (width / unitW) * unitW;
                int xLine = ReportOne.Common.Utils.Util.lom2Pixel(y);      //for horizontally
                int yLine = ReportOne.Common.Utils.Util.lom2Pixel(lineYEnd);

                System.Drawing.Point startPoint;
                System.Drawing.Point endPoint;

                // Vertical lines fall at each multiple of unitW strictly inside the width. For
                // example, width=300 and unitW=100 give lines at x+100 and x+200, and none at
                // x+300, where the outer border already is.
                for (int i = unitW; i < width; i += unitW)
                {
                    int pixelX = ReportOne.Common.Utils.Util.lom2Pixel(x + i);
                    startPoint = new Point(pixelX, xLine);
                    endPoint = new Point(pixelX, yLine);
                    graphics.DrawLine(p, startPoint, endPoint);
                }

                xLine = ReportOne.Common.Utils.Util.lom2Pixel(x);          //for vertically
                int xLineEnd = ReportOne.Common.Utils.Util.lom2Pixel(lineXEnd);
                // Horizontal lines likewise fall at each multiple of unitH below the top, each
                // running from x to the last whole column.
                for (int i = unitH; i < height; i += unitH)
                {
                    int pixelY = ReportOne.Common.Utils.Util.lom2Pixel(y + i);
                    startPoint = new Point(xLine, pixelY);
                    endPoint = new Point(xLineEnd, pixelY);
                    graphics.DrawLine(p, startPoint, endPoint);

                }
            }
        }

        /// <summary>
        /// Resolves an element's style from its attributes, or from defaults when it has none. Each
        /// of the four sides whose line style is null then gets a single grey dashed border, so
        /// area and cell outlines stay visible when the user set no border.
        /// </summary>
        private ZENTEDEX.Style.Style getStyle(IElement ele)
        {
            StyleAttributes sa = ele.GetStyleAttribute();
            if (sa == null)
            {
                sa = ZENTEDEX.Style.Styles.getDefaultSA();
            }
            else
            {
                sa = ZENTEDEX.Style.Styles.getSA(sa);
            }
            if (LineStyle.isNull(sa.getBorderLineStyle(Position.LEFT)))
            {
                RendererUtil.initBorder(sa, Position.LEFT, LineStyle.SINGLE_LINE, PenStyle.PS_DASH, Color.Gray);
            }
            if (LineStyle.isNull(sa.getBorderLineStyle(Position.RIGHT)))
            {
                RendererUtil.initBorder(sa, Position.RIGHT, LineStyle.SINGLE_LINE, PenStyle.PS_DASH, Color.Gray);
            }
            if (LineStyle.isNull(sa.getBorderLineStyle(Position.TOP)))
            {
                RendererUtil.initBorder(sa, Position.TOP, LineStyle.SINGLE_LINE, PenStyle.PS_DASH, Color.Gray);
            }
            if (LineStyle.isNull(sa.getBorderLineStyle(Position.BOTTOM)))
            {
                RendererUtil.initBorder(sa, Position.BOTTOM, LineStyle.SINGLE_LINE, PenStyle.PS_DASH, Color.Gray);
            }
            return ZENTEDEX.Style.Styles.getStyle(sa);
        }

        /// <summary>
        /// 判断Container是否太小
        /// </summary>
        /// <returns>
        /// ture:太小了,false:不是太小
        /// </returns>
        private bool isTooSmall(int unitW, int unitH)
        {
            // The thresholds are in logical units and are compared before any pixel conversion;
            // below them a cell gets no grid lines and no per-cell arrows.
            return unitW < 50 || unitH < 30;
        }

        /// <summary>
        /// Draws arrows that show the fill order. For small cells it draws one central arrow, and
        /// only when the area exceeds 100 by 100 logical units. Otherwise, with horizontal repeat
        /// and at least two columns, it draws a right-pointing arrow across the first row from 1.33
        /// cells to col minus 0.33 cells. With two or more rows it adds a second arrow on row two,
        /// starting at 0.33 cells, and a diagonal from the first arrow's tip to the second's start,
        /// forming a Z path. Vertical repeat mirrors this with rows and columns swapped.
        /// </summary>
        private void drawArrowhead(Graphics graphics,
            int x,
            int y,
            int width,
            int height,
            int unitW,
            int unitH)
        {
            Color old = Color.Gray;
            p.Color = Color.Blue;

            if (isTooSmall(unitW, unitH))
            {
                // 容器太小, 并且area的长宽都可以的话, 绘制一个箭头
                if (width > 100 && height > 100)
                {
                    drawGeneralArrowhead(graphics, x, y, width, height);
                }

                return;
            }
            // Only whole cells count: height=200 with unitH=50 gives row=4, and width=300 with
            // unitW=100 gives col=3.
            int row = height / unitH;
            int col = width / unitW;

            if (_loopArea.isRepeatHorizontal())
            {
                if (col >= 2)
                {

                    // Example: x=0, unitW=100 and col=3 put the first arrow from 133 to
                    // (3-0.33)*100=267 logical units, at half a cell height.
                    int xpix = ReportOne.Common.Utils.Util.lom2Pixel(x + (int)(unitW * 1.33));
                    int ypix = ReportOne.Common.Utils.Util.lom2Pixel(y + (int)(unitH * 0.5));
                    int xpix2 = ReportOne.Common.Utils.Util.lom2Pixel(x + (int)((col - 0.33) * unitW));
                    int ypix2 = ypix;

                    Point a = new Point(xpix, ypix);
                    Point b = new Point(xpix2, ypix2);
                    graphics.DrawLine(p, a, b);
                    drawArrowHead(graphics, xpix2, ypix2, true);

                    if (row >= 2)
                    {
                        int xpix3 = ReportOne.Common.Utils.Util.lom2Pixel(x + (int)(unitW * 0.33));
                        int ypix3 = ReportOne.Common.Utils.Util.lom2Pixel(y + (int)(unitH * 1.5));
                        int xpix4 = xpix2;
                        int ypix4 = ypix3;
                        Point e = new Point(xpix3, ypix3);
                        Point f = new Point(xpix4, ypix4);
                        graphics.DrawLine(p, e, f);
                        drawArrowHead(graphics, xpix4, ypix4, true);

                        graphics.DrawLine(p, b, e);


                    }
                }
                else
                {
                    // With fewer than two columns the row-by-row path is skipped; one central
                    // arrow is drawn when there are at least two rows, and nothing otherwise.
                    if (row >= 2)
                    {
                        drawGeneralArrowhead(graphics, x, y, width, height);
                    }
                }
            }
            else
            {
                if (row >= 2)
                {
                    int xpix = ReportOne.Common.Utils.Util.lom2Pixel(x + (int)(unitW * 0.5));
                    int ypix = ReportOne.Common.Utils.Util.lom2Pixel(y + (int)(unitH * 1.33));
                    int xpix2 = xpix;
                    int ypix2 = ReportOne.Common.Utils.Util.lom2Pixel(y + (int)((row - 0.33) * unitH));

                    Point a = new Point(xpix, ypix);
                    Point b = new Point(xpix2, ypix2);
                    graphics.DrawLine(p, a, b);
                    drawArrowHead(graphics, xpix2, ypix2, false);

                    if (col >= 2)
                    {
                        int xpix3 = ReportOne.Common.Utils.Util.lom2Pixel(x + (int)(unitW * 1.5));
                        int ypix3 = ReportOne.Common.Utils.Util.lom2Pixel(y + (int)(unitH * 0.33));
                        int xpix4 = xpix3;
                        int ypix4 = ypix2;

                        Point e = new Point(xpix3, ypix3);
                        Point f = new Point(xpix4, ypix4);
                        graphics.DrawLine(p, e, f);
                        drawArrowHead(graphics, xpix4, ypix4, false);

                        graphics.DrawLine(p, b, e);
                    }
                }
                else
                {
                    // Mirror case: with fewer than two rows, one central arrow is drawn when there
                    // are at least two columns.
                    if (col >= 2)
                    {
                        drawGeneralArrowhead(graphics, x, y, width, height);
                    }
                }
            }
        }


        /// <summary>
        /// Draws one arrow across the middle third of the whole area, from 33% to 67% of its width
        /// when horizontal or of its height when vertical, centred on the other axis.
        /// </summary>
        private void drawGeneralArrowhead(Graphics graphics,
           int x,
           int y,
           int width,
           int height)
        {
            if (_loopArea.isRepeatHorizontal())
            {
                int xpix = ReportOne.Common.Utils.Util.lom2Pixel(x + (int)(width * 0.33));
                int ypix = ReportOne.Common.Utils.Util.lom2Pixel(y + (int)(height * 0.5));
                int xpix2 = ReportOne.Common.Utils.Util.lom2Pixel(x + (int)(width * 0.67));
                int ypix2 = ypix;

                Point a = new Point(xpix, ypix);
                Point b = new Point(xpix2, ypix2);
                graphics.DrawLine(p, a, b);
                drawArrowHead(graphics, xpix2, ypix2, true);
            }
            else
            {
                int xpix = ReportOne.Common.Utils.Util.lom2Pixel(x + (int)(width * 0.5));
                int ypix = ReportOne.Common.Utils.Util.lom2Pixel(y + (int)(height * 0.33));
                int xpix2 = xpix;
                int ypix2 = ReportOne.Common.Utils.Util.lom2Pixel(y + (int)(height * 0.67));

                Point a = new Point(xpix, ypix);
                Point b = new Point(xpix2, ypix2);
                graphics.DrawLine(p, a, b);
                drawArrowHead(graphics, xpix2, ypix2, false);
            }
        }

        /// <summary>
        /// Draws the two strokes of a tip at (x, y) in pixels. Each stroke goes 10 pixels back
        /// along the arrow and 4 pixels to one side, giving a right-pointing tip when horizontal
        /// and a downward one otherwise.
        /// </summary>
        private void drawArrowHead(Graphics graphics, int x, int y, bool isHorizontal)
        {
            if (isHorizontal)
            {
                graphics.DrawLine(p, new Point(x, y), new Point(x - 10, y - 4));
                graphics.DrawLine(p, new Point(x, y), new Point(x - 10, y + 4));
            }
            else
            {
                graphics.DrawLine(p, new Point(x, y), new Point(x - 4, y - 10));
                graphics.DrawLine(p, new Point(x, y), new Point(x + 4, y - 10));
            }
        }
    }
}
