/*
 * Turns an image brick into a Border whose ImageBlock holds the brick's Image, adding TemplateId
 * and StaticResKey when the brick is a KDImageBrick.
 */
using DevExpress.XtraPrinting;
using PageInfo = Kingdee.BOS.NotePrinting.Export.ToPDF.Model.PageInfo;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Model;
using Kingdee.BOS.NotePrinting.Util;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.DevParser
{
    internal class ImageParser : BaseParser
    {
        public override void Parse(PageInfo pageInfo, BrickBase brick, RectangleF clipRect)
        {
            // BorderHandler runs first and registers the style, the Border and any per-side lines;
            // the returned Border then receives the image.
            var border = BorderHandler(pageInfo, brick as VisualBrick);
            var imageBrick = brick as ImageBrick;
            border.ImageBlock = new ImageBlock()
            {
                Image = imageBrick.Image,
            };
            if (imageBrick is Kingdee.BOS.NotePrinting.DevExtend.KDImageBrick)
            {
                var kdImageBrick = imageBrick as Kingdee.BOS.NotePrinting.DevExtend.KDImageBrick;
                border.ImageBlock.TemplateId = kdImageBrick.TemplateId;
                border.ImageBlock.StaticResKey = kdImageBrick.StaticResKey;
            }
        }
    }
}
