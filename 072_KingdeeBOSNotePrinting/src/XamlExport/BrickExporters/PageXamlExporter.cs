using System.Drawing;
using DevExpress.XtraPrinting;

namespace Kingdee.BOS.NotePrinting.XamlExport.BrickExporters
{
    /// <summary>
    /// Writes a page as the root Canvas (the page size in pixels, white background) that holds the
    /// page's bricks; a page whose watermark was registered as an image resource (CollectStyles)
    /// gets that image over its printable area first, under the bricks. The Canvas stays open for
    /// the children; XamlExporter.WriteBricks closes it.
    /// </summary>
    internal class PageXamlExporter : BrickXamlExporterBase
    {
        public override bool CanBrickHaveChildren()
        {
            return true;
        }

        public override void WriteBrickToXaml(XamlWriter writer, BrickBase brick, XamlExportContext exportContext, RectangleF clipRect)
        {
            Page page = brick as Page;
            if (page == null)
                throw new System.ArgumentException("brick");
            SizeF size = DocToPixel(page.PageSize);
            writer.WriteStartElement(XamlTag.Canvas);
            writer.WriteAttribute(XamlAttribute.Width, size.Width);
            writer.WriteAttribute(XamlAttribute.Height, size.Height);
            writer.WriteAttribute(XamlAttribute.Background, "White");
            string resourceId;
            if (exportContext.ResourceMap.ImageResourcesDictionary.TryGetValue(page, out resourceId))
            {
                RectangleF useful = DocToPixel(page.UsefulPageRect);
                writer.WriteStartElement(XamlTag.Image);
                writer.WriteAttribute(XamlAttribute.CanvasLeft, useful.X);
                writer.WriteAttribute(XamlAttribute.CanvasTop, useful.Y);
                writer.WriteAttribute(XamlAttribute.Width, useful.Width);
                writer.WriteAttribute(XamlAttribute.Height, useful.Height);
                writer.WriteAttribute(XamlAttribute.Source,
                    string.Format(BrickImageXamlExporter.BindingFormatString, resourceId, BrickImageXamlExporter.ImageConverterName));
                writer.WriteEndElement();
            }
        }
    }
}
