using System;
using System.Text;
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.SyveDor.OuterFunc;
using Kingdee.BOS.SyveDor.Util;
using Xunit;

namespace Enterprise.Tests
{
    public class P039_SyveDorTests
    {
        [Fact]
        public void AWorkbookIsReadCalculatedAndRecalculated()
        {
            // A sheet in the form Book2Kml writes: numbers, a boolean as 1, a date and an R1C1 formula.
            string xml = @"<?xml version=""1.0"" ?>
<Workbook xmlns=""urn:schemas-microsoft-com:office:spreadsheet"" xmlns:ss=""urn:schemas-microsoft-com:office:spreadsheet"">
<Worksheet ss:Name=""Sheet1"">
<Table ss:ExpandedColumnCount=""2"" ss:ExpandedRowCount=""3"" ss:DefaultColumnWidth=""48"" ss:DefaultRowHeight=""14"">
<Row><Cell><Data ss:Type=""Number"">2</Data></Cell><Cell><Data ss:Type=""Boolean"">1</Data></Cell></Row>
<Row><Cell><Data ss:Type=""Number"">3</Data></Cell><Cell><Data ss:Type=""DateTime"">2024-03-05</Data></Cell></Row>
<Row><Cell ss:Formula=""=R1C1+R2C1""></Cell></Row>
</Table>
</Worksheet>
</Workbook>";
            GARTEDORWorkBook book = GARTEDORWorkBook.Parse(Encoding.UTF8.GetBytes(xml));
            book.Calc();
            KDSheet sheet = book.GetSheet(0);

            Assert.Equal(5m, Convert.ToDecimal(sheet.GetCell(2, 0, false).GetValue().GetValue()));
            Assert.Equal(true, sheet.GetCell(0, 1, false).GetValue().GetValue());
            Assert.Equal(new DateTime(2024, 3, 5), sheet.GetCell(1, 1, false).GetValue().GetValue());

            sheet.GetCell(0, 0, false).SetValue(new Variant(10m, Variant.VT_BIGDECIMAL));
            book.Calc();
            Assert.Equal(13m, Convert.ToDecimal(sheet.GetCell(2, 0, false).GetValue().GetValue()));
        }

        [Fact]
        public void ASheetFormulaCallsTheCellFunctionsOnItsCells()
        {
            // UPPER, LEN, ROUND and ABS take Variant parameters; MAX and MIN start from the decimal range's ends.
            string xml = @"<?xml version=""1.0"" ?>
<Workbook xmlns=""urn:schemas-microsoft-com:office:spreadsheet"" xmlns:ss=""urn:schemas-microsoft-com:office:spreadsheet"">
<Worksheet ss:Name=""Sheet1"">
<Table ss:ExpandedColumnCount=""6"" ss:ExpandedRowCount=""3"" ss:DefaultColumnWidth=""48"" ss:DefaultRowHeight=""14"">
<Row><Cell><Data ss:Type=""Number"">-2.46</Data></Cell><Cell><Data ss:Type=""String"">abc</Data></Cell></Row>
<Row><Cell><Data ss:Type=""Number"">3</Data></Cell></Row>
<Row><Cell ss:Formula=""=UPPER(R1C2)""></Cell><Cell ss:Formula=""=LEN(R1C2)""></Cell><Cell ss:Formula=""=ROUND(R1C1,1)""></Cell>
<Cell ss:Formula=""=ABS(R1C1)""></Cell><Cell ss:Formula=""=MAX(R1C1:R2C1)""></Cell><Cell ss:Formula=""=MIN(R1C1:R2C1)""></Cell></Row>
</Table>
</Worksheet>
</Workbook>";
            GARTEDORWorkBook book = GARTEDORWorkBook.Parse(Encoding.UTF8.GetBytes(xml));
            book.Calc();
            KDSheet sheet = book.GetSheet(0);

            Assert.Equal("ABC", sheet.GetCell(2, 0, false).GetValue().ToString());
            Assert.Equal(3m, Convert.ToDecimal(sheet.GetCell(2, 1, false).GetValue().GetValue()));
            Assert.Equal(-2.5m, Convert.ToDecimal(sheet.GetCell(2, 2, false).GetValue().GetValue()));
            Assert.Equal(2.46m, Convert.ToDecimal(sheet.GetCell(2, 3, false).GetValue().GetValue()));
            Assert.Equal(3m, Convert.ToDecimal(sheet.GetCell(2, 4, false).GetValue().GetValue()));
            Assert.Equal(-2.46m, Convert.ToDecimal(sheet.GetCell(2, 5, false).GetValue().GetValue()));
        }

        private static GARTEDORWorkBook Book(string rows, int cols, int rowCount)
        {
            string xml = @"<?xml version=""1.0"" ?>
<Workbook xmlns=""urn:schemas-microsoft-com:office:spreadsheet"" xmlns:ss=""urn:schemas-microsoft-com:office:spreadsheet"">
<Worksheet ss:Name=""Sheet1"">
<Table ss:ExpandedColumnCount=""" + cols + @""" ss:ExpandedRowCount=""" + rowCount + @""" ss:DefaultColumnWidth=""48"" ss:DefaultRowHeight=""14"">
" + rows + @"
</Table>
</Worksheet>
</Workbook>";
            return GARTEDORWorkBook.Parse(Encoding.UTF8.GetBytes(xml));
        }

