/*
 * Draws a string into a rectangle with a Style's font, colour and alignment, and can print
 * coloured text in black. Callers use the shared instance from sharedInstance(). draw skips null
 * or empty text, then a static helper locks on the type, so only one draw runs at a time across
 * all instances, before drawNormal paints the text. Private helpers also test whether a style is
 * text-formatted or a string reads as a number.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Render
{
    public class SimpleTextRender
    {
        private Rectangle rView = new Rectangle();
        private Rectangle rText = new Rectangle(0, 0, 0, 0);
        protected bool _isBlackWhite = false;
        protected bool _isClipString = true;
        protected bool _isKeepClip = true;

        /// <summary>
        /// Public and created lazily by sharedInstance; settings such as black-and-white apply to
        /// every caller sharing it.
        /// </summary>
        public static SimpleTextRender instance = null;
        public static SimpleTextRender sharedInstance()
        {
            if (instance == null)
                instance = new SimpleTextRender();
            return instance;
        }

        /// <summary>
        /// 设置黑白打印，当字体为黑色时,黑白打印设为为黑色;如果字体为非黑色则转成黑白, 不设置黑白打印,所有字体都为原字体
        /// </summary>
        /// <param name="isBlackWhite"></param>
        public void setBlackWhite(bool isBlackWhite)
        {
            this._isBlackWhite = isBlackWhite;
        }

        /// <summary>
        /// 是否黑白打印字体
        /// </summary>
        /// <returns></returns>
        public bool isBlackWhite()
        {
            return this._isBlackWhite;
        }

        /// <summary>
        /// 设置是否保留文本的原汁原味，默认应该为true，单元格预览时需要置为false，否则clip上一格后会有残留的痕迹
        /// </summary>
        /// <param name="b"></param>
        public void setKeepClip(bool b)
        {
            this._isKeepClip = b;
        }

        public void setIsClipString(bool isClipString)
        {
            this._isClipString = isClipString;
        }

        public void draw(Graphics g, RectangleF clip, string text, Style.Style style)
        {
            if (string.IsNullOrEmpty(text))
                return;
            SimpleTextRender.draw(this, g, clip, text, style);
        }

        /// <summary>
        /// Takes the font straight from the style; g and text do not change the result.
        /// </summary>
        private Font readyFont(Graphics g, string text, Style.Style style)
        {
            Font font = style.getKDFont();

            return font;
        }

        private void drawNormal(Graphics g, RectangleF clip, string text, Style.Style style)
        {
            double x = clip.X;
            double y = clip.Y;
            double width = clip.Width;
            double height = clip.Height;
            //font
            Font f = this.readyFont(g, text, style);

            //font color
            Color fontColor = style.getFontColor();
            // Greys (R, G and B equal, black and white included) keep their colour and any other
            // colour prints black, so (255,0,0) becomes black while (128,128,128) stays.
            if (isBlackWhite())
            {
                if (fontColor.B == fontColor.R && fontColor.B == fontColor.G)
                {
                }
                else
                {
                    fontColor = Color.Black;
                }
            }

            // Builds a fresh StringFormat from the style on each call; the using block disposes
            // the brush after drawing.
            StringFormat strFormat = RenderUtil.GetStringFormat(style);
            Brush brush = new SolidBrush(fontColor);

            using (brush)
            {
                g.DrawString(text, f, brush, clip, strFormat);
            }
        }

        /// <summary>
        /// True only when a style is given and its number format is exactly '@'.
        /// </summary>
        private static bool isTextStyle(Style.Style style)
        {
            if (style == null)
                return false;
            String format = style.getNumberFormat();
            if (format != null && format == "@")
                return true;
            return false;
        }

        /// <summary>
        /// Accepts decimal text with optional thousands commas and accounting-style parentheses;
        /// null, empty or blank input gives false.
        /// </summary>
        private static bool isNumberString(String source)
        {
            if (string.IsNullOrEmpty(source))
            {
                return false;
            }
            string trimed = source.Trim();
            if (string.IsNullOrEmpty(trimed))
            {
                return false;
            }
            // Parentheses mean negative, so '(12.5)' becomes '-12.5'. The inner text must be
            // longer than one character and must not start with '-', so '(5)' and '(-5)' return
            // false.
            if (trimed[0] == '(' && trimed[trimed.Length - 1] == ')')
            {
                trimed = trimed.Substring(1, trimed.Length - 2);
                if (trimed.Length > 1 && trimed[0] != '-')
                {
                    trimed = '-' + trimed;
                }
                else
                {
                    return false;
                }
            }
            trimed = trimed.Trim();
            // Without commas the text only has to parse as a decimal in the current culture; a
            // FormatException gives false.
            if (trimed.LastIndexOf(",") == -1)
            {
                try
                {
                    decimal.Parse(trimed);
                }
                catch (System.FormatException e)
                {
                    return false;
                }
                return true;
            }
            else
            {
                // Commas are removed before parsing, so '1,234.50' is tested as '1234.50'.
                trimed = trimed.Replace(",", "");
                try
                {
                    decimal.Parse(trimed);
                }
                catch (System.FormatException e)
                {
                    return false;
                }
                int posdot = trimed.LastIndexOf(".");
                String integer = trimed;
                if (posdot == -1)
                {
                    posdot = 0;
                }
                else
                {
                    integer = trimed.Substring(0, posdot);
                }
                char[] arys = integer.ToCharArray();
                for (int i = 0; i < arys.Length; i++)
                {
                    char c = arys[arys.Length - i - 1];
                    if (c == ',')
                    {
                        if ((i + 1) % 4 != 0)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        private static void draw(SimpleTextRender render, Graphics g, RectangleF clip, String text, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style style)
        {
            // Locking on the type object serialises drawing across every SimpleTextRender
            // instance, not only the shared one.
            lock (typeof(SimpleTextRender))
            {
                render.drawNormal(g, clip, text, style);
            }
        }
    }
}
