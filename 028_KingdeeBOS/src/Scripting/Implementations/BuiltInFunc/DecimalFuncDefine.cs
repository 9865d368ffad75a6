/*
 * Defines a "decimal" built-in registered as DelegateAppend, exposing ParseDecimal through its
 * delegate field. GetFuncExecutor returns null, so this function has no executor object.
 */
using IronPython.Runtime;
using System;
using System.Numerics;

namespace Kingdee.BOS.Scripting.Implementations.BuiltInFunc
{
    class DecimalFuncDefine : IBuiltInFuncDefine
    {
        internal static ParseDecimalDelegate DecimalParse = ParseDecimal;

        internal delegate decimal ParseDecimalDelegate(object o);

        public string GetFuncKey()
        {
            return "decimal";
        }

        public BuiltInType GetBuiltInType()
        {
            return BuiltInType.DelegateAppend;
        }

        public object GetFuncDelegate()
        {
            return DecimalParse;
        }

        /// <summary>
        /// Decimal values pass through unchanged. Any other non-null value is converted with
        /// ToString and then decimal.Parse, so the int 12 becomes "12" and then 12m, and unparsable
        /// text throws FormatException. Null throws.
        /// </summary>
        public static decimal ParseDecimal(object o)
        {
            if (o is decimal)
            {
                return (decimal)o;
            }

            if (o != null)
            {
                return decimal.Parse(o.ToString());
            }

            throw new Exception("null is not support to ParseDecimal");
        }

        public BuiltInFuncExecutor GetFuncExecutor()
        {
            return null;
        }
    }
}
