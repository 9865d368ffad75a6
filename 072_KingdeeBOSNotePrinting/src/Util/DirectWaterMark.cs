/*
 * Abstract base whose subclasses render a WaterMarkOption into a Bitmap.
 */
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.Util
{
    abstract class DirectWaterMark
    {
        internal abstract Bitmap GenerateWaterMark(WaterMarkOption option);
    }
}
