/*
 * Base for text renderers whose Draw receives graphics, text, style, minimum and maximum height,
 * width and offset and returns a Result. Subclasses share a word-boundary expression, a
 * character-class expression and a helper that builds a pixel-sized font from a style.
 */
using System;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.XtraPrinting.Native;
using DevExpress.XtraPrinting;
#pragma warning disable 1591
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Common
{
    /// <summary>
    /// 换行符处理器
    /// </summary>
    internal abstract class AbstractAdjustHeightRender
    {
        protected Regex regexWord = new Regex(@"\b");
        /// <summary>
        /// Matches any single character that is not a lowercase or uppercase letter, a digit, '.',
        /// ',' or '^'; the last two appear literally inside the class.
        /// </summary>
        protected Regex regexCN = new Regex(@"[^a-z,^A-Z,^.,^0-9]");//不是英文相关符号

        protected AbstractAdjustHeightRender()
        {
        }

        /// <summary>
        /// 测量、绘画， 根据给定的参数，进行换行计算，文本截断
        /// </summary>
        public abstract Result Draw(Graphics graphics, string text, Style style,
                                  int minH, int maxH, int width, int offsetY, int flexibleHeight = 0);

        /// <summary>
        /// 根据指定参数创建字体
        /// </summary>
        protected virtual Font CreateFont(Style style, int fontSize)
        {
            // Bold and italic flags from the style are combined onto Regular.
            FontStyle fs = FontStyle.Regular;
            if (style.isBold())
            {
                fs |= FontStyle.Bold;
            }
            if (style.isItalic())
            {
                fs |= FontStyle.Italic;
            }

            // The style size is in points and is converted to pixels, for example 12 points to 16
            // pixels at 96 pixels per inch; the font is then built in pixel units.
            float fSize = GraphicsUnitConverter.Convert(fontSize
            , GraphicsUnit.Point, GraphicsUnit.Pixel);
            Font f = new Font(style.getFontName()
                    , fSize
                    , fs, GraphicsUnit.Pixel);

            return f;
        }
    }
}
