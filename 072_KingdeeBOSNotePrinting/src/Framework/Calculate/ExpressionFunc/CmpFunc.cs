/*
 * Supplies the comparison logic behind the Max and Min aggregates. The factory looks at the first
 * value seen and picks a DateTime comparer, a decimal comparer with conversion, or a no-op
 * UnDefineFunc when the value cannot become a decimal. CmpFunc<T> keeps a running result and
 * replaces it whenever its predicate says the new value should win. ConvertToDecimalThrowAble is
 * also used by the Sum aggregate.
 */
#region Codegen
using System;

using Kingdee.BOS.Log;
using Kingdee.BOS.Util;

#endregion

namespace Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionFunc
{
    internal static  class CmpFuncFactory
    {
        /// <summary>
        /// The predicate returns true when the current result is larger than the new value, so the
        /// smallest value survives. Example: 5, 3, 7 leaves the result at 5, then 3, then 3.
        /// </summary>
        internal static ICmpFunc CreateMinFunc(object calcVal)
        {
            if (calcVal == null)
                return null;
            if (calcVal is DateTime)
            {
                return new CmpFunc<DateTime>(
                    (lhs, rhs) =>
                        lhs > rhs);
            }
            // This is a trial conversion with throwEx false: a failure is logged and returns false
            // instead of throwing.
            decimal resVal = 0;
            if (ConvertToDecimalThrowAble(calcVal, false, out resVal))
            {
                return new CmpFunc<decimal>(
                    (lhs, rhs) =>
                        lhs > rhs,
                    ConvertToDecimal);
            }
            return new UnDefineFunc();
        }

        /// <summary>
        /// The predicate is the mirror of Min: the result is replaced when it is smaller than the
        /// new value. Example: 5, 3, 7 leaves the result at 5, then 5, then 7.
        /// </summary>
        internal static ICmpFunc CreateMaxFunc(object calcVal)
        {
            if (calcVal == null)
                return null;
            if (calcVal is DateTime)
            {
                return new CmpFunc<DateTime>(
                    (lhs, rhs) =>
                        lhs < rhs);
            }
            decimal resVal = 0;
            if (ConvertToDecimalThrowAble(calcVal, false, out resVal))
            {
                return new CmpFunc<decimal>(
                    (lhs, rhs) =>
                        lhs < rhs,
                    ConvertToDecimal);
            }
            return new UnDefineFunc();
        }

        /// <summary>
        /// Used for every value after the factory has chosen the decimal comparer, and it throws
        /// when a later value cannot be converted.
        /// </summary>
        private static decimal ConvertToDecimal(object srcValue)
        {
            decimal resVal = 0;
            ConvertToDecimalThrowAble(srcValue, true, out resVal);
            return resVal;
        }

        /// <summary>
        /// Return Type 转换 [>decimal<]  返回类型
        /// </summary>
        /// <param name="srcval">待转换对象</param>
        /// <param name="throwEx"></param>
        /// <param name="resVal"></param>
        /// <returns></returns>
        internal static bool ConvertToDecimalThrowAble(object srcval, bool throwEx, out decimal resVal)
        {
            // TryParse transfer Decimal.MaxValue To Error
            if (srcval is decimal)
            {
                resVal = (decimal) srcval;
                return true;
            }
            // Anything other than a decimal is first tried through its string form, so "12.5" or a
            // boxed int 3 converts here. The fallback unboxes to double, which works only for a
            // boxed double; other types throw and land in the handler.
            if (!decimal.TryParse(ObjectUtils.Object2String(srcval), out resVal))
            {
                try
                {
                    resVal = Convert.ToDecimal((double) srcval);
                    return true;
                }
                catch (Exception ex)
                {
                    // With throwEx set, the original exception is rethrown unchanged. Otherwise it
                    // is logged under "CollectionFunc" and failure is reported.
                    if (throwEx)
                        throw;
                    Logger.Error("CollectionFunc", ex.Message, ex);
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// 比较聚合函数实现：计算最大/最小时使用
    /// [当结果值为日期类型时，使用[时间比较函数],其他数值时使用数值比较函数]
    /// </summary>
    internal class CmpFunc<T> : ICmpFunc
    {
        /// <summary>
        /// The result stays null until the first non-null value arrives, and it is held boxed as T.
        /// </summary>
        private object _resultVal;
        private readonly Func<T, T, bool> _predFunc = null;
        private readonly Func<object, T> _convertFunc;

        public CmpFunc(Func<T, T, bool> predFunc, Func<object, T> convertFunc = null)
        {
            _predFunc = predFunc;
            _convertFunc = convertFunc;
        }

        public object GetCalcResult()
        {
            return this._resultVal;
        }

        public void Calc(object calcVal)
        {
            if (calcVal == null)
                return;
            // Without a converter, which is the DateTime case, the value is cast straight to T. A
            // non-DateTime value then throws InvalidCastException.
            var calcValNew = _convertFunc == null
                ? (T) calcVal
                : _convertFunc(calcVal);
            // The first value always becomes the result; after that the predicate decides.
            if (this._resultVal == null)
                this._resultVal = calcValNew;
            else if (_predFunc((T) this._resultVal, calcValNew))
                this._resultVal = calcValNew;
        }
    }

    /// <summary>
    /// 未定义操作
    /// </summary>
    internal class UnDefineFunc : ICmpFunc
    {
        /// <summary>
        /// Ignores every value and yields null, so Max or Min over values that are neither dates
        /// nor numbers returns null.
        /// </summary>
        public void Calc(object calcVal)
        {
        }

        public object GetCalcResult()
        {
            return null;
        }
    }
}
