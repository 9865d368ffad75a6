/*
 * Property bag carrying what is needed to lay out one string on a PDF page: the text, a PdfSharp
 * font or the family names, size and style to build one, a brush, the target rectangle, vertical
 * and horizontal alignment, wrapping, line-height and character-spacing multipliers, and a cut-off
 * flag.
 */
using Kingdee.BOS.NotePrinting.Model;
using PdfSharp.Drawing;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Model
{
    internal class TextDrawParam
    {
        public string Text { get; set; }
        public XFont Font { get; set; }
        public string[] FontFamilies { get; set; }
        public double FontSize { get; set; }
        public XFontStyleEx FontStyle { get; set; }
        public XBrush Brush { get; set; }
        public XRect LayoutRectangle { get; set; }
        public KDVerticalAlignment VerticalAlignment { get; set; }
        public KDTextAlignment TextAlignment { get; set; }
        public bool IsWrap { get; set; }
        internal float LineHeightMultiple { get; set; }
        internal float CharPitchMultiple { get; set; }
        internal bool IsTextCutOff { get; set; }
    }
}
