/*
 * Builds the two base measurers, each around its own new TextMeasureTool. Each tool starts on the
 * shared default Graphics until SetMeasureGraphics replaces it.
 */
namespace Kingdee.BOS.NotePrinting.Util
{
    // 测量工厂
    internal static class MeasurerFactory
    {
        public static AbstractMeasurer GetFixedWidthMeasurer()
        {
            TextMeasureTool measureTool = new TextMeasureTool();
            return new FixedWidthMeasurer(measureTool);
        }
        public static AbstractMeasurer GetDefaultMeasurer()
        {
            TextMeasureTool measureTool = new TextMeasureTool();
            return new DefaultMeasurer(measureTool);
        }
    }
}
