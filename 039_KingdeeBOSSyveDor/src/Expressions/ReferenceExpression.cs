/*
 * Tree node for one cell reference such as A1 or Sheet1!A1. Accept lets the visitor handle the
 * node, then copies visitor.Result into ExpressionResult.
 */
using System;

namespace Kingdee.BOS.SyveDor.Expressions
{
    public class ReferenceExpression : BaseExpression
    {
        /// <summary>
        /// 单元格引用表达式构造函数
        /// </summary>
        /// <param name="name">单元格引用名称</param>
        public ReferenceExpression(string name)
        {
            this.Name = name;           
        }

        /// <summary>
        /// 单元格引用名称
        /// 如：A1， Sheet1!A1
        /// </summary>
        public String Name { get; set; }
      
        public override void Accept(ExpressionVisitor visitor)
        {
            visitor.Visit(this);
            this.ExpressionResult = visitor.Result;
        }
    }
}
