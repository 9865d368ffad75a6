/*
 * Implements the Last aggregate. It scans the group from the end and returns the last value, or in
 * the "LastPred" variant the last value whose condition is not false. Its key naming, delegate
 * shapes and double registration mirror FirstFunc, and it keeps no state between calls.
 */
#region Codegen
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS.NotePrinting.DataProvider.FuncExpression;
using Kingdee.BOS.NotePrinting.Framework;
using Kingdee.BOS.Util;

#endregion

namespace Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionFunc
{
    /// <summary>
    /// Last聚合表达式函数-Group by后面的聚合表达函数
    /// </summary>
    internal class LastFunc : AbstractFunc
    {
        private bool Pred = false;

        public override string GetFunctionKey()
        {
            // Produces "Last" or "LastPred"; the registry looks the function up by this key.
            return string.Format("{0}{1}", "Last", Pred ? "Pred" : string.Empty);
        }

        public override AbstractFunc CreateNewInstance()
        {
            return new LastFunc()
            {
                Pred = this.Pred
            };
        }

        public override object GetFuncDelegate()
        {
            if (Pred)
            {
                // The two-list form passes values and conditions; the lambda below fits the
                // optional parameter to a one-argument Func.
                return new Func<IList<object>, IList<object>, object>(CalcLast);
            }
            return new Func<IList<object>, object>(calcList => CalcLast(calcList));
        }

        /// <summary>
        /// Registers a Pred clone and a plain clone, each replacing any entry already under its
        /// key.
        /// </summary>
        internal override void RegistFunc(ConcurrentDictionary<string, AbstractFunc> funcMap)
        {
            // 带条件的函数注册名带Pred尾缀
            var predFunc = CreateNewInstance() as LastFunc;
            if (predFunc != null)
            {
                predFunc.Pred = true;
                funcMap.AddOrUpdate(predFunc.GetFunctionKey(), predFunc, (key, val) => predFunc);
            }

            var normalFunc = CreateNewInstance();
            funcMap.AddOrUpdate(normalFunc.GetFunctionKey(), normalFunc, (key, val) => normalFunc);
        }

        private object CalcLast(IList<object> calcValueList, IList<object> predList = null)
        {
            if (calcValueList == null || !calcValueList.Any())
            {
                return null;
            }

            // The scan starts at the end, so when the condition list is shorter than the values,
            // the trailing values have no condition and are returned first. Example: values
            // [a,b,c] with conditions [true,true,false] return b, while conditions [true,false]
            // return c. If every value is excluded, the result is null.
            var cursor = calcValueList.Count - 1;
            while (cursor >= 0)
            {
                // 判断是否传入条件参数
                if (predList != null && predList.Count > cursor && !predList[cursor].Object2Bool())
                {
                    // 指定了条件
                    cursor--;
                    continue;
                }

                return calcValueList[cursor];
            }

            return null;
        }
    }
}
