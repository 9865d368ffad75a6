/*
 * Lays out text on a simulated line grid to find how tall a styled box must be and how much of the
 * text fits, and shrinks a font until text fits a rectangle. The AdjustHeight overloads turn outer
 * sizes into content sizes, pick a line-breaking routine (the built-in per-character Drawing, or
 * AdjustHeightRenderV1, V2 or MicrosoftAdjustHeightRender) and add the vertical padding and border
 * widths back to the returned height. Drawing and the shrink routine take all widths from the
 * MeasureString overloads, which measure on a scratch Graphics made from an embedded image. Draw
 * runs Drawing twice: first for the height, then with a vertical offset from the alignment.
 */
using System;
using System.Reflection;
using System.IO;
using System.Drawing;
using System.Drawing.Text;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.View;
using Kingdee.BOS.NotePrinting.Ctrl.Common.Util;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using Kingdee.BOS.NotePrinting.Framework.Config;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Common
{
    public class AdjustHeightRenderer
    {
        /// <summary>
        /// The first pass, with no offset, gives the used height. The second starts at offY, the
        /// alignment gap, and raises the height limit by the same amount. For a 50-pixel box with
        /// 20 used pixels, MIDDLE gives (50 - 20) / 2 - 1 = 14, BOTTOM gives 50 - 20 - 2 = 28 and
        /// TOP gives 0. The second pass's result is not kept.
        /// </summary>
        public static void Draw(Graphics graphics, Rectangle rect, string text, Style style)
        {
            Result result = Drawing(null, text, style, 0 , rect.Height, rect.Width, 0);
            int offY;
            if (style.getVerticalAlign() == VerticalAlignment.TOP)
            {
                offY = 0;
            }
            else if (style.getVerticalAlign() == VerticalAlignment.MIDDLE)
            {
                offY = (rect.Height - result.UsedHeight)/2 - 1;
            }
            else
            {
                offY = rect.Height - result.UsedHeight - 2;
            }

            Drawing(graphics, text, style, 0 , rect.Height + offY, rect.Width, offY);
        }

        /// <summary>
        /// 根据字符串长度，文本所占区域宽度，字体和边距计算该控件理论上应该占用的高度。
        /// </summary>
        /// <param name="text">被渲染的文本</param>
        /// <param name="style">样式</param>
        /// <param name="minH">控件的最小高度</param>
        /// <param name="maxH">控件的最大高度</param>
        /// <param name="width">控件的宽度</param>
        /// <returns>控件理论上应该占用的高度,已处理最大最小高度</returns>
        public static Result AdjustHeight(string text, Style style, int minH, int maxH, int width, int flexibleHeight=0)
        {
            // The limits become the content area that StyleRender.getContentBounds reports for
            // this style; the maxH bounds use the width already converted here.
            Rectangle rectangle = StyleRender.getContentBounds(width, minH, style);
            width = rectangle.Width;
            minH = rectangle.Height;

            rectangle = StyleRender.getContentBounds(width, maxH, style);
            maxH = rectangle.Height;

            Result result = Drawing(null, text, style, minH, maxH, width, 0, flexibleHeight);
            // Drawing measured only the content area, so the top and bottom padding and the top
            // and bottom border line widths are added to make UsedHeight describe the whole box.
            Rect padding = style.getPadding();
            int top = padding.getTop();
            int bottom = padding.getBottom();
            if (style != null)
            {
                top += style.getBorderLineStyle(Position.TOP).getWidth();
                bottom += style.getBorderLineStyle(Position.BOTTOM).getWidth();
            }

            result.UsedHeight += top + bottom;
            return result;
        }
        /// <summary>
        /// The parameter object is built with no execute helper, so HeightCheck and
        /// UsedCustomExportPDF stay false, and PrintWithImage is forced false. With isExportRunTime
        /// true, GetWrapVersion therefore yields 0 and the built-in Drawing is used.
        /// </summary>
        internal static Result AdjustHeight(IAdjustHeightRenderSupport widget, string text, Style style, int minH, int maxH, int width, bool isExportRunTime, int flexibleHeight = 0)
        {
            AdjustHeightParam param = AdjustHeightParam.CreateAdjustHeightParam(null);
            param.IsExportRuntime = isExportRunTime;
            param.PrintWithImage = false;
            return AdjustHeight(widget, text, style, minH, maxH, width, param, flexibleHeight);
        }

        /// <summary>
        /// A null param gives 0. Outside export runtime the widget's own version is used. During
        /// export runtime the widget's version is used only when a custom PDF export or printing
        /// with images is on; otherwise the result is 0, meaning the built-in Drawing.
        /// </summary>
        static private int GetWrapVersion(IAdjustHeightRenderSupport widget, AdjustHeightParam param)
        {
            if (param == null)
                return 0;
            if (!param.IsExportRuntime)//非运行时界面上
                return widget.GetWrapWordVersion();
            //以下是运行时导出PDF时处理进入
            if (param.UsedCustomExportPDF)
            {
                return widget.GetWrapWordVersion();
            }
            if (param.PrintWithImage)
            {
                return widget.GetWrapWordVersion();
            }
            return 0;
        }

        /// <summary>
        /// Converts the limits to content size, picks a routine through GetWrapVersion, lays out
        /// the text and adds vertical padding and borders back to the height. Versions 1 and 2
        /// receive param through InitParam; version 3 falls back to Drawing when it returns null;
        /// any other number uses Drawing.
        /// </summary>
        static internal Result AdjustHeight(IAdjustHeightRenderSupport widget, string text, Style style, int minH, int maxH, int width, AdjustHeightParam param, int flexibleHeight = 0)
        {
            Rectangle rectangle = StyleRender.getContentBounds(width, minH, style);
            width = rectangle.Width;
            minH = rectangle.Height;

            rectangle = StyleRender.getContentBounds(width, maxH, style);
            maxH = rectangle.Height;

            Result result;
            int wrapVersion = GetWrapVersion(widget, param);
            int bottomMarginHeight = widget.GetBottomMarginHeight();
            // A bottom margin above BottomMarginProperty.Runtime_Max is treated as 0. The margin
            // is passed as the routines' offsetY, so it adds to the first line's height before any
            // wrapping.
            bottomMarginHeight = bottomMarginHeight > BottomMarginProperty.Runtime_Max ? 0 : bottomMarginHeight;
            if (wrapVersion == 2)
            {
                AdjustHeightRenderV2 adjustHeightRenderV2 = new AdjustHeightRenderV2();
                adjustHeightRenderV2.InitParam(param);
                result = adjustHeightRenderV2.Draw(null, text, style, minH, maxH, width, bottomMarginHeight, flexibleHeight);
            }
            else if (wrapVersion == 1)
            {
                AdjustHeightRenderV1 adjustHeightRenderV1 = new AdjustHeightRenderV1();
                adjustHeightRenderV1.InitParam(param);
                result = adjustHeightRenderV1.Draw(null, text, style, minH, maxH, width, bottomMarginHeight, flexibleHeight);
            }
            else if (wrapVersion == 3)
            {
                AbstractAdjustHeightRender adjustHeightRender = new MicrosoftAdjustHeightRender();
                result = adjustHeightRender.Draw(null, text, style, minH, maxH, width, bottomMarginHeight, flexibleHeight);
                if (result == null)
                {
                    result = Drawing(null, text, style, minH, maxH, width, bottomMarginHeight, flexibleHeight);
                }

            }
            else
            {
                result = Drawing(null, text, style, minH, maxH, width, bottomMarginHeight, flexibleHeight);
            }
            Rect padding = style.getPadding();
            int top = padding.getTop();
            int bottom = padding.getBottom();
            if (style != null)
            {
                top += style.getBorderLineStyle(Position.TOP).getWidth();
                bottom += style.getBorderLineStyle(Position.BOTTOM).getWidth();
            }
            result.UsedHeight += top + bottom;
            return result;
        }
        /// <summary>
        /// 计算缩小了的字体
        /// </summary>
        /// <param name="graInfo">绘制信息</param>
        /// <param name="painter">控件</param>
        /// <param name="style">样式</param>
        /// <param name="sf">字符串格式</param>
        /// <returns>适合的Font</returns>
        internal static Font CalcShrinkTextFont(PainterInfo graInfo, IPainter painter, Style style, StringFormatFlags sf)
        {
            RectangleF rectangle = painter.getPainterBounds();

            // The cast throws InvalidCastException for any painter that is not a LabelCell; the
            // measured text is what the label parses for this print pass.
            string str = ((LabelCell)painter).getParserText(graInfo);
            Font font = style.getKDFont();

            StringFormat stringFormat = new StringFormat(sf);
            return CalcShrinkTextFont(rectangle, str, font, stringFormat);
        }
        /// <summary>
        /// 计算缩小了的字体
        /// </summary>
        /// <param name="rectangle">控件边界矩形</param>
        /// <param name="text">渲染段落</param>
        /// <param name="srcFont">原始字体</param>
        /// <param name="strFormat">字体格式</param>
        /// <returns>适合的Font</returns>
        internal static Font CalcShrinkTextFont(RectangleF rectangle, string text, Font srcFont, StringFormat strFormat)
        {
            // Null, empty or whitespace text keeps an empty size, so it always fits and srcFont
            // itself is returned. Otherwise the caller gets a new Font of its own.
            SizeF textSize = SizeF.Empty;
            if (!String.IsNullOrWhiteSpace(text))
            {
                textSize = MeasureString(text, srcFont,
                    9999999, strFormat, GraphicsUnit.Pixel);
            }

            if (rectangle.Width < textSize.Width
                || rectangle.Height < textSize.Height)
            {
                float tempSize = srcFont.Size;
                int i = 0;
                float regulation = 0.1f;
                while (rectangle.Width < textSize.Width
                    || rectangle.Height < textSize.Height)
                {
                    i++;
                    // Each step removes 10% of the original size, not of the last size tried. A
                    // size of 12 tries 10.8, 9.6, 8.4 and so on, and ends at 3.6, because the next
                    // step, 2.4, is under 3.
                    tempSize = srcFont.Size * (1 - i * regulation);
                    // The loop stops before trying a size under 3, so the returned font can still
                    // be too large to fit. After the loop tempSize holds the last size tried.
                    if (tempSize < 3)
                    {
                        tempSize = srcFont.Size * (1 - (i - 1) * regulation);
                        break;
                    }
                    Font testFont = new Font(srcFont.FontFamily, tempSize);
                    textSize = MeasureString(text, testFont,
                        9999999, strFormat, GraphicsUnit.Pixel);
                    testFont.Dispose();
                }
                // The returned font carries italic, strikeout, bold and underline from srcFont
                // over to the reduced size.
                FontStyle fontStyle = FontStyle.Regular;
                if (srcFont.Italic) fontStyle |= FontStyle.Italic;
                if (srcFont.Strikeout) fontStyle |= FontStyle.Strikeout;
                if (srcFont.Bold) fontStyle |= FontStyle.Bold;
                if (srcFont.Underline) fontStyle |= FontStyle.Underline;

                return new Font(srcFont.FontFamily, tempSize, fontStyle);
            }
            else
                return srcFont;
        }


        /// <summary>
        /// Built-in line breaker: measures each character alone and wraps when the running width
        /// passes width. Lines lie charHeight plus a 3-pixel gap apart, and the descent is added
        /// once at the end. At the first wrap that would pass maxH it returns maxH + flexibleHeight
        /// with the cut index.
        /// </summary>
        private static Result Drawing(Graphics graphics, string text, Style style, int minH, int maxH, int width, int offsetY, int flexibleHeight = 0)
        {
            // The style size is truncated and used directly as pixels, so 10.5 becomes a 10-pixel
            // font.
            Font font = CreateFont(style, (int)style.getKDFont().Size);
            if (StringUtil.IsEmpty(text))
            {
                text = "";
            }
            ComplexTextRenderer.LineMetrics lineMetrics = new ComplexTextRenderer.LineMetrics(font, font.FontFamily);
            // One line step is the font's line spacing rounded up plus 1 pixel; y starts one step
            // below offsetY, at the bottom of the first line.
            int charHeight = (int)Math.Ceiling((double)lineMetrics.GetLineSpacing()) + 1;
            int x = 0;
            int y = (int)lineMetrics.GetAscent() + offsetY;
            y = charHeight + offsetY;
            int wordCnt = text.Length;
            bool IsFirst = true;
            for (int i = 0; i < wordCnt; i++)
            {
                char curChar = text[i];
                int expectWidth = 0;
                int idx = i;
                SizeF size = MeasureString(Convert.ToString(curChar), font, PointF.Empty, null, GraphicsUnit.Pixel);
                int curWidth = (int)size.Width;
                // Zero-width characters and newlines add no width. A newline pushes expectWidth
                // past the line to force a wrap, while a zero-width character keeps x. Both move
                // idx past themselves, so a cut here falls after them.
                if (curWidth == 0 || curChar == '\n')
                {
                    curWidth = 0;
                    if (curChar == '\n')
                    {
                        expectWidth = width + 1;
                    }
                    else
                    {
                        expectWidth = x;
                    }
                    idx++;

                }
                else
                {
                    expectWidth = x + curWidth;
                }
                // With width 100 and 30-pixel characters, x goes 30, 60, 90, then 120 passes 100.
                // A new line starts with x = 30, and y grows by charHeight + 3.
                if (expectWidth > width)
                {
                    //换行时是否超出最大高度
                    if (y + charHeight + lineMetrics.GetDescent() > maxH)
                    {
                        // Text is thrown away with cut position 0 only when nothing has wrapped
                        // yet and the first line's bottom plus 1 already passes maxH +
                        // flexibleHeight. Otherwise it is cut at idx.
                        if (IsFirst && y + 1  > maxH + flexibleHeight)
                        {
                            return Result.Create(maxH + flexibleHeight, 0, wordCnt, true);
                        }
                        else
                        {
                            return Result.Create(maxH + flexibleHeight, idx, wordCnt, false);
                        }
                    }
                    x = 0;
                    if (curChar == '\n')
                    {
                        expectWidth = 0;
                    }
                    else
                    {
                        expectWidth = curWidth;
                    }
                    y += charHeight + 3;
                    IsFirst = false;
                }
                if (curWidth > 0)
                {
                    x = expectWidth;
                }
            }
            // A height past maxH + flexibleHeight is clamped to that limit; if the text never
            // wrapped, it is thrown away with cut position 0. Otherwise the height is at least
            // minH and the whole text counts as placed.
            y += (int)lineMetrics.GetDescent();

            if (y > maxH + flexibleHeight)
            {
                y = maxH + flexibleHeight;
                if (IsFirst)
                {
                    return Result.Create(y, 0, wordCnt, true);
                }
            }
            return Result.Create(y < minH ? minH : y, wordCnt, wordCnt, false);
        }

        /// <summary>
        /// 计算字符串的尺寸
        /// </summary>
        /// <param name="text">文本</param>
        /// <param name="font">字体</param>
        /// <param name="location">位置</param>
        /// <param name="stringFormat">字符串格式</param>
        /// <param name="pageUnit">页面单位</param>
        /// <returns>文本尺寸</returns>
        private static SizeF MeasureString(string text, Font font, PointF location, StringFormat stringFormat, GraphicsUnit pageUnit)
        {
            // A Graphics is made from an embedded image resource on each call and then disposed.
            // The stringFormat argument is replaced by a typographic copy that also counts
            // trailing spaces.
            Assembly assembly = Assembly.GetExecutingAssembly();
            Stream stream = assembly.GetManifestResourceStream("Kingdee.BOS.NotePrinting.Image.MultiplePageForm.png");
            using (Image img = Image.FromStream(stream))
            using (Graphics g = Graphics.FromImage(img))
            {
                g.PageUnit = pageUnit;
                stringFormat = StringFormatUtils.GetTypographicCopy();
                stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                SizeF size = g.MeasureString(text, font, location, stringFormat);
                // MeasureDisplayStringWidth overwrites both dimensions of the g.MeasureString
                // size.
                return MeasureDisplayStringWidth(size, g, text, font);
            }
        }
        /// <summary>
        /// Lays out the whole text as one character range in a 2000 by 2000 box at the origin and
        /// reports Right + 1 and Bottom + 1, truncated, so a right edge of 12.4 gives a width of
        /// 13.
        /// </summary>
        private static SizeF MeasureDisplayStringWidth(SizeF sf, Graphics graphics, string text, Font font)
        {
            StringFormat stringFormat = new StringFormat();
            RectangleF rect = new RectangleF(0, 0, 2000, 2000);
            CharacterRange[] ranges = { new CharacterRange(0, text.Length) };
            Region[] regions = new Region[1];
            stringFormat.SetMeasurableCharacterRanges(ranges);
            regions = graphics.MeasureCharacterRanges(text, font, rect, stringFormat);
            rect = regions[0].GetBounds(graphics);
            sf.Width = (int)(rect.Right + 1.0f);
            sf.Height = (int)(rect.Bottom + 1.0f);
            return sf;

        }
        /// <summary>
        /// 计算字符串的尺寸
        /// </summary>
        /// <param name="text">文本</param>
        /// <param name="font">字体</param>
        /// <param name="size">大小</param>
        /// <param name="stringFormat">字符串格式</param>
        /// <param name="pageUnit">页面单位</param>
        /// <returns>文本尺寸</returns>
        private static SizeF MeasureString(string text, Font font, SizeF size, StringFormat stringFormat, GraphicsUnit pageUnit)
        {
            // This overload never calls g.MeasureString; the size argument is passed on and fully
            // replaced by MeasureDisplayStringWidth.
            Assembly assembly = Assembly.GetExecutingAssembly();
            Stream stream = assembly.GetManifestResourceStream("Kingdee.BOS.NotePrinting.Image.MultiplePageForm.png");
            using (Image img = Image.FromStream(stream))
            using (Graphics g = Graphics.FromImage(img))
            {
                g.PageUnit = pageUnit;
                stringFormat = StringFormatUtils.GetTypographicCopy();
                stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                return MeasureDisplayStringWidth(size, g, text, font);
            }
        }

        /// <summary>
        /// 计算字符串的尺寸
        /// </summary>
        /// <param name="text">文本</param>
        /// <param name="font">字体</param>
        /// <param name="width">宽度</param>
        /// <param name="stringFormat">字符串格式</param>
        /// <param name="pageUnit">页面单位</param>
        /// <returns>文本尺寸</returns>
        private static SizeF MeasureString(string text, Font font, int width, StringFormat stringFormat, GraphicsUnit pageUnit)
        {
            return MeasureString(text, font, new SizeF(width, 999999), stringFormat, pageUnit);
        }

        /// <summary>
        /// Builds a bold and/or italic pixel-unit font from the style's font name. The size is
        /// taken as pixels with no point conversion, unlike AdjustHeightRenderV1.CreateFont.
        /// </summary>
        private static Font CreateFont(Style style, int fontSize)
        {
            FontStyle fontStyle = FontStyle.Regular;
            if (style.isBold())
            {
                fontStyle |= FontStyle.Bold;
            }
            if (style.isItalic())
            {
                fontStyle |= FontStyle.Italic;
            }

            return new Font(style.getFontName(), fontSize, fontStyle, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// LEFT returns 1. Otherwise the method sums single-character widths from startIdx until
        /// the next character would pass width or a newline comes; if nothing fits, the last
        /// measured width stands in. CENTER returns half the leftover space and other alignments
        /// return all of it: with width 100 and 60 pixels of text, 20 and 40.
        /// </summary>
        private static int calculateOffsetX(string text, int startIdx, Font font, int width, HorizontalAlignment horizontalAlignment)
        {
            if (horizontalAlignment == HorizontalAlignment.LEFT)
                return 1;
            float textWidth = 0;
            int idx = startIdx;
            int wordCnt = text.Length;
            int itsWidth = 0;
            while (idx < wordCnt)
            {
                char curChar = text[idx];
                itsWidth = (int)MeasureString(Convert.ToString(curChar), font, PointF.Empty, null, GraphicsUnit.Pixel).Width;
                float curWidth = 0;
                curWidth += itsWidth;
                if (textWidth + curWidth > width
                    || curChar == '\n')
                {
                    break;
                }
                textWidth += curWidth;
                idx++;
            }
            if (textWidth == 0)
            {
                textWidth = itsWidth;
            }
            int offsetX;
            if (horizontalAlignment == HorizontalAlignment.CENTER)
            {
                offsetX = (width - (int)textWidth)/2;
            }
            else
            {
                offsetX = width - (int)textWidth;
            }

            return offsetX;
        }
    }
}
