/*
 * Implements the First aggregate. It returns the first value of a group, or in the "FirstPred"
 * variant the first value whose condition is not false. It does not derive from CollectionCalcFunc
 * but repeats its key naming, delegate shapes and double registration. It keeps no state between
 * calls, only the Pred flag.
 */
#region Codegen
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

using Kingdee.BOS.NotePrinting.DataProvider.FuncExpression;
using Kingdee.BOS.NotePrinting.Framework;
using Kingdee.BOS.Util;

#endregion

namespace Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionFunc
{
    /// <summary>
    /// First聚合表达式函数-Group by后面的聚合表达函数
    /// </summary>
    internal class FirstFunc : AbstractFunc
    {
        private bool Pred = false;

        public override string GetFunctionKey()
        {
            // Produces "First" or "FirstPred"; the registry looks the function up by this key.
            return string.Format("{0}{1}", "First", Pred ? "Pred" : string.Empty);
        }

        public override AbstractFunc CreateNewInstance()
        {
            return new FirstFunc()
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
                return new Func<IList<object>, IList<object>, object>(CalcFirst);
            }
            return new Func<IList<object>, object>(calcList => CalcFirst(calcList));
        }

        /// <summary>
        /// Registers a Pred clone and a plain clone, each replacing any entry already under its
        /// key.
        /// </summary>
        internal override void RegistFunc(ConcurrentDictionary<string, AbstractFunc> funcMap)
        {
            // 带条件的函数注册名带Pred尾缀
            var predFunc = CreateNewInstance() as FirstFunc;
            if (predFunc != null)
            {
                predFunc.Pred = true;
                funcMap.AddOrUpdate(predFunc.GetFunctionKey(), predFunc, (key, val) => predFunc);
            }

            var normalFunc = CreateNewInstance();
            funcMap.AddOrUpdate(normalFunc.GetFunctionKey(), normalFunc, (key, val) => normalFunc);
        }

        /// <summary>
        /// Returns the stored value itself, which may be null, at the first index not excluded.
        /// Example: values [a,b,c] with conditions [false,true] return b. Values beyond the end of
        /// the condition list are never excluded, and if every value is excluded the result is
        /// null.
        /// </summary>
        private object CalcFirst(IList<object> calcValueList, IList<object> predList = null)
        {
            if (calcValueList == null || !calcValueList.Any())
            {
                return null;
            }

            var cursor = 0;
            while (cursor < calcValueList.Count)
            {
                // 判断是否传入条件参数
                if (predList != null && predList.Count > cursor && !predList[cursor].Object2Bool())
                {
                    // 指定了条件
                    cursor++;
                    continue;
                }

                return calcValueList[cursor];
            }

            return null;
        }
    }
}
