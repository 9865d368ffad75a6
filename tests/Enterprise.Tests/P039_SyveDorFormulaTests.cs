using System.Collections.Generic;
using Kingdee.BOS.SyveDor.Expr;
using Kingdee.BOS.SyveDor.Expressions;
using Kingdee.BOS.SyveDor.Interfaces;
using Kingdee.BOS.SyveDor.OuterFunc;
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
        public void ACellFunctionResultCarriesTheDecimalTypeSoArithmeticGoesOnWithIt()
        {
            Variant abs = ExcelFuncProvider.Excel_Function.ABS(new Variant(-2.5m));

            Assert.Equal(Variant.VT_BIGDECIMAL, abs.GetVt());
            Assert.Equal(3.5m, abs.Add(new Variant(1)).ToDecimal());
            Assert.Equal("ABC", ExcelFuncProvider.Excel_Function.UPPER(new Variant("abc")).ToString());
        }
    }
}
