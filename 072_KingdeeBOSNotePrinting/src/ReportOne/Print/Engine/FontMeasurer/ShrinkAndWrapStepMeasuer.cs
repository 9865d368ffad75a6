/*
 * Lets a shrunken font wrap over several lines. Measuring is passed to an inner measurer; this
 * class only supplies a format that allows wrapping while laying out whole lines only.
 */
using System.Drawing;
using Kingdee.BOS.NotePrinting.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.FontMeasurer
{
    /// <summary>
    ///  按步长获取适应宽度的字体大小
    /// </summary>
    internal class ShrinkAndWrapStepMeasuer : AbstractFontMeasurer
    {
        private static readonly StringFormat ShrinkFormat = new StringFormat(StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.LineLimit);

        private static readonly float Step = 0.1f;

        /// <summary>
        /// 内部默认的测量 Measurer
        /// </summary>
        internal AbstractFontMeasurer InnerMeasurer;

        public override Font MeasureFont(string text, System.Drawing.Font font, System.Drawing.RectangleF rectangle)
        {
            // Without an inner measurer no font can be found.
            if (InnerMeasurer == null) return null;
            return InnerMeasurer.MeasureFont(text, font, rectangle);
        }

        public override StringFormat GetStringFormat()
        {
            return ShrinkFormat;
        }

        /// <summary>
        /// The format is fixed, so any format set from outside is ignored.
        /// </summary>
        public override void SetStringFormat(StringFormat format)
        {
            
            
        }
    }
}
