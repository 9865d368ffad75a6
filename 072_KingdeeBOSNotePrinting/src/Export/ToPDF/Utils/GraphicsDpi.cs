using System.Drawing;
using System.Drawing.Imaging;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Utils
{
    /// <summary>
    /// Units per inch, plus conversions between DIP (1/96 inch), points (1/72 inch) and document
    /// units (1/300 inch).
    /// </summary>
    internal class GraphicsDpi
    {
        /// <summary>
        /// 1 英寸 = 2.54 厘米
        /// </summary>
        public const float Inch = 1f;

        /// <summary>
        /// 1 英寸 = 25.4 毫米
        /// </summary>
        public const float Millimeter = 25.4f;

        /// <summary>
        /// 1 英寸 = 72 磅
        /// </summary>
        public const float Point = 72f;

        /// <summary>
        /// 1 像素(设备无关) = 1 / 96 英寸
        /// </summary>
        public const float DeviceIndependentPixel = 96f;

        /// <summary>
        /// 1 英寸 = 254 十分之一毫米
        /// </summary>
        public const float TenthsOfAMillimeter = 254f;

        /// <summary>
        /// 1 文档 = 1 / 300 英寸
        /// </summary>
        public const float Doc = 300f;

        /// <summary>
        /// 像素
        /// </summary>
        public static readonly float Pixel;

        static GraphicsDpi()
        {
            // Falls back to 96 if obtaining a Graphics object fails.
            Pixel = DeviceIndependentPixel;

            // Reads the DPI reported by a GDI+ Graphics on a bitmap set to 96 DPI.
            using (Bitmap bmp = new Bitmap(10, 10, PixelFormat.Format32bppArgb))
            {
                bmp.SetResolution(DeviceIndependentPixel, DeviceIndependentPixel);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    Pixel = g.DpiX;
                }
            }
        }
        /// <summary>
        /// DIP To Point
        /// </summary>
        /// <param name="value">值</param>
        /// <returns></returns>
        public static double DIPToPoint(double value)
        {
            // Multiplies by 0.75 and rounds to four decimals; for example, 100 DIP becomes 75 pt.
            return (value * Point / DeviceIndependentPixel).ToFixed(4);
        }

        /// <summary>
        /// Point To DIP
        /// </summary>
        /// <param name="value">值</param>
        /// <returns></returns>
        public static double PointToDIP(double value)
        {
            // Multiplies by 4/3 and rounds to four decimals; for example, 75 pt becomes 100 DIP.
            return (value * DeviceIndependentPixel / Point).ToFixed(4);
        }

        /// <summary>
        /// Document To DIP
        /// </summary>
        /// <param name="value">值</param>
        /// <returns></returns>
        public static double DocToDIP(double value)
        {
            // Multiplies by 0.32 without rounding; for example, 300 document units become 96 DIP.
            return value * DeviceIndependentPixel / Doc;
        }

        /// <summary>
        /// Document To DIP
        /// </summary>
        /// <param name="value">值</param>
        /// <returns></returns>
        public static RectangleF DocToDIP(RectangleF value)
        {
            float x = value.Left * DeviceIndependentPixel / Doc;
            float y = value.Top * DeviceIndependentPixel / Doc;
            float width = value.Width * DeviceIndependentPixel / Doc;
            float height = value.Height * DeviceIndependentPixel / Doc;
            return new RectangleF(x, y, width, height);
        }
    }
}
