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
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Threading;
using System.Xml;
using System.Collections;
using Kingdee.BOS.NotePrinting.ReportOne;
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common.GridCompute;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Config;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.CustomGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.LayoutGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.SimpleDataGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.Compute;
using StyleAttributes = Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleAttributes;
using StyleParser = Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleParser;
using Styles = Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Styles;
using Position = Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Position;
using LineStyle = Kingdee.BOS.NotePrinting.ZENTEDEX.Style.LineStyle;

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

        // The PDF export reads a border's size from the XAML text ("12.5", written in the invariant
        // culture) into a double property: the string went to reflection's SetValue and threw
        // ArgumentException, and under a culture with a decimal comma it was read as 125.
        [Fact]
        public void AnExportedBorderSizeIsReadAsANumberInAnyCulture()
        {
            var asm = typeof(KDNoteHelper).Assembly;
            Type borderType = asm.GetType("Kingdee.BOS.NotePrinting.Export.ToPDF.Model.Border", true);
            object border = Activator.CreateInstance(borderType, true);
            var doc = new XmlDocument();
            doc.LoadXml("<Border Width=\"12.5\"/>");
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                asm.GetType("Kingdee.BOS.NotePrinting.Export.ToPDF.Utils.ParserUtils", true).GetMethod("AttributesHandle")
                    .Invoke(null, new object[] { doc.DocumentElement, new HashSet<string> { "Width" }, border, borderType });
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
            Assert.Equal(12.5, (double)borderType.GetProperty("Width").GetValue(border));
        }

        // A report table is copied by adding empty rows first and filling them after; an empty
        // row broke the cloned primary key and the copy threw.
        [Fact]
        public void AReportTableWithAPrimaryKeyIsCopiedWithItsRows()
        {
            var src = new DataTable();
            src.PrimaryKey = new[] { src.Columns.Add("FID", typeof(int)) };
            src.Rows.Add(1);
            src.Rows.Add(2);
            var copy = (DataTable)typeof(KDNoteHelper).Assembly
                .GetType("Kingdee.BOS.NotePrinting.Framework.Common.DataTableUtil", true).GetMethod("CopyDataTable")
                .Invoke(null, new object[] { src, new List<string> { "FAmount" } });
            Assert.Equal(new object[] { 1, 2 }, copy.Rows.Cast<DataRow>().Select(r => r["FID"]));
            Assert.True(copy.Columns.Contains("FAmount"));
        }

        // A style that sets only the vertical fill, merged over one with a horizontal alignment,
        // keeps that alignment; the fill flag shared the alignment's bit and brought a bogus 0.
        [Fact]
        public void AVerticalFillDoesNotOverwriteTheHorizontalAlignment()
        {
            var style = new Kingdee.BOS.NotePrinting.ReportOne.Form.Engine.X.Common.CSS.Style();
            style.setHAlign(Kingdee.BOS.NotePrinting.ReportOne.Form.Engine.X.Common.CSS.Style.ALIGN_MIDDLE);
            var fill = new Kingdee.BOS.NotePrinting.ReportOne.Form.Engine.X.Common.CSS.Style();
            fill.setVFill(true);
            Kingdee.BOS.NotePrinting.ReportOne.Form.Engine.X.Common.CSS.CssUtil.addStyle(style, fill);
            Assert.Equal(Kingdee.BOS.NotePrinting.ReportOne.Form.Engine.X.Common.CSS.Style.ALIGN_MIDDLE, style.getHAlign());
            Assert.True(style.isVFill());
        }

        // A block merged on rows not yet made is created (it threw), and splitting it at a covered
        // cell frees the whole block, keeps its content at the top-left and leaves the neighbour
        // (it used to clear the cells right of and below the given cell).
        [Fact]
        public void AMergedBlockIsSplitFromAnyOfItsCells()
        {
            var grid = new Kingdee.BOS.NotePrinting.ReportOne.Form.Engine.X.Common.MergingGrid();
            grid.setColCount(3);
            grid.merge(0, 0, 2, 2);
            grid.setCell(0, 0, "a");
            grid.setCell(1, 2, "n");
            grid.split(1, 1);
            Assert.Null(grid.getMergeInfo(0, 0));
            Assert.Equal("a", grid.getCell(0, 0));
            Assert.Null(grid.getCell(1, 1));
            Assert.Equal("n", grid.getCell(1, 2));
        }

        // A named paper's size is given in tenths of a millimetre; the page size in hundredths of
        // an inch was converted as if in inches, so A4 came out about a hundred times too large.
        [Fact]
        public void ANamedPaperSizeIsInTenthsOfAMillimetre()
        {
            Assert.Equal(new System.Drawing.Size(2100, 2970), Kingdee.BOS.NotePrinting.ReportOne.Print.Common.R1PrintInfo.GetPaperSize("A4"));
        }

        // A count over an area is published when the area ends; it never was, as only the sum or
        // extremum (never set for a count) was checked.
        [Fact]
        public void AnAreaCountIsPublishedAtTheAreaEnd()
        {
            var count = new Kingdee.BOS.NotePrinting.ReportOne.Print.Common.GridCompute.VExpr(
                Kingdee.BOS.NotePrinting.ReportOne.Print.Common.GridCompute.VExpr.TYPE_COUNT,
                Kingdee.BOS.NotePrinting.ReportOne.Print.Common.GridCompute.VExpr.RANGE_AREA, 0,
                new Kingdee.BOS.NotePrinting.ReportOne.Print.Common.GridCompute.ConstantHExpr(5m));
            count.computing(null, "ds");
            count.computing(null, "ds");
            count.confirmReturnValue(-1);
            Assert.Equal(2, count.getReturnValue().intValue());
        }

        // A dynamic grid row's backward/forward flag and a simple grid detail row's repeat count
        // (with its row auto-adjust flag) were never written, so a saved template reopened
        // without them.
        [Fact]
        public void AReopenedTemplateKeepsItsGridRowSettings()
        {
            string grids =
                "<CustomDataGrid id=\"g1\" x=\"200\" y=\"400\" width=\"1000\" height=\"100\"><Col id=\"c\" width=\"1000\"/>" +
                "<TR id=\"r\" height=\"100\" type=\"detail\" isBackwardForward=\"true\"><TD id=\"d\"/></TR></CustomDataGrid>" +
                "<SimpleDataGrid id=\"g2\" x=\"200\" y=\"600\" width=\"1000\" height=\"100\"><Col id=\"c\" width=\"1000\"/>" +
                "<TR id=\"r\" height=\"100\" type=\"detail\" repeatTimes=\"3\" autoAdjustRows=\"true\"><TD id=\"d\"/></TR></SimpleDataGrid>";
            ReportModel model = KDNoteHelper.BuildReportModel(Template.Replace("</Sub-objects>", grids + "</Sub-objects>"));
            var writer = new R1PrintXmlWriter();
            writer.setXmlTransChain(ToolboxLoader.createXmlTransChain(R1PrintConfigReader.getNodes()));
            IList reopened = ((IContainer)KDNoteHelper.BuildReportModel(writer.toXml(model, new NoteDataXmlTrans()).OuterXml).Page).getChildren();

            Assert.True(((IDataGridRow)reopened.OfType<CustomDataGrid>().Single().getRow(0)).isBackwardForward());
            var detail = (SimpleDataGridDetailRow)reopened.OfType<SimpleDataGrid>().Single().getRow(0);
            Assert.Equal(3, detail.getRepeatTimes());
            Assert.True(detail.IsAutoAdjustRows);
        }

        // A layout cell saved with an invalid field (no dataSource) threw on load, so the template
        // could not be reopened; a grid constant "1.5" was read with the current culture's
        // separators (15 under de-DE).
        [Fact]
        public void ATemplatesGridCellsLoadUnderAnyCulture()
        {
            string grids =
                "<PrintLayoutGrid id=\"l1\" x=\"200\" y=\"400\" width=\"1000\" height=\"100\"><Col id=\"c\" width=\"1000\"/>" +
                "<TR id=\"r\" height=\"100\"><TD id=\"d\"><Value type=\"field\"/></TD></TR></PrintLayoutGrid>" +
                "<CustomDataGrid id=\"g1\" x=\"200\" y=\"600\" width=\"1000\" height=\"100\"><Col id=\"c\" width=\"1000\"/>" +
                "<TR id=\"r\" height=\"100\" type=\"detail\"><TD id=\"d\"><Value type=\"compute\"><Expr exprType=\"constant\">1.5</Expr></Value></TD></TR></CustomDataGrid>";
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                ReportModel model = KDNoteHelper.BuildReportModel(Template.Replace("</Sub-objects>", grids + "</Sub-objects>"));
                IList children = ((IContainer)model.Page).getChildren();

                Assert.Null(((LayoutGridCell)children.OfType<LayoutGrid>().Single().getRow(0).getCell(0)).getValue());
                var compute = (GridCompute)((DataGridCell)children.OfType<CustomDataGrid>().Single().getRow(0).getCell(0)).getValue();
                Assert.Equal(1.5m, ((ConstantHExpr)compute.getExpr()).getValue());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        // A grid's compute cell marked on two output widgets: settling the first cleared the whole
        // set during its enumeration, which threw and lost the template and the other widget.
        [Fact]
        public void AGridComputeCellFillsEveryWidgetMarkedWithIt()
        {
            var grid = new PWSimpleDataGrid();
            grid.addColumn();
            grid.addRow(AbstractPWSimpleDataGridRow.ROWTYPE_DETAIL);
            PWSimpleDataGridCell cell = grid.getRow(0).getCell(0);
            cell.ID = "sum1";
            cell.setCellValue(new CellValueCompute(new SevenExpr()));
            var set = new ComputedSet(grid, 1);
            var page = new PWPage();
            var first = new MarkedText(page) { ID = "sum1" };
            var second = new MarkedText(page) { ID = "sum1" };
            set.mark(first);
            set.mark(second);

            set.fill(0);

            Assert.Equal(7, ((Variant)first.getOutputValue()).intValue());
            Assert.Equal(7, ((Variant)second.getOutputValue()).intValue());
            Assert.False(page.IsUnsure());
        }

        private class SevenExpr : AbstractExpr
        {
            public override string getExprString() { return "7"; }
            public override AbstractExpr runtimeClone() { return new SevenExpr(); }
            public override void computing(IWidgetExecuteHelper helper, string ds) { }
            public override void confirmReturnValue(int level) { _returnValue = new Variant(7); }
            public override void clearStat(int level) { }
            public override bool Equals(object obj) { return ReferenceEquals(this, obj); }
            public override int GetHashCode() { return 7; }
        }

        private class MarkedText : PWText
        {
            private readonly PWPage _page;
            public MarkedText(PWPage page) { _page = page; }
            public override PWPage GetOwnerOutputPage() { return _page; }
            public override void formatOutput() { }
        }

        // A border in a named colour and a number format hiding zeros, written in a namespace and
        // read back: the colour was written by name and the reader threw; the notShowZero flag
        // was looked up in the namespace and lost.
        [Fact]
        public void AStyleWithANamedBorderColourAndHiddenZerosReadsBack()
        {
            StyleAttributes sa = Styles.getEmptySA();
            sa.setBorderLineStyle(Position.LEFT, LineStyle.SINGLE_LINE);
            sa.setBorderColor(Position.LEFT, System.Drawing.Color.Orange);
            sa.setNumberFormat("0.00");
            sa.setShowZero(true);
            var doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Styles", "urn:p072");
            doc.AppendChild(root);

            StyleAttributes back = StyleParser.ParseSA(StyleParser.getStyleElement(sa, "s1", "urn:p072", root));

            Assert.Equal(System.Drawing.Color.Orange.ToArgb(), back.getBorderColor(Position.LEFT).ToArgb());
            Assert.True(back.isNotShowZero());
        }

        // Answers the print's data helper: no rights on the field FSecret of any data source.
        private sealed class FieldRights : Castle.DynamicProxy.IInterceptor
        {
            public IDataHelper Helper;

            public void Intercept(Castle.DynamicProxy.IInvocation invocation)
            {
                if (invocation.Method.Name == "get_DataHelper") invocation.ReturnValue = Helper;
                else if (invocation.Method.Name == "HasPermission") invocation.ReturnValue = (string)invocation.Arguments[1] != "FSecret";
            }
        }

        [Fact]
        public void ARowShiftingWrapperAsksTheFieldRightsOfEveryDataSource()
        {
            var generator = new Castle.DynamicProxy.ProxyGenerator();
            var rights = new FieldRights();
            rights.Helper = generator.CreateInterfaceProxyWithoutTarget<IDataHelper>(rights);
            var wrapper = new Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data.DataHelperWrapper(
                generator.CreateInterfaceProxyWithoutTarget<IWidgetExecuteHelper>(rights), "Entry");

            Assert.False(wrapper.HasPermission("Entry", "FSecret"));
            Assert.False(wrapper.HasPermission("Head", "FSecret"));
            Assert.True(wrapper.HasPermission("Head", "FName"));
        }
    }
}
