/*
 * Finds the largest font size, to within about Step points, at which the text still fits the
 * rectangle. It does this by halving the range between zero and the given size and measuring each
 * midpoint.
 */
using System.Drawing;
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.FontMeasurer
{
    internal class LowerBoundMeasurer : AbstractFontMeasurer
    {
        
        internal AbstractMeasurer Measurer;

        private StringFormat Format;

        private readonly decimal Step;

        public LowerBoundMeasurer(decimal step = 0.1m)
        {
            Step = step;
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

            //1.先确定大小的上下边界
            Font result = null;
            decimal min = 0;      //最小值
            decimal max = (decimal)font.Size;     //最大值

            // Example with a 10pt font and Step 0.1: it tries 5 (fits, so min becomes 5), then 7.5
            // (too big, so max becomes 7.5), then 6.25, and so on until the range is under 0.1.
            // The given size itself is never measured.
            while (max - min >= Step)
            {
                try
                {
                   decimal size = decimal.Round((min + max) / 2,2);      //字体大小取两位

                  float floatSize = (float)size;
                  if (floatSize <= 0) {
                      // A non-positive size ends the search, keeping the best result so far.
                      break;
                  }
                  Font testFont = CreatePtFont(font, floatSize);
                  measureInfo.Font = testFont;


                    var size1 = Measurer.Measure(measureInfo);
                    if (size1.Height <= rectangle.Height && size1.Width <= rectangle.Width)
                    {
                        result = testFont;
                        min = size;
                    }
                    else
                    {
                        max = size;
                    }
                }
                catch (System.Exception ex)
                {
                    var logger = Measurer as LogMeasurer;
                    // The log text is the measurer's own log when it is a LogMeasurer, otherwise
                    // the exception message. The best fitting font found so far is still returned.
                    Logger.Error("NotePrint.LowerBoundMeasurer", logger == null ? ex.Message : logger.logBuilder.ToString(), ex);
                    break;
                }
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
