/*
 * Decorator that measures through the wrapped measurer and paints the measured box and text. It
 * then moves the request rectangle down, so the next call with the same MeasureInfo lands below
 * the previous output.
 */
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.Util
{
    // 测量装饰器
    internal class MoveDrawMeasurer : BindMeasurer
    {
        public MoveDrawMeasurer(AbstractMeasurer measurer)
            : base(measurer)
        { }
        /// <summary>
        /// Vertical gap added below each output before the next one.
        /// </summary>
        int height = 5;
        private void Draw(
            string text,
            Font font,
            PointF location,
            StringFormat stringFormat,
            SizeF drawSize)
        {
            using (var pen = new Pen(Color.Red, 1))
            {
                GetMeasureGraphics().DrawRectangle(
                    pen,
                    location.X,
                    location.Y,
                    drawSize.Width,
                    drawSize.Height);
            }

            GetMeasureGraphics().DrawString(
                text,
                font,
                Brushes.Black,
                new RectangleF(location.X, location.Y, drawSize.Width, drawSize.Height),
                stringFormat);
        }

        public override SizeF Measure(MeasureInfo info)
        {
            
            SizeF drawSize = innerMeasurer.Measure(info);
            Draw(
                info.Text,
                info.Font,
                info.Rectangle.Location,
                info.Format,
                drawSize);

            // X and size stay the same, and Y moves down by the measured height plus the gap.
            // Example: Y = 10 and a measured height of 20 give a new Y of 35.
            info.Rectangle = new RectangleF(new PointF(info.Rectangle.X, info.Rectangle.Y+drawSize.Height+height), info.Rectangle.Size);
            return drawSize;
        }
    }
}
