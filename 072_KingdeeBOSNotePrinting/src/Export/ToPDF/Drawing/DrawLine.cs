/*
 * Draws every separator line listed on the page, with one pen per line built from its colour and
 * thickness; the line's dash pattern is applied only to dotted lines.
 */
using Kingdee.BOS.NotePrinting.Export.ToPDF.Model;
using PdfSharp.Drawing;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Drawing
{
    internal sealed class DrawLine : AbstractDraw
    {
        internal DrawLine(PDFParam pdfParam, PageInfo pageInfo, XGraphics graphics)
            : base(pdfParam, pageInfo, graphics)
        {
        }

        internal override void Draw()
        {
            if (PageInfo == null) throw new System.ArgumentNullException("PageInfo is null!");

            if (PageInfo.Lines == null || PageInfo.Lines.Count < 1) return;

            foreach (Line line in PageInfo.Lines)
            {
                XColor color = GetColor(line.ARGB);
                XPen pen = new XPen(color, line.Thickness);

                if (line.LineType == LineType.Dotted)
                {
                    pen.DashPattern = line.DashPattern;
                }

                // Line end points go straight to XGraphics without GraphicsDpi conversion, unlike
                // the border, image and text rectangles.
                XGraphics.DrawLine(pen, line.StartLocation.X, line.StartLocation.Y, line.EndLocation.X, line.EndLocation.Y);
            }
        }
    }
}
