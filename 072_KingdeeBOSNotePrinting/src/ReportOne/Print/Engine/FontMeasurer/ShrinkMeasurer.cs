/*
 * Shrinks text onto a single line. Measuring goes to an inner measurer, while this class supplies
 * a no-wrap format that the factory copies into that inner measurer.
 */
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.FontMeasurer
{
    internal class ShrinkMeasurer : AbstractFontMeasurer
    {
        private static readonly StringFormat ShrinkFormat = new StringFormat(StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap  //不允许文字换行，且规定若 StringFormatFlags.NoClip 未指定，则将文本调整为在指定边界的矩形内显示。
                                                                       | StringFormatFlags.LineLimit); 
        internal AbstractFontMeasurer InnerMeasurer;

        public override Font MeasureFont(string text, System.Drawing.Font font, System.Drawing.RectangleF rectangle)
        {
            // Returns null when no inner measurer was set.
            if (InnerMeasurer == null) return null;
            return InnerMeasurer.MeasureFont(text, font, rectangle);
        }

        public override StringFormat GetStringFormat()
        {
            return ShrinkFormat;
        }

        /// <summary>
        /// Formats set from outside are ignored, so the no-wrap format stays in force.
        /// </summary>
        public override void SetStringFormat(StringFormat format)
        {
        }
    }
}
