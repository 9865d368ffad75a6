/*
 * Tree node for a named parameter; Accept lets the visitor handle it, then stores the visitor's
 * Result as this node's ExpressionResult.
 */
using System;

namespace Kingdee.BOS.SyveDor.Expressions
{
    public class ParameterExpression : BaseExpression
    {
        public ParameterExpression(string name)
        {
            this.Name = name;
        }
        /// <summary>
        /// 属性名
        /// </summary>
        public String Name { get; set; }
        public override void Accept(ExpressionVisitor visitor)
        {
            visitor.Visit(this);
            this.ExpressionResult = visitor.Result;
        }
    }
}
