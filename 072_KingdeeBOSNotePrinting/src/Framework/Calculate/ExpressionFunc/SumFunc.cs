/*
 * Sum aggregate built on CollectionCalcFunc. It converts each value to decimal and adds it to a
 * running total that starts at zero and is kept in the instance.
 */
#region Codegen
using System;
using System.Collections.Concurrent;

using Kingdee.BOS.NotePrinting.DataProvider.FuncExpression;

#endregion

namespace Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionFunc
{
    internal class SumFunc : CollectionCalcFunc
    {
        private decimal _resultVal = decimal.Zero;

        protected override string GetFunctionKeyInner()
        {
            return "Sum";
        }

        protected override CollectionCalcFunc CreateNewInstanceInner()
        {
            return new SumFunc();
        }

        protected override Action<object> GetCalcAction()
        {
            return CalcSum;
        }

        private void CalcSum(object calcVal)
        {
            decimal resval;
            // With throwEx true, a value that cannot be converted throws instead of being skipped,
            // so the whole aggregate call fails. Example: 1, "2.5", 3 totals 6.5.
            if (CmpFuncFactory.ConvertToDecimalThrowAble(calcVal, true, out resval))
                _resultVal += resval;
        }

        protected override object GetCalcReulst()
        {
            return _resultVal;
        }
    }
}
