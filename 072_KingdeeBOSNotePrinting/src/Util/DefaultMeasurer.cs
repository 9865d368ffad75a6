/*
 * Measures text with no width limit by calling TextMeasureTool with the layout origin at (0, 0). A
 * long string is therefore measured as one unwrapped run, apart from explicit line breaks. The
 * graphics used are those held by the tool.
 */
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.Util
{
    // 原有测量类
    internal class DefaultMeasurer : AbstractMeasurer
    {
        private TextMeasureTool MeasureTool;

        public DefaultMeasurer(TextMeasureTool measureTool)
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
            return this.MeasureTool.MeasureStringPointFFormat(
                info.Text, 
                info.Font, 
                info.Format,
                0, 0);
        }
    }
}
