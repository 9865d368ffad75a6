/*
 * Tree node for a unary operator applied to one operand, such as -1. Accept lets the visitor
 * handle the node, then keeps the visitor's Result as ExpressionResult. ExpressionValidator reads
 * Type for its allow/forbid checks and recurses into Expression.
 */
using System;

namespace Kingdee.BOS.SyveDor.Expressions
{
    /// <summary>
    /// 一元运算表达式，如 -1
    /// </summary>
    public class UnaryExpression : BaseExpression
    {
        /// <summary>
        /// 一元运算表达式构造函数
        /// </summary>
        /// <param name="type"></param>
        /// <param name="expression"></param>
        public UnaryExpression(UnaryExpressionType type, BaseExpression expression)
        {            
                this.Type = type;          
                this.Expression = expression;
        }

        /// <summary>
        /// 表达式部分
        /// </summary>
        public BaseExpression Expression { get; set; }

        /// <summary>
        /// 一元运算符类型
        /// </summary>
        public UnaryExpressionType Type { get; set; }
        #region BaseExpression 成员
        public override void Accept(ExpressionVisitor visitor)
        {
            visitor.Visit(this);
            this.ExpressionResult = visitor.Result;
        }

        #endregion
    }
}
