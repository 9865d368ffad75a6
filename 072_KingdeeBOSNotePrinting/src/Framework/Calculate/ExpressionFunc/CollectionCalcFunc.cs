/*
 * Base class for aggregates that run over a group's list of values. Each subclass supplies a
 * per-value action, a result getter, a name and a factory. This class turns them into a delegate
 * that takes one list, or two when Pred is set. It walks the values, skips those whose condition
 * is false, and then reads the result. RegistFunc registers each aggregate twice: under its plain
 * name and under the name with a "Pred" suffix.
 */
#region Codegen
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS.NotePrinting.DataProvider.FuncExpression;
using Kingdee.BOS.Util;

#endregion

namespace Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionFunc
{
    /// <summary>
    /// 聚合表达式函数抽象-Group by后面的聚合表达函数
    /// </summary>
    internal abstract class CollectionCalcFunc : AbstractFunc
    {
        /// <summary>
        /// 是否是带条件的聚合表达式函数;区别在于带条件函数的参数值传进来有两个;一个是值；一个是条件
        /// </summary>
        protected bool Pred = false;

        /// <summary>
        /// 聚合计算委托[子类实现]
        /// </summary>
        /// <returns></returns>
        protected abstract Action<object> GetCalcAction();

        /// <summary>
        /// 获取聚合结果[子类实现]
        /// </summary>
        /// <returns></returns>
        protected abstract object GetCalcReulst();

        /// <summary>
        /// With Pred set, the delegate takes the values and a parallel list of conditions. The
        /// one-argument form needs a lambda because CollectionCalc's optional second parameter does
        /// not fit Func&lt;IList&lt;object&gt;, object&gt;.
        /// </summary>
        public override object GetFuncDelegate()
        {
            if (Pred)
            {
                return new Func<IList<object>, IList<object>, object>(CollectionCalc);
            }
            return new Func<IList<object>, object>(calcList => CollectionCalc(calcList));
        }

        protected object CollectionCalc(IList<object> calcValueList, IList<object> predList = null)
        {
            // A null or empty list returns null before any action runs, so even Sum gives null
            // here rather than zero.
            if (calcValueList == null || !calcValueList.Any())
            {
                return null;
            }
            // The action and GetCalcReulst share the subclass's instance fields, such as the
            // running total or comparer.
            var calcAction = GetCalcAction();
            if (calcAction == null)
            {
                return null;
            }
            var cursor = 0;
            // A value is processed unless the condition list has an entry at the same index that
            // converts to false. Example: values [10,20,30] with conditions [true,false] process
            // 10 and 30, because the third value has no condition.
            while (cursor < calcValueList.Count)
            {
                // 判断是否传入条件参数
                if (predList != null && predList.Count > cursor && !predList[cursor].Object2Bool())
                {
                    // 指定了条件
                    cursor++;
                    continue;
                }
                // 计算
                calcAction(calcValueList[cursor]);

                cursor++;
            }

            return GetCalcReulst();
        }

        /// <summary>
        /// predFunc is a clone switched to Pred. normalFunc is a clone that keeps this instance's
        /// Pred. AddOrUpdate replaces any function already stored under the same key.
        /// </summary>
        internal override void RegistFunc(ConcurrentDictionary<string, AbstractFunc> funcMap)
        {
            // 带条件的函数注册名带Pred尾缀
            var predFunc = CreateNewInstance() as CollectionCalcFunc;
            if (predFunc != null)
            {
                predFunc.Pred = true;
                funcMap.AddOrUpdate(predFunc.GetFunctionKey(), predFunc, (key, val) => predFunc);
            }

            var normalFunc = CreateNewInstance();
            funcMap.AddOrUpdate(normalFunc.GetFunctionKey(), normalFunc, (key, val) => normalFunc);
        }

        /// <summary>
        /// 根据函数委托类型生成注册函数名
        /// </summary>
        /// <returns></returns>
        public override string GetFunctionKey()
        {
            // Example: the Max aggregate with Pred set registers as "MaxPred", and without it as
            // "Max".
            return string.Format("{0}{1}", GetFunctionKeyInner(), Pred ? "Pred" : string.Empty);
        }

        /// <summary>
        /// 获取函数注册名[子类实现]
        /// </summary>
        /// <returns></returns>
        protected abstract string GetFunctionKeyInner();

        /// <summary>
        /// Pred is copied so that a clone produces the same key and delegate shape as its source.
        /// </summary>
        public override AbstractFunc CreateNewInstance()
        {
            var func = CreateNewInstanceInner();
            func.Pred = this.Pred;
            return func;
        }

        /// <summary>
        /// 创建新的实例[子类实现]
        /// </summary>
        /// <returns></returns>
        protected abstract CollectionCalcFunc CreateNewInstanceInner();
    }
}
