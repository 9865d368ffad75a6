/*
 * Draws a stored source string with a stored cell style, choosing between wrapped, shrink-to-fit
 * and plain single-line drawing. The draw overloads first set the source and, optionally, the
 * style. They then call a static helper that locks on the type, builds a StringFormat through
 * RenderUtil, applies the black-and-white colour rule and draws. sharedInstance hands out one
 * object, so the source and style from one call stay set for the next.
 */
using System;
using System.Drawing;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Render
{
    /// <summary>
    /// 文本绘制
    /// @since 2.1.30
    /// </summary>
    public class TextRender
    {
        /// <summary>
        /// Created lazily by sharedInstance; both public constructors can also make separate
        /// instances.
        /// </summary>
        public static TextRender instance = null;
        private String source;

        public static TextRender sharedInstance()
        {
            if (instance == null)
                instance = new TextRender();
            return instance;
        }

        /// <summary>
        /// flagStyle and flagSimple are only stored and returned through their accessors in this
        /// class.
        /// </summary>
        private Boolean flagStyle = true;
        private Boolean flagSimple;
        private Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style cellStyle;

        /// <summary>
        /// cellStyle starts as the default style, and both the constructor and setCellStyle reject
        /// null, so it is never null.
        /// </summary>
        public TextRender()
        {
            this.flagSimple = true;
            this.cellStyle = Styles.getDefaultStyle();
        }

        /// <summary>
        /// Runs the parameterless constructor first, then rejects a null style with an
        /// ArgumentException whose message comes from ResManager.
        /// </summary>
        public TextRender(String source, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style cellStyle)
            : this()
        {
            this.source = source;
            if (cellStyle != null)
                this.cellStyle = cellStyle;
            else
                throw new ArgumentException(ResManager.LoadKDString("传入的格式集不能为null", "002024030006400", SubSystemType.BOS));
        }

        protected bool isblackWhite = false;

        /// <summary>
        /// 设置黑白打印，当字体为黑色时,黑白打印设为为黑色;如果字体为非黑色则转成黑白, 不设置黑白打印,所有字体都为原字体
        /// </summary>
        /// <param name="isBlackWhite"></param>
        public void setBlackWhite(bool isBlackWhite)
        {
            this.isblackWhite = isBlackWhite;
        }

        /// <summary>
        /// 是否黑白打印字体
        /// </summary>
        /// <returns></returns>
        public bool isBlackWhite()
        {
            return this.isblackWhite;
        }

        public void draw(Graphics g, RectangleF clip)
        {
            TextRender.draw(this, g, clip);
        }

        public void draw(Graphics g, RectangleF clip, String source)
        {
            this.setSource(source);
            this.draw(g, clip);
        }

        /// <summary>
        /// A null style is ignored here rather than rejected, so the previous style stays in
        /// effect.
        /// </summary>
        public void draw(Graphics g,
                         RectangleF clip, String source, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style cellStyle)
        {
            this.setSource(source);
            if (cellStyle != null)
                this.setCellStyle(cellStyle);
            this.draw(g, clip);
        }

        public String getSource()
        {
            return this.source;
        }

        public Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style getCellStyle()
        {
            return this.cellStyle;
        }

        public void setCellStyle(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style style)
        {
            if (style == null)
                throw new ArgumentException(ResManager.LoadKDString("传入的Style参数不能为null", "002024030006403", SubSystemType.BOS));
            this.cellStyle = style;
        }

        public void setSource(String str)
        {
            this.source = str;
        }

        /// <summary>
        /// 返回简单标志
        /// </summary>
        /// <returns></returns>
        public Boolean isFlagSimple()
        {
            return this.flagSimple;
        }

        public void setFlagSimple(Boolean b)
        {
            this.flagSimple = b;
        }

        public Boolean isFlagStyle()
        {
            return this.flagStyle;
        }

        public void setFlagStyle(bool flagStyle)
        {
            this.flagStyle = flagStyle;
        }

        private static void draw(TextRender render, Graphics g, RectangleF clip)
        {
            lock (typeof(TextRender))
            {
                // The format comes from RenderUtil and the branches below replace its FormatFlags.
                // Exactly one branch runs, since the conditions cover wrap, shrink without wrap,
                // and neither.
                StringFormat strFormat = RenderUtil.GetStringFormat(render.getCellStyle());
                Color fontColor = render.getCellStyle().getFontColor();
                // As in SimpleTextRender, greys keep their shade and every other colour prints black.
                if (render.isBlackWhite() && !(fontColor.B == fontColor.R && fontColor.B == fontColor.G))
                    fontColor = Color.Black;
                Brush brush = new SolidBrush(fontColor);

                using (brush)
                {
                    if (render.getCellStyle().isWrapText())
                    {
                        // Wrapped text uses FitBlackBox alone, which drops any NoWrap flag, so
                        // DrawString wraps inside clip.
                        strFormat.FormatFlags = StringFormatFlags.FitBlackBox;
                        g.DrawString(render.source, render.cellStyle.getKDFont(), brush, clip, strFormat);
                    }

                    if (render.getCellStyle().isShrinkText() && !render.getCellStyle().isWrapText())
                    {
                        // Shrink mode forces a single line and draws with the font that
                        // AdjustHeightRenderer.CalcShrinkTextFont works out from clip, the text
                        // and the original font.
                        strFormat.FormatFlags = StringFormatFlags.NoWrap;
                        Font font = render.cellStyle.getKDFont();
                        Font font2 = Kingdee.BOS.NotePrinting.ReportOne.Print.Common
                            .AdjustHeightRenderer.CalcShrinkTextFont(clip, render.source, font, strFormat);
                        g.DrawString(render.source, font2, brush, clip, strFormat);
                    }

                    if (!render.getCellStyle().isShrinkText() && !render.getCellStyle().isWrapText())
                    {
                        g.DrawString(render.source, render.cellStyle.getKDFont(), brush, clip, strFormat);
                    }
                }
            }
        }
    }
}
