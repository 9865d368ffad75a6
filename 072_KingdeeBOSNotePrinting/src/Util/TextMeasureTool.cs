/*
 * Wraps Graphics.MeasureString calls for the measurer classes. All instances start with one shared
 * Graphics, created once in the static constructor from an image embedded in the assembly. The
 * internal Graphics field can be replaced per instance, and every measuring method uses whatever
 * it holds at call time.
 */
using System.Drawing;
using System.Drawing.Text;
using System.Reflection;

namespace Kingdee.BOS.NotePrinting.Util
{
    internal class TextMeasureTool
    {
        private static readonly Graphics DefaultGraphics;
        /// <summary>
        /// Runs once. A missing resource or an unreadable image makes the type unusable.
        /// </summary>
        static TextMeasureTool()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            var stream = assembly.GetManifestResourceStream("Kingdee.BOS.NotePrinting.Image.MultiplePageForm.png");
            var image = Image.FromStream(stream);
            DefaultGraphics = Graphics.FromImage(image);
        }
        internal Graphics Graphics;
        internal TextMeasureTool()
        {
            this.Graphics = TextMeasureTool.DefaultGraphics;
        }
        private SizeF MeasureStringMin(string measureText, Font measureFont)
        {
            return Graphics.MeasureString(measureText, measureFont);
        }

        private SizeF MeasureStringSizeF(string measureText, Font measureFont, SizeF layoutSize)
        {
            return Graphics.MeasureString(measureText, measureFont, layoutSize);
        }

        // 重载1，提供测量出文本占用的大小
        private SizeF MeasureStringWidth(string measureText, Font measureFont, int stringWidth)
        {
            var drawSize = Graphics.MeasureString(measureText, measureFont, stringWidth);

            return drawSize;
        }

        internal SizeF MeasureStringPointFFormat(string measureText, Font measureFont, StringFormat stringFormat, float drawX = 0, float drawY = 0)
        {
            PointF layoutPosition = new PointF(drawX, drawY);
            // The PointF overload sets only an origin, so no width limit applies and lines break
            // only at explicit newlines.
            var drawSize = Graphics.MeasureString(measureText, measureFont, layoutPosition, stringFormat);

            return drawSize;
        }
        // 重载2，提供格式化、渲染区域
        internal SizeF MeasureStringWidthFormat(string measureText, Font measureFont, int stringWidth, StringFormat stringFormat)
        {
            // Text wraps at stringWidth, so height grows with the number of wrapped lines.
            var drawSize = Graphics.MeasureString(measureText, measureFont, stringWidth, stringFormat);

            return drawSize;
        }
    }
}
