/*
 * Runs formula scripts through one shared expression evaluator, which is created on first use and
 * then reused by every provider instance. Excute prepares the base class's context, clears
 * CalcResult, runs the script against that context and returns the results. Check only parses the
 * script.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Formula
{
    /// <summary>
    /// 以Python表达式计算器执行公式：公式中的项和私有变量从上下文读取，赋值结果收集在CalcResult中返回
    /// </summary>
    internal class IronPythonFormulaProvider : AbstractFormulaParserProvider
    {
        private static readonly Lazy<Kingdee.BOS.Scripting.IExpressionEvaluator> Evaluator =
            new Lazy<Kingdee.BOS.Scripting.IExpressionEvaluator>(Kingdee.BOS.Scripting.ExpressionFactory.Create);

        public static IronPythonFormulaProvider Create()
        {
            return new IronPythonFormulaProvider();
        }

        public override Dictionary<string, object> Excute(string script)
        {
            this.InitContext();
            this.CalcResult.Clear();
            Evaluator.Value.Run(new Kingdee.BOS.Scripting.Expression(script, Kingdee.BOS.Scripting.ExpressionKind.Script), this.Context);
            // Returning a copy means a later run, which clears CalcResult first, does not change a
            // dictionary that was already handed out.
            return new Dictionary<string, object>(this.CalcResult);
        }

        /// <summary>
        /// 语法检查：通过时为null，否则为错误信息
        /// </summary>
        public override string Check(string script)
        {
            string error;
            return Evaluator.Value.CheckGrammer(new Kingdee.BOS.Scripting.Expression(script, Kingdee.BOS.Scripting.ExpressionKind.Script), out error) ? null : error;
        }
    }
}
