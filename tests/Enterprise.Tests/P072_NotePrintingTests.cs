using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.DigitalStyle;
using Kingdee.BOS.NotePrinting.KDNote;
using Kingdee.BOS.NotePrinting.KDNote.Impl.R1Note;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Browser;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using PdfSharp.Pdf.IO;
using Xunit;
using Variant = Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant.Variant;

namespace Enterprise.Tests
{
    // The note print export job: a print template (R1-print XML: an A4 page with a text) is read
    // into the report model (toolbox transform chain), laid out by the print engine into pages
    // (design objects -> widgets -> painters, R1PrintCtrl) and exported by ExportHelper as PDF
    // through 072's own renderer (XamlToPDF: page bricks -> page model -> PDFsharp).
    // Needs no display; the PDF fonts are read from /usr/share/fonts (DejaVu on Debian).
    public class P072_NotePrintingTests
    {
        private const string Template =
            "<DocRoot><Parameters/><DataSources/><Styles version=\"1.0\"/><Layers/>" +
            "<Report type=\"r1-print\" version=\"6.3.0\"><Page id=\"page1\" width=\"2100\" height=\"2970\"><Sub-objects>" +
            "<Text id=\"text1\" x=\"200\" y=\"200\" width=\"1000\" height=\"150\"><Data>P072 note</Data></Text>" +
            "</Sub-objects></Page></Report>" +
            "<PrintInfo><PaperSetup><Paper>A4</Paper><Orientation>PORTRAIT</Orientation>" +
            "<PageMargin left=\"100\" right=\"100\" top=\"100\" bottom=\"100\"/>" +
            "<Header height=\"0\" margin=\"0\"/><Footer height=\"0\" margin=\"0\"/></PaperSetup>" +
            "<PrinterSetup/><PreviewSetup/></PrintInfo></DocRoot>";

        [Fact]
        public void APrintTemplateIsExportedAsAOnePagePdfWithItsText()
        {
            RuntimeModel model = KDNoteHelper.LoadR1Model(Template, new DefaultNoteDataProvider(), null);
            Assert.NotNull(model);

            string file = Path.Combine(Path.GetTempPath(), "p072_" + Guid.NewGuid().ToString("N") + ".pdf");
            try
            {
                using (var export = new ExportHelper())
                {
                    export.Begin();
                    export.Build(new R1PrintCtrl(model), ExportType.OnlyContent);
                    export.End();
                    var info = new PrintExportInfo { FileType = ExportFileType.PDF, UsedCustomExportPDF = true };
                    RuntimeTrackInfo.TrackPrintTask(info);
                    export.ToFile(info, ExportFileInfo.CreateFullFilePath(file), null);
                }

                using (PdfDocument pdf = PdfReader.Open(file, PdfDocumentOpenMode.Import))
                {
                    Assert.Equal(1, pdf.PageCount);
                    PdfPage page = pdf.Pages[0];
                    Assert.InRange(page.Width.Point, 590, 600);   // A4: 595 x 842 pt
                    Assert.InRange(page.Height.Point, 837, 847);

                    // The page's one font was subset to the characters drawn (its ToUnicode map:
                    // <glyph><glyph><char>): exactly the template's text; an engine error would
                    // print its message instead.
                    PdfDictionary fonts = page.Elements.GetDictionary("/Resources").Elements.GetDictionary("/Font");
                    Assert.Equal(1, fonts.Elements.Count);
                    PdfDictionary font = (PdfDictionary)((PdfReference)fonts.Elements.Values.First()).Value;
                    PdfDictionary toUnicode = (PdfDictionary)((PdfReference)font.Elements["/ToUnicode"]).Value;
                    string cmap = Encoding.ASCII.GetString(toUnicode.Stream.UnfilteredValue);
                    var drawn = Regex.Matches(cmap, @"<[0-9A-Fa-f]{4}>\s*<[0-9A-Fa-f]{4}>\s*<([0-9A-Fa-f]{4})>")
                        .Cast<Match>().Select(m => (char)Convert.ToInt32(m.Groups[1].Value, 16));
                    Assert.Equal("P072 note".Distinct().OrderBy(c => c), drawn.Distinct().OrderBy(c => c));
                }
            }
            finally
            {
                if (File.Exists(file)) File.Delete(file);
            }
        }

        // The widgets format a value as Formats.getFormat(pattern).format(new Variant(value), true,
        // ...). The general format rounds a number with more than 15 decimals to 15 and drops
        // the trailing zeros; it used to drop the whole fraction (1200.45... printed as 1200).
        [Fact]
        public void TheGeneralFormatKeepsTheFractionOfANumberWithManyDecimals()
        {
            FormatResult result = Formats.getFormat("G/通用格式").format(new Variant((object)1200.4567890123456789m), true, false, false);
            Assert.Equal("1200.456789012345679", result.toString());
        }

        // A scientific format of zero threw ArgumentOutOfRangeException (zero became an empty
        // digit string); a fraction keeps its digits.
        [Fact]
        public void AScientificFormatPrintsZeroAndFractions()
        {
            Format format = Formats.getFormat("0.00E+00");
            Assert.Equal("1.23E+02", format.format(new Variant((object)123.45m), true, false, false).toString());
            Assert.StartsWith("0.00E", format.format(new Variant((object)0m), true, false, false).toString());
        }

        // An int plus a short is added as int; the short was unboxed as int and threw
        // InvalidCastException.
        [Fact]
        public void IntegersOfDifferentWidthsAddUp()
        {
            Variant sum = new Variant(5).add(new Variant((short)3), new Variant());
            Assert.Equal(8, sum.intValue());
        }

        // Rounding a decimal returned it unrounded.
        [Fact]
        public void ADecimalIsRoundedToTheGivenPlaces()
        {
            Assert.Equal(2.35m, new Variant((object)2.345m).round(2).toBigDecimal().Value);
        }
    }
}
