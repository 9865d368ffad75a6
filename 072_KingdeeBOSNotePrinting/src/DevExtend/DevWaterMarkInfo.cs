using System.Drawing;
using DevExpress.XtraPrinting.Drawing;

namespace Kingdee.BOS.NotePrinting.DevExtend
{
    /// <summary>
    /// Carries a watermark, its page size, the page paddings and a drawing offset into
    /// CreateWaterMarkImageWithPageSize.
    /// </summary>
    internal class DevWaterMarkInfo
    {
        public Watermark WaterMark;
        public SizeF PageSize;
        public float PaddingLeft;
        public float PaddingRight;
        public float PaddingTop;
        public float PaddingBottom;
        public float OffsetX;
        public float OffsetY;
    }
}
