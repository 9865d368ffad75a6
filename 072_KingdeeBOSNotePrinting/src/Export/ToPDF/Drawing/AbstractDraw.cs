/*
 * Base for the PDF drawers: each subclass receives the export parameters, the current page and the
 * target XGraphics when it is built, is set up through its own setters, and then renders through
 * Draw.
 */
using Kingdee.BOS.NotePrinting.Export.ToPDF.Model;
using PdfSharp.Drawing;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Drawing
{
    internal abstract class AbstractDraw
    {
        protected PDFParam PDFParam;
        protected PageInfo PageInfo;
        protected XGraphics XGraphics;

        internal AbstractDraw(PDFParam pdfParam, PageInfo pageInfo, XGraphics graphics)
        {
            this.PDFParam = pdfParam;
            this.PageInfo = pageInfo;
            this.XGraphics = graphics;
        }

        internal abstract void Draw();

        /// <summary>
        /// 获取颜色值
        /// </summary>
        /// <param name="argb"></param>
        /// <returns></returns>
        protected XColor GetColor(ARGB argb)
        {
            // Passes the model's ARGB fields in the alpha, red, green, blue order that
            // XColor.FromArgb expects.
            return XColor.FromArgb(argb.Alpha, argb.Red, argb.Green, argb.Blue);
        }
    }
}
