/*
 * Paints the designer's page background: a white rectangle of the page's size from the origin,
 * then, if the page carries an image, that image at its offset.
 */
using System.Drawing;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Renderer
{
    public class R1PrintPageRenderer : AbstractObjectRenderer
    {
        private Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.R1PrintPage _page;

        public override void setReportObject(IReportObject obj)
        {
            _page = (Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.R1PrintPage)obj;
        }

        public override void draw(Graphics graphics, PageContainer c)
        {
            int width = _page.getWidth();
            int height = _page.getHeight();

            graphics.FillRectangle(Brushes.White, new Rectangle(0, 0, width, height));

            Image i = _page.Img;
            if (i != null)
            {
                // Only the offsets pass through lom2Pixel; the image is drawn at its own pixel
                // width and height, without scaling to the page.
                int x = ReportOne.Common.Utils.Util.lom2Pixel(_page.PictureOffsetX);
                int y = ReportOne.Common.Utils.Util.lom2Pixel(_page.PictureOffsetY);
                graphics.DrawImage(i, new Rectangle(x, y, i.Width, i.Height));
            }
        }
    }
}
