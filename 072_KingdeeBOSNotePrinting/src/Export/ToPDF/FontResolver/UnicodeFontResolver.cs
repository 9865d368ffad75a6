/*
 * Supplies fonts to PDFsharp. ResolveTypeface uses the family name itself as the face name and
 * passes the bold and italic flags through, and GetFont returns FontLoader's bytes for that name.
 */
using Kingdee.BOS.NotePrinting.Util.Fonts;
using PdfSharp.Fonts;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.FontResolver
{
    public class UnicodeFontResolver : IFontResolver
    {
        public byte[] GetFont(string faceName)
        {
            return FontLoader.GetFont(faceName);
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            return new FontResolverInfo(familyName, isBold, isItalic);
        }
    }
}
