/*
 * Measures text wrapped to the width of the rectangle in MeasureInfo, using TextMeasureTool's
 * width-limited overload. The graphics are those held by the tool.
 */
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.Util
{
    internal class FixedWidthMeasurer : AbstractMeasurer
    {
        private TextMeasureTool MeasureTool;

        public FixedWidthMeasurer(TextMeasureTool measureTool)
        {
            MeasureTool = measureTool;
        }

        public override Graphics GetMeasureGraphics()
        {
            return MeasureTool.Graphics;
        }

        public override void SetMeasureGraphics(Graphics measureGraphics)
        {
            MeasureTool.Graphics = measureGraphics;
        }

        public override SizeF Measure(MeasureInfo info)
        {
            return this.MeasureTool.MeasureStringWidthFormat(
                info.Text,
                info.Font,
                (int)info.Rectangle.Width,
                info.Format);
        }
    }
}
