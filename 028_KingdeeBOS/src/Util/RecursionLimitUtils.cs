/*
 * Guards recursive code by counting calls in a caller-owned integer passed by ref and throwing a
 * KDException once the count reaches a limit. The Action and Func overloads check and increment
 * the counter, then invoke the delegate. The third overload only checks and increments, for use at
 * the top of the recursive method itself.
 */
using Kingdee.BOS.Resource;
using System;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 系统中多处递归进行处理更新，需添加相应递归层级的限制
    /// </summary>
    public class RecursionLimitUtils
    {
        #region 执行Action或者Func
        /// <summary>
        /// 执行Action
        /// </summary>
        /// <param name="currDepth">当前递归层级</param>
        /// <param name="maxDepth">递归允许的次数</param>
        /// <param name="action">递归调用的方法委托</param>
        /// <param name="methodName">递归调用的方法名</param>
        /// <param name="param">方法参数</param>
        public static void Run(ref int currDepth, int maxDepth, Action action, string methodName = null, string param = null)
        {
            // Post-increment compares the old value, then bumps the counter even when the call is
            // refused. Nothing here decrements it, so it counts every pass through this guard:
            // starting from 0 with maxDepth 3, the first three calls run and the fourth throws.
            if (currDepth++ < maxDepth)
            {
                action();
                return;
            }

            // The localized message names the method, the limit and param; without methodName it
            // falls back to the delegate's method name.
            throw new KDException("BOS", string.Format(ResManager.LoadKDString("操作执行失败，当前操作中的递归调用方法{0}已超过{1}层限制，参数: {2}。",
                "00215190000007135",
                SubSystemType.BASE),
                    string.IsNullOrEmpty(methodName) ? action.Method.Name : methodName, maxDepth, param));
        }

        /// <summary>
        /// 执行Func
        /// </summary>
        /// <param name="currDepth">当前递归层级</param>
        /// <param name="maxDepth">递归允许的次数</param>
        /// <param name="func">递归调用的方法委托</param>
        /// <param name="methodName">递归调用的方法名</param>
        /// <param name="param">方法参数</param>
        /// <returns></returns>
        public static TResult Run<TResult>(ref int currDepth, int maxDepth, Func<TResult> func, string methodName = null, string param = null)
        {
            if (currDepth++ < maxDepth)
            {
                // The delegate's result is passed through unchanged; exceptions it throws
                // propagate to the caller.
                return func();
            }

            throw new KDException("BOS", string.Format(ResManager.LoadKDString("操作执行失败，当前操作中的递归调用方法{0}已超过{1}层限制，参数: {2}。",
                "00215190000007135",
                SubSystemType.BASE),
                    string.IsNullOrEmpty(methodName) ? func.Method.Name : methodName, maxDepth, param));
        }

        /// <summary>
        /// 检测递归位置
        /// </summary>
        /// <param name="currDepth">当前递归层级</param>
        /// <param name="maxDepth">递归允许的次数</param>
        /// <param name="methodName">递归调用的方法名</param>
        /// <param name="param">参数</param>
        public static void Run(ref int currDepth, int maxDepth, string methodName, string param = null)
        {
            // Same count as the delegate overloads, written as the opposite test: throws once the
            // value before the increment is at or above maxDepth.
            if (currDepth++ >= maxDepth)
            {
                throw new KDException("BOS", string.Format(ResManager.LoadKDString("操作执行失败，当前操作中的递归调用方法{0}已超过{1}层限制，参数: {2}。",
                    "00215190000007135",
                    SubSystemType.BASE),
                        methodName, maxDepth, param));
            }
        }

        #endregion
    }
}
