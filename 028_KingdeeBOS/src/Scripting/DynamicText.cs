/*
 * Fills each "{expression}" in a text with a value from the context. A name the context knows is
 * used as it is; anything else goes to a shared, lazily created expression evaluator. The value is
 * then turned to text. Text outside the braces is kept as written.
 */
using System;
using System.Text.RegularExpressions;

namespace Kingdee.BOS.Scripting
{
    /// <summary>
    /// 带占位符的文本：每个"{表达式}"换成该表达式在上下文中的值（先取上下文中同名的值，
    /// 否则用表达式引擎计算），其余文字原样保留
    /// </summary>
    public class DynamicText
    {
        private static readonly Lazy<IExpressionEvaluator> Evaluator = new Lazy<IExpressionEvaluator>(ExpressionFactory.Create);

        private readonly string _text;

        public DynamicText(string text)
        {
            this._text = text;
        }

        /// <summary>
        /// 按上下文求出文本
        /// </summary>
        public string Parse(ExpressionContext context)
        {
            if (string.IsNullOrEmpty(this._text))
            {
                return this._text;
            }
            // The pattern matches a brace pair with no brace inside it: in "{{x}}" only "{x}" is
            // replaced and the outer braces stay. In "Sum {a + b} by {name}", with only name in
            // the context, "a + b" goes to the evaluator.
            return Regex.Replace(this._text, @"\{([^{}]+)\}", m =>
            {
                string expression = m.Groups[1].Value.Trim();
                object value;
                if (context == null || !context.TryGetValue(expression, out value))
                {
                    value = Evaluator.Value.Run(new Expression(expression, ExpressionKind.Expression), context);
                }
                // Convert.ToString turns a null value into an empty string, so the placeholder
                // then disappears.
                return Convert.ToString(value);
            });
        }
    }
}
