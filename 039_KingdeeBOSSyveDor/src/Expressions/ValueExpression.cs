/*
 * Represents a value node in an expression tree, keeping its source text and value type and taking
 * part in visitor traversal.
 */
using Kingdee.BOS.SyveDor.Expressions;
using Kingdee.BOS.SyveDor.Expressions.ValidateParam;

namespace Kingdee.BOS.SyveDor.Expressions
{
    /// <summary>
    /// 值表达式
    /// </summary>
    public class ValueExpression : BaseExpression
    {
        public ValueExpression(string text, ValueExpressionType expressionType)
        {
            this.Text = text;
            this.ExpressionType = expressionType;
        }

        /// <summary>
        /// 表达式文本
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 表达式类型
        /// </summary>
        public ValueExpressionType ExpressionType { get; set; }

        /// <summary>
        /// The visitor's Result is read only after Visit returns, so ExpressionResult takes the
        /// value produced for this node rather than an earlier one.
        /// </summary>
        public override void Accept(ExpressionVisitor visitor)
        {
            visitor.Visit(this);
            this.ExpressionResult = visitor.Result;
        }
    
     }
}
