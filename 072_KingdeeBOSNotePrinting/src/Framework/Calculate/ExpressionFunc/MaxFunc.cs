/*
 * Max aggregate built on CollectionCalcFunc. Each value that is not null or blank goes to a
 * comparer created lazily from the first such value, and the result is that comparer's running
 * maximum, or null when no value was kept.
 */
#region Codegen
using System;
using System.Collections.Concurrent;

using Kingdee.BOS.NotePrinting.DataProvider.FuncExpression;
using Kingdee.BOS.Util;

#endregion

namespace Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionFunc
{
    internal class MaxFunc : CollectionCalcFunc
    {
        private ICmpFunc _cmpFunc = null;

        protected override string GetFunctionKeyInner()
        {
            return "Max";
        }

        protected override CollectionCalcFunc CreateNewInstanceInner()
        {
            return new MaxFunc();
        }

        protected override Action<object> GetCalcAction()
        {
            return CalcMax;
        }

        private void CalcMax(object calcVal)
        {
            // Null or blank values are dropped before a comparer exists, so a leading empty cell
            // cannot decide the comparer type.
            if (calcVal.IsNullOrEmptyOrWhiteSpace())
                return;
            // The comparer type is fixed by the first value kept. Example: if the first value is a
            // DateTime, every later value is compared as a DateTime.
            if (_cmpFunc == null)
            {
                _cmpFunc = CmpFuncFactory.CreateMaxFunc(calcVal);
            }
            if (_cmpFunc != null)
            {
                _cmpFunc.Calc(calcVal);
            }
        }

        protected override object GetCalcReulst()
        {
            // Returns null when no value reached a comparer, or when the comparer was the no-op
            // kind.
            return _cmpFunc == null ? null : _cmpFunc.GetCalcResult();
        }
    }
}
