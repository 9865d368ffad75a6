using System.Drawing;

namespace Kingdee.BOS.NotePrinting.Util
{
    /// <summary>
    /// Pairs a watermark bitmap with the rectangle it is to be stretched into.
    /// </summary>
    class ImageDrawInfo
    {
        /// <summary>
        /// 实际绘制的矩形区域
        /// </summary>
        public RectangleF RectangleF;

        /// <summary>
        /// 实际绘制的矩形区域中填充的图像
        /// </summary>
		public Bitmap Bitmap;
    }
}
