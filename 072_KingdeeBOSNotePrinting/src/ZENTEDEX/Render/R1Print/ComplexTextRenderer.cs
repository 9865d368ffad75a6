/*
 * Draws text that must both wrap and shrink until the whole string fits its rectangle, and
 * computes the font that such a fit needs. Other styles are passed to NoteTextRender. Sizing runs
 * in two stages. thickAdjust estimates a size from the average character width and the line
 * height. The DrawingInfo it returns then refines that size in ThinAdjust by replaying line
 * wrapping character by character in throughStringAtRect. A CalculateExtend receives the outcome
 * of each pass and moves the size down after an overflow, or up when much height is left over.
 * drawing then paints at the final size, and GetCalcFont runs the same steps without a Graphics to
 * return the resulting Font.
 */
using System;
using System.Drawing;
using Kingdee.BOS.NotePrinting.Ctrl.Common.Util;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Font = System.Drawing.Font;
using TextRenderer = System.Windows.Forms.TextRenderer;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print
{
    public class ComplexTextRenderer
    {
        /// <summary>
        /// Renderer for every style that is not wrap-plus-shrink; if none is passed to the
        /// constructor, it is set on first use to NoteTextRender.shareInstance().
        /// </summary>
        private NoteTextRender _noteTextRender;

        public ComplexTextRenderer()
        {
        }

        public ComplexTextRenderer(NoteTextRender noteTextRender)
        {
            this._noteTextRender = noteTextRender;
        }

        private NoteTextRender getNoteTextRender()
        {
            if (this._noteTextRender == null)
            {
                this._noteTextRender = NoteTextRender.shareInstance();
            }
            return this._noteTextRender;
        }

        /// <summary>
        /// Wrapping and shrinking must both be on; either one alone goes to NoteTextRender.
        /// </summary>
        private static bool isShrinkWrap(Style.Style style)
        {
            if (style.isWrapText() && style.isShrinkText())
            {
                return true;
            }
            return false;
        }

        public void draw(Graphics g, RectangleF clip, object obj, Style.Style style)
        {
            string text = this.object2String(obj);
            if (StringUtil.IsEmpty(text))
            {
                return;
            }
            //缩放
            if (isShrinkWrap(style))
            {
                RectangleF rectangle = clip;
                // A rectangle with no area returns before any font sizing is tried.
                if (rectangle.Width <= 0 || rectangle.Height <= 0)
                {
                    return;
                }
                // DesignerCreator yields a DrawingInfoWithMin, whose ThinAdjust stops at a floor
                // of a quarter of the style's size, at least 1, once the size reaches it.
                DrawingInfo rollback = thickAdjust(g, text, (int)(rectangle.Width), (int)(rectangle.Height), style, DesignerCreator);
                // The rectangle is rounded to whole pixels for both the wrapping passes and the
                // painting.
                int yOffset = rollback.ThinAdjust(g, Rectangle.Round((rectangle)), style);
                drawing(g, Rectangle.Round((rectangle)), rollback, style, yOffset);
            }
            else
            {
                // Receives the original object, which NoteTextRender converts to text itself.
                getNoteTextRender().draw(g, clip, obj, style);
            }
        }


        /// <summary>
        /// Starts from the style's size in whole points. For non-blank text it runs both sizing
        /// stages with no Graphics and with RuntimeCreator, so no minimum size applies, and takes
        /// the final size. A new Font is built on every call and is not disposed here, so the
        /// caller holds it.
        /// </summary>
        public Font GetCalcFont(RectangleF clip, object obj, Style.Style style)
        {
            var rect = clip;
            var text = this.object2String(obj);

            int fontSize = (int)(style.getKDFont().Size);

            if (!string.IsNullOrWhiteSpace(text))
            {
                DrawingInfo info = this.thickAdjust(null, text, (int)(rect.Width), (int)(rect.Height), style, RuntimeCreator);

                int yOffset = info.ThinAdjust(null, Rectangle.Round((rect)), style);

                fontSize = info.GetFontSize();
            }

            FontFamily fontFamily = new FontFamily(style.getFontName());

            Font font = createFont(style, fontFamily, fontSize);

            return font;
        }

        private string object2String(object obj)
        {
            if (obj == null)
            {
                return null;
            }
            return obj.ToString();
        }


        /// <summary>
        /// Gathers the results of successive wrapping passes and turns them into the next size to
        /// try. cacheFitSize and cacheFitYEnd keep the largest size seen to fit and its height.
        /// cacheMinTooBigSize keeps the smallest size seen to overflow. A new pass is requested
        /// only for a size strictly between these two, and each pass raises the first bound or
        /// lowers the second, so the passes come to an end.
        /// </summary>
        private class CalculateExtend : IThroughStringAtRect
        {
            public CalculateExtend(Graphics g)
            {
                this.g2d = g;
            }

            public void setOnceMore(bool flag)
            {
                this.onceMore = flag;
            }

            public bool isOnceMore()
            {
                return this.onceMore;
            }

            /// <summary>
            /// Height taken by the largest fitting size, one pixel above its measured text height.
            /// </summary>
            public int getUsedHeight()
            {
                return this.cacheFitYEnd;
            }
            /// <summary>
            /// Called when wrapping passes the bottom after throughingTextIdx characters. It
            /// records the failing size, then scales that size by the square root of the share of
            /// text that fitted, since text area grows with the square of the font size.
            /// </summary>
            public void dealOutSideRect(string text, DrawingInfo info, Style.Style style, int height, int throughingTextIdx)
            {
                if (info.GetFontSize() < this.cacheMinTooBigSize)
                {
                    this.cacheMinTooBigSize = info.GetFontSize();
                }
                // Example: size 12 with 15 of 30 characters placed gives 12 × √0.5 ≈ 8.49,
                // truncated to 8.
                int fontSize = (int)(info.GetFontSize() * Math.Sqrt((float)throughingTextIdx / (float)(text.Length)));
                info.UpdateFontSize(fontSize, style, height);
                // The info keeps the new size even when no further pass is requested.
                if (fontSize > this.cacheFitSize && fontSize < this.cacheMinTooBigSize)
                {
                    this.onceMore = true;
                }
                else
                {
                }
            }

            public void dealAChar(float x, float y, char aChar, int charWidth)
            {

            }

            /// <summary>
            /// ...任何查找算法都不能找到一个超大的fitDatatypeSize，只能，先设置自动换行，用二分查找，把框中可以放下的所有text放下，也就是说，留下最高(说不定真比最大操蛋的高度还高)的缩小字体(但只要真比最高超或等于，只能用最小了,...确切的说是减去LINESPACE)
            /// 再对OutsideRect进行字体变小的友好操作(尽量投机取巧分为OutsideRect行与前边的东西)，真麻烦啊。
            /// </summary>
            /// <param name="text"></param>
            /// <param name="info"></param>
            /// <param name="style"></param>
            /// <param name="height"></param>
            /// <param name="yEnd"></param>
            /// <param name="lm"></param>
            public void dealThroughEnd(string text, DrawingInfo info, Style.Style style, int height, float yEnd, LineMetrics lm)
            {
                // Adds one more line spacing to the last baseline position to get the full text
                // height.
                float textHeight = yEnd + lm.GetLineSpacing();
                if (info.GetFontSize() > this.cacheFitSize)
                {
                    this.cacheFitSize = info.GetFontSize();
                    this.cacheFitYEnd = (int)textHeight + 1;
                }
                // Only sizes below the style's own size are grown; a size already at the original
                // is kept as is.
                if (info.GetFontSize() > 0 && info.GetFontSize() < getOriSize(style))
                {
                    float rate = textHeight / height;
                    // Growth needs more than 10% of the height to be left unused.
                    if (rate < 0.9)
                    {
                        // Example: size 8 using 40 of 100 pixels gives a rate of 0.4 and 8 × √2.5
                        // + 0.5 ≈ 13.15. So 13 is tried next, provided it lies below the smallest
                        // overflowing size.
                        int fontSize = (int)(info.GetFontSize() * Math.Sqrt(1 / rate) + 0.5);
                        //不管怎样，加了0.5后截断的大小不会小于cacheFitSize，在循环的最后会出现这种情况(prod=1)
                        if (fontSize <= this.cacheFitSize)
                        {
                            return;
                        }
                        //不会大于orisize
                        if (fontSize <= getOriSize(style))
                        {
                            //上一次大于本次fontSize
                            if (fontSize < this.cacheMinTooBigSize)
                            {
                                info.UpdateFontSize(fontSize, style, height);
                                this.onceMore = true;
                            }
                            else
                            {
                            }
                        }
                    }
                    else
                    {
                    }
                }
            }

            private bool onceMore = false;
            private System.Drawing.Graphics g2d;
            /// <summary>
            /// 缓存适合文本大小的值，并记住最大适合文本大小的计算后的高度
            /// </summary>
            private int cacheFitSize = -1;
            /// <summary>
            /// Starts at int.MaxValue until a pass overflows, so at first any size counts as lying
            /// below it.
            /// </summary>
            private int cacheMinTooBigSize = int.MaxValue;
            /// <summary>
            /// Stays 0 until a pass lays out all of the text.
            /// </summary>
            private int cacheFitYEnd = 0;
        }

        private class DrawingExtend : IThroughStringAtRect
        {
            private System.Drawing.Graphics g2d;

            public DrawingExtend(Graphics g)
            {
                this.g2d = g;
            }

            public void dealAChar(float x, float y, char aChar, int charWidth)
            {
                if (charWidth > 0)
                {

                }
            }

            public void dealOutSideRect(string text, DrawingInfo info, Style.Style style, int height, int throughingTextIdx)
            {
            }

            public void dealThroughEnd(string text, DrawingInfo info, Style.Style style, int height, float yEnd, LineMetrics lm)
            {
            }
        }

        /// <summary>
        /// Lets thickAdjust build either a plain DrawingInfo or the DrawingInfoWithMin variant;
        /// srcFontSize is used only by the latter.
        /// </summary>
        private delegate DrawingInfo DrawingInfoCreator(string text, int fontSize, float lineHeight, float wordSpacing, float lineSpacing, int srcFontSize);

        /// <summary>
        /// Callbacks made by throughStringAtRect: one for each placed character, one when text
        /// passes the bottom, and one after all text is placed.
        /// </summary>
        private interface IThroughStringAtRect
        {
            void dealAChar(float x, float y, char aChar, int charWidth);
            void dealOutSideRect(string text, DrawingInfo info, Style.Style style, int height, int throughingTextIdx);
            void dealThroughEnd(string text, DrawingInfo info, Style.Style style, int height, float yEnd, LineMetrics lm);
        }

        /// <summary>
        /// Divides the whole string's width from TextRenderer by the character count and adds the
        /// word spacing. The text must be non-empty, which both callers check before sizing.
        /// </summary>
        private static float EstimateAvgCharWidth(string text, Font font, float wordSpacing)
        {
            return ((float)(TextRenderer.MeasureText(text, font).Width) / text.Length) + wordSpacing;
        }

        /// <summary>
        /// The font's baseline-to-baseline distance plus the style's extra line spacing.
        /// </summary>
        private static float CalculateLineHeight(Font font, float lineSpacing)
        {
            LineMetrics lm = new LineMetrics(font, font.FontFamily);
            return lm.GetLineSpacing() + lineSpacing;
        }

        /// <summary>
        /// Bold and italic flags are added onto Regular; the other overload takes a font name
        /// instead of a family.
        /// </summary>
        private static Font createFont(Style.Style style, FontFamily fontFamily, int fontSize)
        {

            FontStyle fs = FontStyle.Regular;
            if (style.isBold())
            {
                fs = fs | FontStyle.Bold;
            }
            if (style.isItalic())
            {
                fs = fs | FontStyle.Italic;
            }
            return new Font(fontFamily, fontSize, fs);
        }

        private static Font createFont(Style.Style style, int fontSize)
        {
            FontStyle fs = FontStyle.Regular;
            if (style.isBold())
            {
                fs = fs | FontStyle.Bold;
            }
            if (style.isItalic())
            {
                fs = fs | FontStyle.Italic;
            }
            return new Font(style.getFontName(), fontSize, fs);
        }

        /// <summary>
        /// The style's font size truncated to whole points, used as the upper bound for every size
        /// search.
        /// </summary>
        private static int getOriSize(Style.Style style)
        {
            return (int)(style.getKDFont().Size);
        }

        /// <summary>
        /// 二分查找后，产生设计时的DrawingInfo
        /// </summary>
        /// <param name="text"></param>
        /// <param name="fontSize"></param>
        /// <param name="lineHeight"></param>
        /// <param name="wordSpacing"></param>
        /// <param name="lineSpacing"></param>
        /// <param name="srcFontSize"></param>
        /// <returns></returns>
        private static DrawingInfo DesignerCreator(string text, int fontSize, float lineHeight, float wordSpacing, float lineSpacing, int srcFontSize)
        {
            return new DrawingInfoWithMin(text, fontSize, lineHeight, wordSpacing, lineSpacing, srcFontSize);
        }

        /// <summary>
        /// 二分查找后，产生运行时的DrawingInfo
        /// </summary>
        /// <param name="text"></param>
        /// <param name="fontSize"></param>
        /// <param name="lineHeight"></param>
        /// <param name="wordSpacing"></param>
        /// <param name="lineSpacing"></param>
        /// <param name="srcFontSize"></param>
        /// <returns></returns>
        private static DrawingInfo RuntimeCreator(string text, int fontSize, float lineHeight, float wordSpacing, float lineSpacing, int srcFontSize)
        {
            return new DrawingInfo(text, fontSize, lineHeight, wordSpacing, lineSpacing);
        }

        /// <summary>
        /// 实际上进行运算的方法。
        /// 运算出合适的字体大小。
        /// 以二分法进行查找。
        /// </summary>
        /// <param name="g2d">绘图对象</param>
        /// <param name="text">文本</param>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        /// <param name="style">风格类</param>
        /// <param name="creator">回调的生成器</param>
        /// <returns></returns>
        private DrawingInfo thickAdjust(Graphics g2d, string text, int width, int height, Style.Style style, DrawingInfoCreator creator)
        {
            float inWordSpacing = style.getWordspacing();
            float inLineSpacing = style.getLinespacing();
            int srcFontSize = getOriSize(style);
            int fontSize = srcFontSize;
            // Each round scales fontSize down and retries until the rough estimate says all
            // characters fit; the size is never raised here.
            while (true)
            {
                // Once the size reaches zero, the search stops and yields an info with size 0 and
                // zero metrics.
                if (fontSize <= 0)
                {
                    return creator(text, 0, 0, 0, 0, srcFontSize);
                }
                float avgCharWidth;
                float lineHeight;
                using (FontFamily inFontFamily = new FontFamily(style.getFontName()))
                {
                    using (Font inFont = createFont(style, inFontFamily, fontSize))
                    {
                        avgCharWidth = EstimateAvgCharWidth(text, inFont, inWordSpacing);
                        // A box narrower than one average character scales the size by width over
                        // character width; for example, width 6 and an average of 8 give a rate of
                        // 0.75.
                        if (width < avgCharWidth)
                        {
                            float rate = (width / avgCharWidth);
                            fontSize = (int)(fontSize * rate);
                            continue;
                        }
                        lineHeight = CalculateLineHeight(inFont, inLineSpacing);
                        // A box lower than one line is scaled the same way, by height over line
                        // height.
                        if (height < lineHeight)
                        {
                            float rate = (height / lineHeight);
                            fontSize = (int)(fontSize * rate);
                            continue;
                        }
                    }
                }
                // Estimates how many characters fit as characters per line times the number of
                // lines. Example: width 100, average 8, height 20 and line height 14 give 12.5 ×
                // 1.43 ≈ 17 of 30 characters. The size then becomes 12 × √(17/30) ≈ 9.03,
                // truncated to 9.
                float m_rate = height / lineHeight;
                int predicGrapsSize = (int)((width / avgCharWidth) * m_rate);
                if (predicGrapsSize < text.Length)
                {
                    fontSize = (int)(fontSize * Math.Sqrt((float)predicGrapsSize / text.Length));
                    continue;
                }
                return creator(text, fontSize, lineHeight, inWordSpacing, inLineSpacing, srcFontSize);
            }
        }


        /// <summary>
        /// Fills the background from yOffset down, then lets DrawString place and wrap the text
        /// inside rect, using the computed size and the style's string format.
        /// </summary>
        private void drawing(Graphics g2d, Rectangle rect, DrawingInfo info, Style.Style style, int yOffset)
        {
            string text = info.GetText();
            using (SolidBrush background = new SolidBrush(style.getBackground()))
            {
                g2d.FillRectangle(background, rect.X, rect.Y + yOffset, rect.Width, rect.Height - yOffset);

                using (FontFamily fontFamily = new FontFamily(style.getFontName()))
                {
                    using (Font dataFont = createFont(style, fontFamily, info.GetFontSize()))
                    {
                        using (SolidBrush foreground = new SolidBrush(style.getFontColor()))
                        {
                            StringFormat fmt = RenderUtil.GetStringFormat(style);

                            g2d.DrawString(text, dataFont, foreground, rect, fmt);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replays line wrapping with per-character widths from TextRenderer to test whether the
        /// text fits width × height at the info's current size. yEnd starts at one line spacing,
        /// the first baseline, and grows by the info's line height at each wrap.
        /// </summary>
        private static void throughStringAtRect(string text, DrawingInfo info, Style.Style style, int width, int height, Font fontMetrics, LineMetrics lineMetrics, IThroughStringAtRect ext)
        {
            int offsetX = calculateOffsetX(text, 0, info, fontMetrics, width, style.getHorizontalAlign());
            float xEnd = 0;
            float yEnd = lineMetrics.GetLineSpacing();
            for (int i = 0, n = text.Length; i < n; ++i)
            {
                char aChar = text[i];
                float nextX = 0;
                int nextIdx = i;
                int charWidth = TextRenderer.MeasureText(aChar.ToString(), fontMetrics).Width;

                // A newline forces a wrap by treating the next position as past the right edge.
                if (aChar == '\n')
                {
                    nextX = width + 1;
                }
                else
                {
                    nextX = xEnd + charWidth;
                }
                nextIdx++;
                // On a wrap, the alignment offset is recomputed from the following character. x
                // restarts at this character's width, because this character opens the new line.
                if (nextX > width)
                {
                    offsetX = calculateOffsetX(text, nextIdx, info, fontMetrics, width, style.getHorizontalAlign());
                    xEnd = 0;
                    nextX = charWidth;
                    yEnd += info.GetLineHeight();
                    // Overflow happens when the new baseline or the line below it would pass the
                    // bottom, or when a single character is wider than the box. The callback is
                    // given the index of that character, and the pass stops.
                    if (yEnd > height || yEnd + lineMetrics.GetLineSpacing() > height || nextX > width)
                    {
                        ext.dealOutSideRect(text, info, style, height, i);
                        return;
                    }
                }
                ext.dealAChar(xEnd + offsetX, yEnd, aChar, charWidth);
                // Zero-width characters add no word spacing.
                if (charWidth > 0)
                {
                    xEnd = nextX + info.GetWordSpacing();
                }
            }
            // Reached only when every character was placed.
            ext.dealThroughEnd(text, info, style, height, yEnd, lineMetrics);
        }

        /// <summary>
        /// Measures the line that starts at startIdx until the next character would pass width or
        /// is a newline; word spacing is added only between non-zero-width characters. Left
        /// alignment gives 0, centre gives half the free space, and any other alignment gives all
        /// of it. Example: width 100 and a line width of 60 give 20 centred and 40 otherwise.
        /// </summary>
        private static int calculateOffsetX(string text, int startIdx, DrawingInfo info, Font fontMetrics, int width, HorizontalAlignment horizontalAlignment)
        {
            if (horizontalAlignment == HorizontalAlignment.LEFT)
            {
                return 0;
            }
            float currentWidth = 0;
            int i = startIdx;
            int n = text.Length;
            while (i < n)
            {
                char aChar = text[i];
                int charWidth = TextRenderer.MeasureText(aChar.ToString(), fontMetrics).Width;
                float nextWidth = 0;
                if (currentWidth > 0
                        && charWidth > 0)
                {
                    nextWidth = info.GetWordSpacing();
                }
                nextWidth += charWidth;
                if (currentWidth + nextWidth > width || aChar == '\n')
                {
                    break;
                }
                currentWidth += nextWidth;
                i++;
            }
            int ret;

            if (horizontalAlignment == HorizontalAlignment.CENTER)
            {
                ret = (width - (int)(currentWidth)) / 2;
            }
            else
            {
                ret = (width - (int)(currentWidth));
            }
            return ret;
        }

        /// <summary>
        /// Holds the text plus the size, line height and spacings for one sizing run.
        /// UpdateFontSize changes the size and the line height together, so the next wrapping pass
        /// uses matching metrics.
        /// </summary>
        internal class DrawingInfo
        {
            private string _text;
            protected int _fontSize;
            protected float _lineHeight;
            private float _wordSpacing;
            protected float _lineSpacing;
            public DrawingInfo(string text, int fontSize, float lineHeight, float wordSpacing, float lineSpacing)
            {
                _text = text;
                _fontSize = fontSize;
                _lineHeight = lineHeight;
                _wordSpacing = wordSpacing;
                _lineSpacing = lineSpacing;
            }

            public string GetText()
            {
                return _text;
            }

            public float GetLineHeight()
            {
                return _lineHeight;
            }

            public int GetFontSize()
            {
                return _fontSize;
            }

            public float GetWordSpacing()
            {
                return _wordSpacing;
            }

            public float GetLineSpacing()
            {
                return this._lineSpacing;
            }

            public virtual void UpdateFontSize(int fontSize, Style.Style style, int rectHeight)
            {
                _fontSize = fontSize;
                _lineHeight = ComplexTextRenderer.CalculateLineHeight(createFont(style, fontSize), this._lineSpacing);
            }

            /// <summary>
            /// Repeats wrapping passes, each with a new font at the current size, until the
            /// CalculateExtend asks for no further pass. The size changes happen inside the
            /// extend's callbacks through UpdateFontSize. The returned offset is 0.
            /// </summary>
            public virtual int ThinAdjust(Graphics g2d, Rectangle rect, Style.Style style)
            {
                string text = this.GetText();
                ComplexTextRenderer.CalculateExtend extend = new ComplexTextRenderer.CalculateExtend(g2d);
                int yOffset = 0;    //整体向下偏移的量
                bool onceMore = true;
                while (onceMore)
                {
                    FontFamily fontFamily = new FontFamily(style.getFontName());
                    Font dataFont = createFont(style, fontFamily, this.GetFontSize());
                    LineMetrics lineMetrics = new LineMetrics(dataFont, fontFamily);
                    // Cleared before each pass so that only this pass's callbacks can ask for
                    // another.
                    extend.setOnceMore(false);
                    throughStringAtRect(text, this, style, rect.Width, rect.Height, dataFont, lineMetrics, extend);
                    onceMore = extend.isOnceMore();
                }
                int result = 0;
                if (style.getVerticalAlign() == VerticalAlignment.TOP)
                {
                    result = 0;
                }
                return result;
            }
        }

        /// <summary>
        /// Puts a floor of a quarter of the source size on the search. Example: a source size of 10
        /// gives 2; a source size of 3 gives 0, which is raised to 1.
        /// </summary>
        internal class DrawingInfoWithMin : DrawingInfo
        {
            private static int Rate = 4;
            private static int DefaultMin = 1;
            private int _srcFontSize;
            private int minSize;
            public DrawingInfoWithMin(string text, int fontSize, float lineHeight, float wordSpacing, float lineSpacing, int srcFontSize) : base(text, fontSize, lineHeight, wordSpacing, lineSpacing)
            {
                _srcFontSize = srcFontSize;
                minSize = (int)(_srcFontSize / (float)Rate);
                if (minSize <= 0)
                    minSize = DefaultMin;
            }

            public override int ThinAdjust(Graphics g2d, Rectangle rect, Style.Style style)
            {
                string text = this.GetText();
                ComplexTextRenderer.CalculateExtend extend = new ComplexTextRenderer.CalculateExtend(g2d);
                bool onceMore = true;
                while (onceMore)
                {
                    // At or below the floor the size is set to the floor and no more passes run.
                    if (_fontSize <= minSize)
                    {
                        this._fontSize = minSize;
                        break;
                    }
                    FontFamily fontFamily = new FontFamily(style.getFontName());
                    Font dataFont = createFont(style, fontFamily, this.GetFontSize());
                    LineMetrics lineMetrics = new LineMetrics(dataFont, fontFamily);
                    extend.setOnceMore(false);
                    throughStringAtRect(text, this, style, rect.Width, rect.Height, dataFont, lineMetrics, extend);
                    onceMore = extend.isOnceMore();
                }
                return 0;
            }

            public override void UpdateFontSize(int fontSize, Style.Style style, int rectHeight)
            {
                this._fontSize = fontSize;
                // At or below the floor the line height is left unchanged, since the next
                // ThinAdjust check clamps the size and stops.
                if (this._fontSize <= minSize)
                    return;
                this._lineHeight = CalculateLineHeight(createFont(style, fontSize), this._lineSpacing);
            }
        }

        /// <summary>
        /// Converts the family's metrics from design units into the font's size units by scaling
        /// with Size over the em height. Example: an em height of 1000, a line spacing of 1150 and
        /// a size of 10 give 11.5.
        /// </summary>
        public class LineMetrics
        {
            private Font _font;
            private FontFamily _fontFamily;

            public LineMetrics(Font font, FontFamily fontFamily)
            {
                _font = font;
                _fontFamily = fontFamily;
            }
            /// <summary>
            /// 返回从上边框到基线的距离。基线到底边框的距离为下行线的距离 descent
            /// </summary>
            public float GetAscent()
            {
                int asc = _fontFamily.GetCellAscent(_font.Style);
                return _font.Size * asc / _fontFamily.GetEmHeight(_font.Style);
            }
            /// <summary>
            /// 返回从基线到底边框的距离。
            /// </summary>
            public float GetDescent()
            {
                int dsc = _fontFamily.GetCellDescent(_font.Style);
                return _font.Size * dsc / _fontFamily.GetEmHeight(_font.Style);
            }
            /// <summary>
            /// 返回上一行基线到下一行基线之间的距离。
            /// </summary>
            public float GetLineSpacing()
            {
                int ssp = _fontFamily.GetLineSpacing(_font.Style);
                return _font.Size * ssp / _fontFamily.GetEmHeight(_font.Style);
            }
        }
    }
}
