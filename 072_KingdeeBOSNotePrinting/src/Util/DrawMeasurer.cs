/*
 * Decorator that measures through the wrapped measurer and then paints the result onto the same
 * Graphics, so measurements can be checked by eye.
 */
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.Util
{
    // 测量装饰器
    internal class DrawMeasurer : BindMeasurer
    {
        public DrawMeasurer(AbstractMeasurer measurer) 
            : base(measurer)
        { }

        public override SizeF Measure(MeasureInfo info)
        {
            // The size comes from the inner measurer first. The red outline and the black text are
            // then drawn at the rectangle's location with exactly the measured width and height,
            // and the rectangle's own size is ignored.
            SizeF drawSize = innerMeasurer.Measure(info);
            Draw(
                info.Text, 
                info.Font,
                info.Rectangle.Location, 
                info.Format,
                drawSize);
            return drawSize;
        }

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
    }
}
