/*
 * Parameters for building an image page: the inherited runtime model and resources, the queried
 * region in tenths of a millimetre and in pixels, and the document region.
 */
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine
{
    internal sealed class BuildImagePageParam : BasePageParam
    {
        /// <summary>
        /// 查询区域
        /// </summary>
        public Rectangle TenthsOfAMillimeterRegion { get; set; }
        /// <summary>
        /// 以像素为单位的查询区域
        /// </summary>
        public Rectangle PixelRegion { get; set; }
        /// <summary>
        /// 文档区域
        /// </summary>
        public RectangleF DocRegion { get; set; }
    }
}
