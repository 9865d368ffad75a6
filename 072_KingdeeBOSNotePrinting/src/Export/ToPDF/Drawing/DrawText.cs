/*
 * Renders one text cell. Draw resolves the block's target style on the page into an XFont covering
 * size, colour, bold, italic, underline and strikeout. It then computes a layout rectangle inside
 * the border and hands the text, font and alignment settings to XTextFormatterEx, which splits the
 * text into positioned blocks and draws them. Blank text produces no output.
 */
using Kingdee.BOS.NotePrinting.Export.ToPDF.DrawingCtrl;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Model;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Utils;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.NotePrinting.Util.Fonts;
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Drawing
{
    internal sealed class DrawText : AbstractDraw
    {
        private Border _border;
        private Thickness _thickness;
        private TextBlock _textBlock;

        internal DrawText(PDFParam pdfParam, PageInfo pageInfo, XGraphics graphics)
            : base(pdfParam, pageInfo, graphics)
        {
        }

        internal void SetBorder(Border border)
        {
            this._border = border;
        }

        internal void SetThickness(Thickness thickness)
        {
            this._thickness = thickness;
        }

        internal void SetTextBlock(TextBlock textBlock)
        {
            this._textBlock = textBlock;
        }

        internal override void Draw()
        {
            if (PageInfo == null) throw new System.ArgumentNullException("PageInfo is null!");
            if (this._textBlock == null) return;

            if (string.IsNullOrWhiteSpace(this._textBlock.Text)) return;

            Style style = PageInfo.GetStyle(this._textBlock.TargetStyle);

            // A style without a font size uses 9, which is then converted by
            // GraphicsDpi.DIPToPoint just like an explicit size.
            double fontSize = 9;
            if (style.XFontSize.HasValue)
            {
                fontSize = style.XFontSize.Value;
            }
            fontSize = GraphicsDpi.DIPToPoint(fontSize);

            XColor color = XColor.Empty;
            if (style.FontColor.HasValue)
            {
                color = GetColor(style.FontColor.Value);
            }

            // Style flags are OR-ed together, so a bold, underlined style yields Bold | Underline;
            // strikethrough maps to Strikeout.
            XFontStyleEx fontStyle = XFontStyleEx.Regular;
            if (style.IsBold)
            {
                fontStyle |= XFontStyleEx.Bold;
            }
            if (style.IsItalic)
            {
                fontStyle |= XFontStyleEx.Italic;
            }
            if (style.TextDecorationLocations != null && style.TextDecorationLocations.Count > 0)
            {
                if (style.TextDecorationLocations.Contains(TextDecorationLocation.Underline))
                {
                    fontStyle |= XFontStyleEx.Underline;
                }
                if (style.TextDecorationLocations.Contains(TextDecorationLocation.Strikethrough))
                {
                    fontStyle |= XFontStyleEx.Strikeout;
                }
            }
            // The family name comes from FontLoader for the style's whole family list, and
            // XPdfFontOptions.UnicodeDefault requests PDFsharp's Unicode encoding for the font.
            XFont font = new XFont(FontLoader.GetFontFamilyName(style.FontFamilies), fontSize, fontStyle, XPdfFontOptions.UnicodeDefault);
            // This line height is added to the top coordinate of the layout rectangle below.
            double lineHeight = font.GetHeight();

            XTextFormatterEx tf = new XTextFormatterEx(XGraphics);
            // The base formatter alignment is set to left; the style's own alignment travels in
            // the parameter object instead.
            tf.Alignment = XParagraphAlignment.Left; //设置文本在区域进行左对齐

            XBrush brush = new XSolidBrush(color);

            double left = 0;
            double right = 0;
            double top = 0;
            double bottom = 0;

            if (_thickness != null)
            {
                left = _thickness.Left;
                right = _thickness.Right;
                top = _thickness.Top;
                bottom = _thickness.Bottom;
            }

            // Each side moves inward by half its thickness plus the control offset, and the size
            // shrinks by half the summed thicknesses plus twice the offset. For left and right
            // thickness 2 and CtrlOffsetX 3, x moves right by 4 and width shrinks by 8.
            double x = GraphicsDpi.DIPToPoint(PageInfo.Left + _border.Left + left / 2 + PDFParam.CtrlOffsetX);
            double y = GraphicsDpi.DIPToPoint(PageInfo.Top + _border.Top + lineHeight + top / 2 + PDFParam.CtrlOffsetY);
            double width = GraphicsDpi.DIPToPoint(_border.Width - (left + right) / 2 - PDFParam.CtrlOffsetX * 2);
            double height = GraphicsDpi.DIPToPoint(_border.Height - (top + bottom) / 2 - PDFParam.CtrlOffsetY * 2);

            var layoutRectangle = new XRect(x, y, width, height);

            // Besides the font and rectangle, the parameters carry the family list used to pick
            // fonts per block, the cut-off and wrap flags, and the line-height and character-pitch
            // multipliers.
            var param = new TextDrawParam();
            param.Text = this._textBlock.Text;
            param.Font = font;
            param.FontFamilies = style.FontFamilies;
            param.FontSize = fontSize;
            param.FontStyle = fontStyle;
            param.Brush = brush;
            param.LayoutRectangle = layoutRectangle;
            param.VerticalAlignment = style.PDFVerticalAlignment;
            param.TextAlignment = style.PDFTextAlignment;
            param.IsTextCutOff = _textBlock.IsTextCutOff;
            param.IsWrap = style.IsWrap;
            param.LineHeightMultiple = _textBlock.LineHeightMultiple;
            param.CharPitchMultiple = _textBlock.CharPitchMultiple;

            tf.DrawString(param);
        }
    }
}