        [Fact]
        public void FormulasReadRelativeReferencesAndExponentNumbers()
        {
            GARTEDORWorkBook book = Book(@"<Row><Cell><Data ss:Type=""Number"">2</Data></Cell></Row>
<Row><Cell><Data ss:Type=""Number"">3</Data></Cell></Row>
<Row><Cell ss:Formula=""=R[-2]C+R[-1]C""></Cell><Cell ss:Formula=""=1.5E2""></Cell></Row>", 2, 3);
            book.Calc();
            KDSheet sheet = book.GetSheet(0);

            Assert.Equal(5m, Convert.ToDecimal(sheet.GetCell(2, 0, false).GetValue().GetValue()));
            Assert.Equal(150m, Convert.ToDecimal(sheet.GetCell(2, 1, false).GetValue().GetValue()));
        }

        [Fact]
        public void InsertingOneRowMovesTheRowsBelowDownByOne()
        {
            GARTEDORWorkBook book = Book(@"<Row><Cell><Data ss:Type=""Number"">2</Data></Cell></Row>
<Row><Cell><Data ss:Type=""Number"">3</Data></Cell></Row>", 1, 2);
            KDSheet sheet = book.GetSheet(0);

            sheet.InsertRowCol(0, 1, true);

            Assert.Equal(2m, Convert.ToDecimal(sheet.GetCell(1, 0, false).GetValue().GetValue()));
            Assert.Equal(3m, Convert.ToDecimal(sheet.GetCell(2, 0, false).GetValue().GetValue()));
        }

        private class Answer : IFormula
        {
            public Variant Calcaute(object[] oArrParams)
            {
                return new Variant(42m, Variant.VT_BIGDECIMAL);
            }

            public ParamList ParamsDescription
            {
                get { return new ParamList(); }
            }
        }

        [Fact]
        public void AnOuterFunctionIsCalculatedAndItsFormulaReadsBackUnderItsRegisteredName()
        {
            GARTEDORWorkBook book = Book(@"<Row><Cell><Data ss:Type=""Number"">1</Data></Cell></Row>", 1, 1);
            book.Deps.GetFunctionManager().AddOuterFunctionProvider(new Answer(), "THEANSWER");
            KDCell cell = book.GetSheet(0).GetCell(0, 0, false);

            cell.SetFormula("=THEANSWER()");
            book.Calc();

            Assert.Equal(42m, Convert.ToDecimal(cell.GetValue().GetValue()));
            Assert.Equal("=THEANSWER()", cell.GetFormula());
        }

        [Fact]
        public void AMergedCellIsReadBackAcrossItsColumnsAndDownItsRows()
        {
            GARTEDORWorkBook book = Book(@"<Row><Cell ss:MergeAcross=""2"" ss:MergeDown=""1""><Data ss:Type=""Number"">1</Data></Cell></Row>", 3, 2);
            var merger = book.GetSheet(0).SheetOption.Merger;

            Assert.NotNull(merger.SearchBlock(1, 2));
            Assert.Null(merger.SearchBlock(2, 1));
        }

        [Fact]
        public void SavingAWorkbookKeepsItsNameReferencesAndWritesEachOnceEscaped()
        {
            GARTEDORWorkBook book = Book(@"<Row><Cell><Data ss:Type=""Number"">1</Data></Cell></Row>", 1, 1);
            book.Names["N"] = new KDName("N") { RefersTo = "A1<B1&C1&D1" };

            string xml = Encoding.UTF8.GetString(book.SaveXml());
            book.SaveXml();

            Assert.Contains("<N>A1&lt;B1&amp;C1&amp;D1</N>", xml);
            Assert.Contains(@"RefersTo=""A1&lt;B1&amp;C1&amp;D1""", xml);
            Assert.Equal("A1<B1&C1&D1", book.Names["N"].RefersTo);
        }

        [Fact]
        public void ADrillThroughReportIsReadBackFromTheDataItWritesWithItsBaseFields()
        {
            var report = new Kingdee.BOS.SyveDor.Entity.CREDalvaVia { FScopeId = 7, FRptID = Guid.NewGuid() };
            var info = new System.Runtime.Serialization.SerializationInfo(report.GetType(), new System.Runtime.Serialization.FormatterConverter());
            report.GetObjectData(info, default(System.Runtime.Serialization.StreamingContext));

            var copy = new Kingdee.BOS.SyveDor.Entity.CREDalvaVia(info, default(System.Runtime.Serialization.StreamingContext));

            Assert.Equal(7, copy.FScopeId);
            Assert.Equal(report.FRptID, copy.FRptID);
        }
    }
}
