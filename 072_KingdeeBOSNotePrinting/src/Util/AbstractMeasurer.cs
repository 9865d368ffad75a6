/*
 * Defines the text measurer contract and the bundle of text, font, rectangle and format that it
 * measures. The font measurers reuse one bundle and replace its Font for each size they try.
 */
using System.Drawing;
using Graphics = System.Drawing.Graphics;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using System.Drawing.Drawing2D;

using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.Util;
using ThoughtWorks.QRCode.Codec.Data;
using Kingdee.BOS;


namespace Kingdee.BOS.NotePrinting.Util
{
    /// <summary>
    /// 测量不同模式下显示区域大小的方法
    /// </summary>
    internal abstract class AbstractMeasurer
    {
        public abstract SizeF Measure(MeasureInfo instance);
    }

    internal class MeasureInfo
    {
        public string Text { get; set; }

        public Font Font { get; set; }

        public RectangleF Rectangle { get; set; }

        public StringFormat Format { get; set; }
    }
}
