/*
 * Decorator that returns the wrapped measurer's size unchanged and appends a record of each
 * measurement to logBuilder. The log grows across calls on the same instance.
 */
using System.Text;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.Util
{
    // 测量装饰器
    internal class LogMeasurer : BindMeasurer
    {
        internal StringBuilder logBuilder;

        public LogMeasurer(AbstractMeasurer measurer)
            : base(measurer)
        {
            logBuilder = new StringBuilder();
        }

        public override SizeF Measure(MeasureInfo info)
        {
            SizeF drawSize = innerMeasurer.Measure(info);
            AppendLog(info.Text, info.Font, drawSize, string.Empty);
            return drawSize;
        }

        private void AppendLog(
            string measureText, 
            Font font, 
            SizeF drawSize, 
            string message)
        {
            // Each record holds the font size, width, height and message on separate lines. The
            // measured text is not included, and Measure passes an empty message.
            logBuilder.AppendFormat(
                "字体大小：{0}\r\n渲染区域，宽度:{1},高度:{2}\r\n{3}\r\n", 
                font.Size, 
                drawSize.Width, 
                drawSize.Height, 
                message);
        }
    }
}
