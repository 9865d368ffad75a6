/*
 * Node holding an operator type and its left and right operands, built by BaseExpression.Create
 * from the first two children of an operator token.
 */
using System;

namespace Kingdee.BOS.SyveDor.Expressions
{
    public class BinaryExpression : BaseExpression
    {
        public BinaryExpression(BinaryExpressionType type, BaseExpression leftExpression, BaseExpression rightExpression)
        {
            Type = type;
            LeftExpression = leftExpression;
            RightExpression = rightExpression;
        }



        public BaseExpression LeftExpression { get; set; }

        public BaseExpression RightExpression { get; set; }

        public BinaryExpressionType Type { get; set; }

        /// <summary>
        /// Overridden so that `this` has static type BinaryExpression and Visit(BinaryExpression)
        /// is chosen; the visitor's Result is then stored.
        /// </summary>
        public override void Accept(ExpressionVisitor visitor)
        {
            visitor.Visit(this);
            ExpressionResult = visitor.Result;
        }

    }
}
