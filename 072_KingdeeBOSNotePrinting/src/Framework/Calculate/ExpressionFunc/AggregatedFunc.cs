/*
 * Implements two collection functions for print expressions on top of CollectionCalcFunc. SeqOf
 * picks the value at a 1-based position, and Distinct keeps the first occurrence of each value.
 * Each class supplies its key, a factory for a fresh instance, a per-value action that updates its
 * private fields, and a getter that returns them as the result. SeqOf also supplies its own
 * delegate, so the position argument is stored before CollectionCalc runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionFunc
{
    /// <summary>
    /// 序列元素表达式函数
    /// </summary>
    /// <remarks>
    /// 语义：SeqOf(sequence, index)， index大于等于1
    /// 示例：SeqOf([10,20,30], 2) 返回 20
    /// </remarks>
    internal class SeqOfFunc : CollectionCalcFunc
    {
        // which index to find
        private int _needIdx = 0;
        // current index
        private int _curIdx = 1;
        /// <summary>
        /// Stays null when the requested position is never reached, for example position 0 or 4
        /// over three values.
        /// </summary>
        private object _result = null;


        #region override protected methods

        protected override string GetFunctionKeyInner()
        {
            return "SeqOf";
        }

        protected override CollectionCalcFunc CreateNewInstanceInner()
        {
            return new SeqOfFunc();
        }

        // override GetFuncDelegate, for passing two arguments 'calcList' and 'needIdx' to CollectionCalc()
        public override object GetFuncDelegate()
        {
            if (Pred)
            {
                // When Pred is set, the delegate takes a third predicate list, which SeqOf passes
                // on to CollectionCalc; otherwise the two-argument lambda leaves it null.
                return new Func<IList<object>, int, IList<object>, object>(SeqOf);
            }
            else
            {
                return new Func<IList<object>, int, object>((calcList, seqIdx) => SeqOf(calcList, seqIdx));
            }
        }

        private object SeqOf(IList<object> calcValList, int seqIdx, IList<object> predList = null)
        {
            // Stored before CollectionCalc so that CalcSeq can compare against it while values are
            // fed in.
            _needIdx = seqIdx;
            return CollectionCalc(calcValList, predList);
        }

        protected override System.Action<object> GetCalcAction()
        {
            return CalcSeq;
        }

        private void CalcSeq(object calcVal)
        {
            // The counter starts at 1. For SeqOf([10,20,30], 2) it is 1 for 10, 2 for 20 (which is
            // recorded) and 3 for 30.
            if (_curIdx == _needIdx)
            {
                _result = calcVal;
            }
            _curIdx++;
        }

        protected override object GetCalcReulst()
        {
            return _result;
        }

        #endregion
    }


    /// <summary>
    /// 不同元素表达式函数
    /// </summary>
    /// <remarks>
    /// 语义: Discinct(sequence)，返回一个序列，包含 sequence[0]，以及后续所有与其前面元素都不相等的元素。
    /// 示例：Distinct([1,2,3,3,2,1, 4]) 返回 [1,2,3,4]
    /// </remarks>
    internal class DistinctFunc : CollectionCalcFunc
    {
        private List<object> _result = new List<object>();
        private HashSet<object> _objSet = new HashSet<object>();

        #region override protected methods

        protected override string GetFunctionKeyInner()
        {
            return "Distinct";
        }

        protected override CollectionCalcFunc CreateNewInstanceInner()
        {
            return new DistinctFunc();
        }

        protected override Action<object> GetCalcAction()
        {
            return CalcDiscinct;
        }

        private void CalcDiscinct(object calcVal)
        {
            // The set uses default object equality, so a boxed 1 and 1.0 count as different
            // values. The list keeps first-seen order, so [1,2,3,3,2,1,4] gives [1,2,3,4].
            if (_objSet.Contains(calcVal))
                return;
            _objSet.Add(calcVal);
            _result.Add(calcVal);
        }

        protected override object GetCalcReulst()
        {
            return _result;
        }

        #endregion
    }
}
