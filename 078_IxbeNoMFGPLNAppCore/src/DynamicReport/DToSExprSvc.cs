/*
 * Evaluates arithmetic expressions, either as given or after replacing field keys with numeric
 * values read from a detail row. GetRealExpression parses the model expression with
 * SyntaxAnalyseUtil and takes its RealExpression text and its name nodes. It then replaces each
 * name with the value that GetFieldValue formats from the matching decimal field of the detail.
 * The resulting string goes to the engine chosen in the constructor, which is a
 * ReversePolishExpression unless another engine is supplied.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.ENG.ProductModel.Expression;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Expression;
using IxbeNo.Core.MFG.Expression.SyntaxAnalyse;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport
{
    /// <summary>
    /// 需求到供应表达式服务
    /// </summary>
    public class DToSExprSvc
    {
        /// <summary>
        /// Set only in the constructors and never null afterwards, so both Execute overloads can
        /// call it without checks.
        /// </summary>
        private IExpression expressionEngine;

        /// <summary>
        /// ctor
        /// </summary>
        public DToSExprSvc()
        {
            expressionEngine = new ReversePolishExpression();
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="expsEngine"></param>
        public DToSExprSvc(IExpression expsEngine)
        {
            // A null engine falls back to the reverse polish engine rather than failing later
            // inside Execute.
            if (expsEngine == null)
            {
                expressionEngine = new ReversePolishExpression();
            }
            else
            {
                expressionEngine = expsEngine;
            }
        }

        /// <summary>
        /// 表达式计算引擎
        /// </summary>
        public IExpression ExpressionEngin => expressionEngine;
        /// <summary>
        /// 执行表达式
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        public object Execute(string expression)
        {
            return expressionEngine.Execute(expression);
        }

        /// <summary>
        /// 执行表达式，包含变量替换
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="businessInfo"></param>
        /// <param name="detail"></param>
        /// <returns></returns>
        public object Execute(AbstractModelExpression expression, BusinessInfo businessInfo, DynamicObject detail)
        {
            // Substitution must run first, so the engine only ever sees numbers and operators,
            // never field keys.
            string realExpression = GetRealExpression(expression, businessInfo, detail);
            return expressionEngine.Execute(realExpression);
        }

        /// <summary>
        /// 获取真实的字段表达式
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="businessInfo"></param>
        /// <param name="detail"></param>
        /// <returns></returns>
        private string GetRealExpression(AbstractModelExpression expression, BusinessInfo businessInfo, DynamicObject detail)
        {
            ExpressionWalker expressionWalker = SyntaxAnalyseUtil.AnalyseSyntax(expression.Expression);

            string expr = expressionWalker.RealExpression;
            if (!ListUtils.IsEmpty(expressionWalker.NameNodes))
            {
                // Longer names are replaced first so that a key which is the prefix of another
                // cannot damage it. With keys FQty and FQtyA, replacing FQty first with 12 would
                // turn FQtyA into 12A.
                List<string> nameNodes = expressionWalker.NameNodes.OrderByDescending(o => o.Length).ToList();

                foreach (string fieldKey in nameNodes)
                {
                    string fieldValue = GetFieldValue(fieldKey, businessInfo, detail);
                    // This is a plain text replace of every occurrence, not a token-aware one.
                    expr = expr.Replace(fieldKey, fieldValue);
                }
            }
            return expr;
        }
        private string GetFieldValue(string fielKey, BusinessInfo businessInfo, DynamicObject detail)
        {
            // A key with no matching field in businessInfo keeps this empty value and is removed
            // from the expression text.
            String fieldVal = String.Empty;
            Field field = businessInfo.GetField(fielKey);
            if (field != null)
            {
                // Only decimal fields are accepted; any other field type stops evaluation with a
                // business exception.
                if (field is DecimalField)
                {
                    // A missing value on the detail row counts as zero.
                    decimal fieldValue = detail.GetDynamicValue<decimal>(field.PropertyName, decimal.Zero);
                    if (fieldValue < decimal.Zero)
                    {
                        // Negative values are wrapped in parentheses, so with b = -2.5 the text
                        // a-b becomes a-(-2.5) instead of a--2.5.
                        fieldVal = string.Format("({0})", fieldValue.ToString("0.##########"));
                    }
                    else
                    {
                        // The format keeps up to ten decimals and drops trailing zeros, so 3.50
                        // becomes 3.5 and 4.00 becomes 4.
                        fieldVal = fieldValue.ToString("0.##########");
                    }
                }
                else
                { throw new KDBusinessException("DToSExpr", $"Only numerical fields are supported.{field.Key} is invalid"); }
            }
            return fieldVal;
        }
    }
}
