/*
 * Finds a fitting font by measuring the text at the given size, then at sizes lowered by a fixed
 * step until one fits the rectangle. It returns null if the size reaches zero first or if
 * measuring fails.
 */
using System;
using System.Drawing;
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.FontMeasurer
{
    internal class StepMeasurer : AbstractFontMeasurer
    {

        internal AbstractMeasurer Measurer;

        private StringFormat Format;

        private readonly float Step;

        public StepMeasurer(float runStep = 0.1f)
        {
            Step = runStep;
        }

        public override Font MeasureFont(string text, Font font, RectangleF rectangle)
        {
            if (Measurer == null) return null;

            var measureInfo = new MeasureInfo
            {
                Text = text,
                Font = font,
                Format = Format,
                Rectangle = rectangle
            };

            var size = font.Size;      //字体大小，每次减少一个步长
            Font testFont = null;
            Font result = null;
            SizeF measSize;
            try
            {
                // Example with a 10pt font and the default 0.1 step: it tries 10, 9.9, 9.8 and so
                // on, up to about a hundred measurements before giving up.
                while (size > 0)
                {
                    testFont = CreatePtFont(font, size);
                    measureInfo.Font = testFont;

                    measSize = Measurer.Measure(measureInfo);
                    if (measSize.Height <= rectangle.Height && measSize.Width <= rectangle.Width)
                    {
                        break;
                    }
                    size -= Step;
                }

                // Leaving the loop because the size dropped to zero means nothing fitted.
                if (size > 0)
                    result = testFont;
            }
            catch(System.Exception ex)
            {
                var logger = Measurer as LogMeasurer;
                // A failure is logged with the LogMeasurer's log when one is available, and the
                // result stays null.
                Logger.Error("NotePrint.MeasureFont", logger == null ? string.Empty : logger.logBuilder.ToString(), ex);
            }

            return result;
        }


        public override StringFormat GetStringFormat()
        {
            return Format;
        }

        public override void SetStringFormat(StringFormat format)
        {
            Format = format;
        }
    }
}
