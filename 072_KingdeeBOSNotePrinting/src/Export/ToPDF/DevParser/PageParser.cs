/*
 * Sets the PageInfo width and height from the page's PageSize, converted with DocToDIP, and clears
 * its background.
 */
using DevExpress.XtraPrinting;
using PageInfo = Kingdee.BOS.NotePrinting.Export.ToPDF.Model.PageInfo;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Model;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Utils;
using System.Drawing;
using GraphicsDpi = Kingdee.BOS.NotePrinting.Export.ToPDF.Utils.GraphicsDpi;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.DevParser
{
    internal class PageParser : BaseParser
    {
        public override void Parse(PageInfo pageInfo, BrickBase brick, RectangleF clipRect)
        {
            DevExpress.XtraPrinting.Page page = brick as DevExpress.XtraPrinting.Page;
            // Background is reset to an empty string for every page; no page color is carried
            // over.
            pageInfo.Background = "";
            pageInfo.Width = GraphicsDpi.DocToDIP((double)page.PageSize.Width);
            pageInfo.Height = GraphicsDpi.DocToDIP((double)page.PageSize.Height);
        }
    }
}
