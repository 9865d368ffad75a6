using System.Drawing;
using DevExpress.XtraPrinting;

namespace Kingdee.BOS.NotePrinting.XamlExport
{
    /// <summary>
    /// Text style resource of the XAML export: font, alignment, colour, string format flags and
    /// whether the text is distributed (justified to both ends). Equal styles are kept once.
    /// </summary>
    internal class XamlTextBlockStyle : XamlResourceBase
    {
        public XamlTextBlockStyle(Font font, TextAlignment textAlignment, Color foreground, StringFormatFlags formatFlags)
        {
            this.Font = font;
            this.TextAlignment = textAlignment;
            this.Foreground = foreground;
            this.FormatFlags = formatFlags;
        }

        public Font Font { get; private set; }

        public TextAlignment TextAlignment { get; private set; }

        public Color Foreground { get; private set; }

        public StringFormatFlags FormatFlags { get; private set; }

        public bool IsDistributed { get; set; }

        public override bool Equals(object obj)
        {
            XamlTextBlockStyle other = obj as XamlTextBlockStyle;
            return other != null && Equals(this.Font, other.Font) && this.TextAlignment == other.TextAlignment
                && this.Foreground.ToArgb() == other.Foreground.ToArgb() && this.FormatFlags == other.FormatFlags
                && this.IsDistributed == other.IsDistributed;
        }

        public override int GetHashCode()
        {
            return ((this.Font == null ? 0 : this.Font.GetHashCode()) * 31 + (int)this.TextAlignment) * 31 + this.Foreground.ToArgb();
        }
    }
}
