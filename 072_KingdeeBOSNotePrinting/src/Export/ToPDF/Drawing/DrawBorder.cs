/*
 * Fills the background of one bordered cell. The caller sets the Border geometry and its Style,
 * then calls Draw. Draw turns the border's position and size into a page rectangle and paints it
 * with the style's background colour. No outline is stroked; only a filled rectangle is drawn.
 */
using Kingdee.BOS.NotePrinting.Export.ToPDF.Model;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Utils;
using PdfSharp.Drawing;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Drawing
{
    internal sealed class DrawBorder : AbstractDraw
    {
        private Border _border;
        private Style _borderStyle;

        internal DrawBorder(PDFParam pdfParam, PageInfo pageInfo, XGraphics graphics)
            : base(pdfParam, pageInfo, graphics)
        {
        }

        internal void SetBorder(Border border)
        {
            this._border = border;
        }

        internal void SetBorderStyle(Style borderStyle)
        {
            this._borderStyle = borderStyle;
        }

        internal override void Draw()
        {
            if (PageInfo == null) throw new System.ArgumentNullException("PageInfo is null!");

            // Without a style there is nothing to paint. A background string equal to "#00FFFFFF",
            // compared case-insensitively, also skips drawing.
            if (this._borderStyle == null) return;

            if (_borderStyle.Background.Equals("#00FFFFFF", System.StringComparison.OrdinalIgnoreCase)) return;

            double left = 0;
            double right = 0;
            double top = 0;
            double bottom = 0;

            if (this._borderStyle.XBorderThickness != null)
            {
                left = this._borderStyle.XBorderThickness.Left;
                right = this._borderStyle.XBorderThickness.Right;
                top = this._borderStyle.XBorderThickness.Top;
                bottom = this._borderStyle.XBorderThickness.Bottom;
            }

            double x = GraphicsDpi.DIPToPoint(PageInfo.Left + this._border.Left);
            double y = GraphicsDpi.DIPToPoint(PageInfo.Top + this._border.Top);
            // Half of the combined opposite thicknesses is taken off the size: a 100 DIP wide
            // border with left and right thickness 2 gives 98 before conversion.
            double width = GraphicsDpi.DIPToPoint(this._border.Width - (left + right) / 2);
            double height = GraphicsDpi.DIPToPoint(this._border.Height - (top + bottom) / 2);

            // With no BackgroundColor the brush uses XColor.Empty.
            XColor color = XColor.Empty;
            if (this._borderStyle.BackgroundColor.HasValue)
            {
                color = GetColor(this._borderStyle.BackgroundColor.Value);
            }

            XBrush brush = new XSolidBrush(color);
            XGraphics.DrawRectangle(brush, x, y, width, height);
        }
    }
}
