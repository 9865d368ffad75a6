/*
 * Declares a watermark brick that is an image brick with no members of its own.
 */
namespace Kingdee.BOS.NotePrinting.DevExtend
{
    internal class KDWaterMark : KDImageBrick
    {
        public KDWaterMark() : base()
        {

        }
    }
}
