/*
 * Runs print expressions over a list of items and collects failures as text. NCalcHelper evaluates
 * one expression per item: a caller delegate builds each context, successful values go to a caller
 * handler, and failures are logged into ErrMsgBuilder until RuntimeErrCnt stops the loop.
 * NGroupCalcHelper first uses an NCalcHelper to evaluate a grouping expression per item and bucket
 * items by the string form of the value. It then runs each sub-expression once per bucket through
 * another NCalcHelper and copies every helper's messages into its own builder.
 */
using Kingdee.BOS.NotePrinting.DataProvider;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.NotePrinting.Framework.Calculate
{
    /// <summary>
    /// 表达式计算辅助类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class NCalcHelper<T>
    {
        private readonly Func<int, T, NExpContext> NExpContextCreateFunc;
        private readonly Action<int, T, object> HandleExpValAct;

        public readonly StringBuilder ErrMsgBuilder = new StringBuilder();
        /// <summary>
        /// The failure count at which CalcDynamicExpression stops. The failure that reaches the
        /// limit is not logged, so with 3 only the first two messages are kept.
        /// </summary>
        public int RuntimeErrCnt = 3;

        /// <summary>
        /// 日志输出委托
        /// </summary>
        /// <remarks>传入行号、表达式、计算结果，输出日志文本</remarks>
        public Func<int, string, NCalculateResult<object>, string> LogFunc;

        public NCalcHelper(Func<int, T, NExpContext> expContextCreateFunc, Action<int, T, object> handleExpValAct)
        {
            NExpContextCreateFunc = expContextCreateFunc;
            HandleExpValAct = handleExpValAct;
            // The default log text is the result's Message. Setting LogFunc to null drops the
            // messages, but failures still count toward RuntimeErrCnt.
            LogFunc = (idx, exp, res) => res.Message;
        }

        public void CalcDynamicExpression(string expression, IList<T> collection)
        {
            if (expression.IsNullOrEmptyOrWhiteSpace())
                return;
            // One NExpression is built per call and passed for every item.
            NExpression nExp = new NExpression(expression);
            int cntErrTimes = 0;
            int cnt = collection.Count;
            for (int i = 0; i < cnt; i++)
            {
                NExpContext newCtx = NExpContextCreateFunc(i, collection[i]);
                // A null context, or a null result below, skips the item without counting as a
                // failure or calling the handler.
                if (newCtx == null) continue;
                NCalculateResult<object> ret = PrintCalcExprParser.GetExpressionCalcResult(nExp, newCtx);
                if (ret == null) continue;
                if (ret.ResultCode != ResultCode.Success)
                {
                    if (++cntErrTimes >= RuntimeErrCnt)
                        break;
                    if (LogFunc != null)
                        ErrMsgBuilder.AppendLine(LogFunc(i, expression, ret));
                    continue;
                }
                // Only successful results reach the handler, together with the item's index and
                // the item itself.
                HandleExpValAct(i, collection[i], ret.Result);
            }
        }
    }


    /// <summary>
    /// 带分组的表达式计算辅助类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <remarks>对 list 先按照 groupExp分组，然后对 groupExp和 subExp 进行内外两次表达式计算</remarks>
    internal class NGroupCalcHelper<T>
    {
        private readonly Func<IList<T>, NExpContext> NExpContextCreateFunc;
        private readonly Action<int, IList<T>, object> HandleExpValAct;
        private readonly Func<int, T, NExpContext> InnerExpContextCreateFunc;

        public readonly StringBuilder ErrMsgBuilder = new StringBuilder();
        public int RuntimeErrCnt = 3;

        /// <summary>
        /// 日志输出委托
        /// </summary>
        /// <remarks>传入行号、表达式、计算结果，输出日志文本</remarks>
        public Func<int, string, NCalculateResult<object>, string> LogFunc;

        public NGroupCalcHelper(Func<IList<T>, NExpContext> expContextCreateFunc, Action<int, IList<T>, object> handleExpValAct, Func<int, T, NExpContext> innerExpContextCreateFunc)
        {
            NExpContextCreateFunc = expContextCreateFunc;
            HandleExpValAct = handleExpValAct;
            InnerExpContextCreateFunc = innerExpContextCreateFunc;
            LogFunc = (idx, exp, res) => res.Message;
        }

        /// <summary>
        /// 带分组的表达式计算方法
        /// </summary>
        /// <param name="expressionGroup">分组表达式 -> 一组表达式</param>
        /// <param name="collection">计算目标数据集合</param>
        public void CalcGroupExpression(KeyValuePair<string, IList<string>> expressionGroup, IList<T> collection)
        {
            ConcurrentDictionary<string, IList<T>> groupDataColMap = new ConcurrentDictionary<string, IList<T>>();
            // With no grouping expression, the whole collection forms a single group under the
            // empty key.
            if (expressionGroup.Key.IsNullOrEmptyOrWhiteSpace())
            {
                groupDataColMap[string.Empty] = collection;
            }
            else
            {
                // 按照表达式一在 list 中进行分组，目前表达式一只支持一个属性
                Action<int, T, object> getValue = (idx, srcObj, value) =>
                {
                    // Items are grouped by the string form of the grouping value. Values
                    // "A","B","A","C","B" give three lists: items 0 and 2, items 1 and 4, and item
                    // 3. Items whose context is null or whose grouping expression fails end up in
                    // no group.
                    string ret = value.Object2String();
                    if (!groupDataColMap.ContainsKey(ret))
                        groupDataColMap[ret] = new List<T>();
                    groupDataColMap[ret].Add(srcObj);
                };
                NCalcHelper<T> helper = new NCalcHelper<T>(InnerExpContextCreateFunc, getValue);
                // Errors from the grouping pass are copied from the inner helper's builder into
                // this one.
                helper.CalcDynamicExpression(expressionGroup.Key, collection);
                if (helper.ErrMsgBuilder.Length > 0)
                {
                    ErrMsgBuilder.AppendLine(helper.ErrMsgBuilder.ToString());
                }
            }

            Func<int, IList<T>, NExpContext> outerCreateCtxFunc = (idx, list) => NExpContextCreateFunc(list);
            // Group order follows the dictionary's enumeration, which is not guaranteed to match
            // insertion order.
            IList<IList<T>> groupList = groupDataColMap.Select(x => x.Value).ToList();

            for (int i = 0, cnt = expressionGroup.Value.Count; i < cnt; i++)
            {
                // The handler receives the sub-expression index i, not the group index. Capturing
                // the loop variable works here because the action only runs inside this
                // iteration's CalcDynamicExpression call.
                Action<int, IList<T>, object> act = (idx, list, value) => HandleExpValAct(i, list, value);
                NCalcHelper<IList<T>> outerHelper = new NCalcHelper<IList<T>>(outerCreateCtxFunc, act);
                outerHelper.CalcDynamicExpression(expressionGroup.Value[i], groupList);
                if (outerHelper.ErrMsgBuilder.Length > 0)
                {
                    ErrMsgBuilder.AppendLine(outerHelper.ErrMsgBuilder.ToString());
                }
            }
        }
    }
}
