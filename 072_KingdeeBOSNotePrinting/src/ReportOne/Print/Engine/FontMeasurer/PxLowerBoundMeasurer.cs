/*
 * Shrinks a font in whole pixel steps until the text fits. The given font is kept when it already
 * fits; otherwise a binary search over pixel sizes, from zero up to the font's size in pixels,
 * finds the largest fitting one. Candidates are measured at a whole-point size rounded up, and the
 * chosen pixel size is then turned into an exact point size for the returned font.
 */
using System.Drawing;
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.FontMeasurer
{
    /// <summary>
    /// 像素计算器
    /// </summary>
    internal class PxLowerBoundMeasurer : AbstractFontMeasurer
    {

        /// <summary>
        /// 字体宽高、单行高度计算器
        /// </summary>
        internal AbstractMeasurer Measurer;

        private StringFormat Format;

        public PxLowerBoundMeasurer()
        {
        }

        public override StringFormat GetStringFormat()
        {
            return Format;
        }

        public override void SetStringFormat(StringFormat format)
        {
            Format = format;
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

            var initSize = Measurer.Measure(measureInfo);
            if (initSize.Height <= rectangle.Height && initSize.Width <= rectangle.Width)
            {
                // If the text fits at the original size, the caller's font object is returned
                // unchanged and no search runs.
                return font;
            }

            //1.先确定大小的上下边界
            int min = 0;      //最小值
            // Example: if the size converts to 15.3 px, max is 16. The midpoint is 8; then 12 if 8
            // fitted or 3 if it did not, and so on, narrowing to the largest fitting pixel size.
            int max = (int)System.Math.Ceiling(Pt2Px(font.Size));     //最大值

            int result = 0;
            while (!(min > max))
            {
                try
                {

                    int testSize = (max + min) / 2;       //像素大小
                    // Zero is reached when min is 0 and max is 0 or 1, so the search stops without
                    // a fitting size.
                    if (testSize <= 0)
                    {
                        break;
                    }
                    var testFont = CreatePtFontCell(font, testSize);
                    measureInfo.Font = testFont;

                    var size = Measurer.Measure(measureInfo);
                    if (size.Height <= rectangle.Height && size.Width <= rectangle.Width)
                    {
                        result = testSize;
                        min = testSize + 1;
                    }
                    else
                    {
                        max = testSize - 1;
                    }
                }
                catch (System.Exception ex)
                {
                    // A failed measurement is logged and the search stops with the largest size
                    // that fitted so far.
                    Logger.Error("NotePrint.PxLowerBoundMeasurer", ex.Message, ex);
                    break;
                }
            }

            // No fitting pixel size, including a measuring failure before any fit, gives null.
            if (result <= 0) return null;
            return CreatePtFontDirectly(font, result);
        }


        private static Font CreatePtFontCell(Font srcFont, int pxVal)
        {

            float ptVal = Px2Pt(pxVal);

            //解决三菱打印机报错问题：向上取整
            int newPtVal = (int)System.Math.Ceiling(ptVal);

            // Rounding up makes each measured candidate at least as large as the exact size later
            // returned, so the returned font is never bigger than one that fitted.
            return CreatePtFont(srcFont, newPtVal);
        }
        private static Font CreatePtFontDirectly(Font srcFont, int pxVal)
        {
            float ptVal = Px2Pt(pxVal);
            return CreatePtFont(srcFont, ptVal);
        }
        private static float Px2Pt(float pxVal)
        {
            return pxVal.Convert(GraphicsUnit.Pixel, GraphicsUnit.Point);
        }

        private static float Pt2Px(float ptVal)
        {
            return ptVal.Convert(GraphicsUnit.Point, GraphicsUnit.Pixel);
        }
    }
}
