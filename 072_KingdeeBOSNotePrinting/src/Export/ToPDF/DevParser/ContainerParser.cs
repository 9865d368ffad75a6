/*
 * Records a container brick's position, taken from Location plus inner offset and converted with
 * DocToDIP, as the page's Left and Top; every container parsed later overwrites it.
 */
using DevExpress.XtraPrinting;
using PageInfo = Kingdee.BOS.NotePrinting.Export.ToPDF.Model.PageInfo;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Model;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Utils;
using Kingdee.BOS.NotePrinting.Util;
using System.Drawing;
using GraphicsDpi = Kingdee.BOS.NotePrinting.Export.ToPDF.Utils.GraphicsDpi;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.DevParser
{
    internal class ContainerParser : BaseParser
    {
        public override void Parse(PageInfo pageInfo, BrickBase brick, RectangleF clipRect)
        {
            PointF ivOffset = DevContorlExtension.BrickInnerOffset(brick);
            double locationX = GraphicsDpi.DocToDIP((double)(brick.Location.X + ivOffset.X));
            double locationY = GraphicsDpi.DocToDIP((double)(brick.Location.Y + ivOffset.Y));
            if (brick is BrickContainer)
            {
                // Only a BrickContainer with a negative converted X or Y is skipped, which keeps
                // the earlier Left and Top; other bricks are written even when negative.
                if (locationX < 0 || locationY < 0)
                    return;
            }
            pageInfo.Left = locationX;
            pageInfo.Top = locationY;
        }
    }
}
