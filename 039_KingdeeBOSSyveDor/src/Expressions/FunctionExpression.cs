/*
 * Function call node built by BaseExpression.Create, holding the function name and its argument
 * nodes. ParamerValue, FunctionKey and FunctionString each create a new ExpressionEvaluator on
 * every access. They evaluate every argument again and turn each result into a string, with
 * Convert.ToString giving "" for null.
 */
using System;
using System.Collections.Generic;
using System.Text;


namespace Kingdee.BOS.SyveDor.Expressions
{
    [Serializable]
    public class FunctionExpression : BaseExpression
    {
        public FunctionExpression(string identifier, List<BaseExpression> expressions)
        {
            // TrimEnd removes all trailing '(' characters, so a token text of "SUM(" gives the
            // Name "SUM".
            Name = identifier.TrimEnd('(');
            Expressions = expressions;
        }


        public string Name { get; set; }


        public List<BaseExpression> Expressions { get; set; }

        public override void Accept(ExpressionVisitor visitor)
        {
            visitor.Visit(this);
            ExpressionResult = visitor.Result;


        }
        /// <summary>
        /// 参数值
        /// </summary>
        public IList<string> ParamerValue
        {
            get
            {
                IList<string> list = new List<string>();
                ExpressionVisitor evaluator = new ExpressionEvaluator();
                for (int i = 0; i < this.Expressions.Count; i++)
                {
                    list.Add(Convert.ToString(evaluator.Evaluate(this.Expressions[i])));
                }
                return list;
            }
        }

        /// <summary>
        /// Each argument's string value is trimmed and followed by "__", so the values "a" and " b
        /// " give "a__b__"; the key leaves out Name, and no arguments give "".
        /// </summary>
        public string FunctionKey
        {
            get
            {
                StringBuilder strKey = new StringBuilder();
                ExpressionVisitor evaluator = new ExpressionEvaluator();
                for (int i = 0; i < this.Expressions.Count; i++)
                {
                    strKey.Append(Convert.ToString(evaluator.Evaluate(this.Expressions[i])).Trim() + "__");
                }
                return strKey.ToString();
            }
        }
        /// <summary>
        /// 函数字符
        /// </summary>
        public string FunctionString
        {
            // Untrimmed argument values are wrapped in quotes after the name, so SUM with values 1
            // and 2 gives SUM("1","2"), and no arguments give SUM("").
            get
            {
                return string.Format("{0}(\"{1}\")", Name, string.Join("\",\"",ParamerValue));
            }
        }
    }
}
