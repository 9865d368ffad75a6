using DevExpress.XtraPrinting;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Model;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Utils;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.DevParser
{
    internal class PageParser : BaseParser
    {
        public override void Parse(PageInfo pageInfo, BrickBase brick, RectangleF clipRect)
        {
            // Page size is converted from document units to device-independent pixels; the
            // background is always reset to empty.
            DevExpress.XtraPrinting.Page page = brick as DevExpress.XtraPrinting.Page;
            pageInfo.Background = "";
            pageInfo.Width = GraphicsDpi.DocToDIP((double)page.PageSize.Width);
            pageInfo.Height = GraphicsDpi.DocToDIP((double)page.PageSize.Height);
        }
    }
}
