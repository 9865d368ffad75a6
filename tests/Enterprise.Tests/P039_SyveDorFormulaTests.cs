using System;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.SyveDor.Expr;
using Kingdee.BOS.SyveDor.Expressions;
using Kingdee.BOS.SyveDor.Interfaces;
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.SyveDor.OuterFunc;
using Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc;
using Kingdee.BOS.SyveDor.Util;
using Xunit;

namespace Enterprise.Tests
{
    // Part 039 (helper A's folders): report formulas parsed by 016's grammar and evaluated with
    // registered report functions and cell references; the cell-expression function set.
    public class P039_SyveDorFormulaTests
    {
        private class Cells : IReferenceValueProvider
        {
            public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
            public object GetValue(string name) { return Values[name]; }
        }

        [Fact]
        public void AFormulaReadsItsCellsAndCallsTheRegisteredReportFunction()
        {
            var functions = new FunctionsProvider();
            functions.AddFunctionInfo("SUM", new SumFunctionInfo());
            var cells = new Cells();
            cells.Values["A1"] = 3;
            cells.Values["B1"] = 4m;

            var expression = new Expression("SUM(A1,B1*2)+1", functions, cells);

            Assert.Equal(2, expression.References.Count);
            Assert.Contains("B1", expression.References);
            Assert.Equal(12m, expression.Evaluate());
        }

        [Fact]
        public void AComparisonWithABlankCellGivesAResult()
        {
            var cells = new Cells();
            cells.Values["A1"] = null;

            Assert.Equal(true, new Expression("A1<1", new FunctionsProvider(), cells).Evaluate());
            Assert.Equal(true, new Expression("1>A1", new FunctionsProvider(), cells).Evaluate());
            Assert.Equal(false, new Expression("A1=1", new FunctionsProvider(), cells).Evaluate());
        }

        [Fact]
        public void ACellFunctionResultCarriesTheDecimalTypeSoArithmeticGoesOnWithIt()
        {
            Variant abs = ExcelFuncProvider.Excel_Function.ABS(new Variant(-2.5m));

            Assert.Equal(Variant.VT_BIGDECIMAL, abs.GetVt());
            Assert.Equal(3.5m, abs.Add(new Variant(1)).ToDecimal());
            Assert.Equal("ABC", ExcelFuncProvider.Excel_Function.UPPER(new Variant("abc")).ToString());
        }

        private static KDSheet CalcSheet(params string[] rows)
        {
            string xml = @"<?xml version=""1.0"" ?>
<Workbook xmlns=""urn:schemas-microsoft-com:office:spreadsheet"" xmlns:ss=""urn:schemas-microsoft-com:office:spreadsheet"">
<Worksheet ss:Name=""Sheet1"">
<Table ss:ExpandedColumnCount=""3"" ss:ExpandedRowCount=""" + rows.Length + @""" ss:DefaultColumnWidth=""48"" ss:DefaultRowHeight=""14"">
<Row>" + string.Join("</Row>\n<Row>", rows) + @"</Row>
</Table>
</Worksheet>
</Workbook>";
            GARTEDORWorkBook book = GARTEDORWorkBook.Parse(Encoding.UTF8.GetBytes(xml));
            book.Calc();
            return book.GetSheet(0);
        }

        [Fact]
        public void CellsThatReferToEachOtherInACircleAreEachMarkedAsACircularReference()
        {
            KDSheet sheet = CalcSheet(
                @"<Cell ss:Formula=""=R1C2+1""></Cell><Cell ss:Formula=""=R1C3+1""></Cell><Cell ss:Formula=""=R1C1+1""></Cell>");

            for (int column = 0; column < 3; column++)
            {
                var error = Assert.IsType<SyntaxErrorException>(sheet.GetCell(0, column, false).GetValue().GetValue());
                Assert.Equal(ExprErr.Circle, error.getErrorCode());
            }
        }

        [Fact]
        public void TextAddedToABooleanIsJoinedInTheWrittenOrder()
        {
            KDSheet sheet = CalcSheet(
                @"<Cell><Data ss:Type=""String"">abc</Data></Cell><Cell><Data ss:Type=""Boolean"">1</Data></Cell>",
                @"<Cell ss:Formula=""=R1C1+R1C2""></Cell><Cell ss:Formula=""=R1C2+R1C1""></Cell>");

            Assert.Equal("abcTrue", sheet.GetCell(1, 0, false).GetValue().ToString());
            Assert.Equal("Trueabc", sheet.GetCell(1, 1, false).GetValue().ToString());
        }

        [Fact]
        public void AFormulaWithAPercentOrTwoArgumentsReadsBackAsWrittenAfterCalculation()
        {
            KDSheet sheet = CalcSheet(@"<Cell><Data ss:Type=""Number"">1</Data></Cell>");
            KDCell percent = sheet.GetCell(0, 1, true), sum = sheet.GetCell(0, 2, true);

            percent.SetFormula("=50%+1");
            sum.SetFormula("=SUM(R1C1,2)");
            sheet.Book.Calc();

            Assert.Equal("=50%+1", percent.GetFormula());
            Assert.Equal("=SUM(R1C1,2)", sum.GetFormula());
        }

        [Fact]
        public void AMonthOrYearArgumentThatIsNotANumberGetsAValidationMessage()
        {
            Tuple<bool, string> month = new MonthPropertyDesc().Validate(null, "May");
            Tuple<bool, string> year = new YearPropertyDesc().Validate(null, "this year");

            Assert.False(month.Item1);
            Assert.False(string.IsNullOrEmpty(month.Item2));
            Assert.False(year.Item1);
            Assert.False(string.IsNullOrEmpty(year.Item2));
            Assert.True(new MonthPropertyDesc().Validate(null, "5").Item1);
            Assert.True(new YearPropertyDesc().Validate(null, "2001").Item1);
        }
    }
}
