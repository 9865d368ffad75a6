/*
 * Finds the variable names an expression text uses by asking a lazily created default evaluator. A
 * blank text gives an empty collection without creating the evaluator.
 */
using System.Collections.ObjectModel;

namespace Kingdee.BOS.Scripting
{
    /// <summary>
    /// 表达式中引用的变量
    /// </summary>
    public partial class Expression
    {
        /// <summary>
        /// Created once per process on first use, through the same factory and configuration as
        /// other evaluators.
        /// </summary>
        private static readonly System.Lazy<IExpressionEvaluator> NameEvaluator = new System.Lazy<IExpressionEvaluator>(ExpressionFactory.Create);

        /// <summary>
        /// 表达式文本中引用的变量名（内置函数除外），用缺省的表达式计算器分析
        /// </summary>
        public static Collection<string> LookupVariables(string expressionText)
        {
            Collection<string> names = new Collection<string>();
            if (string.IsNullOrWhiteSpace(expressionText))
            {
                return names;
            }
            // The evaluator's name list is copied in the order it gives.
            foreach (string name in NameEvaluator.Value.GetNameExpression(new Expression(expressionText)))
            {
                names.Add(name);
            }
            return names;
        }
    }
}
