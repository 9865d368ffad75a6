/*
 * Computes the value of a BaseExpression tree by visiting it. Each Visit overload leaves its value
 * in the inherited Result, so a parent node evaluates a child and reads Result before evaluating
 * the next child. Literals become int, long, decimal or string, and arithmetic runs in decimal.
 * References come from the References dictionary, falling back to a sheet data model stored in
 * CallContext. Parameters come from the EvaluateParameter handlers. Functions are looked up in
 * FunctionProvider and receive this evaluator so they can evaluate their own arguments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Kingdee.BOS.SyveDor.Interfaces;
using Kingdee.BOS.MeldaRo.Util;

namespace Kingdee.BOS.SyveDor.Expressions
{
    using FarPoint.Win.Spread.Model;
    using System.Runtime.Remoting.Messaging;

    public class ExpressionEvaluator : ExpressionVisitor
    {
        /// <summary>
        /// The decimal separator is set to ".", so literals such as 1.5 parse the same whatever the
        /// thread culture.
        /// </summary>
        readonly NumberFormatInfo _numberFormatInfo;

        public ExpressionEvaluator()
        {
            // Starts empty so a standalone evaluator works; Expression.Evaluate replaces it with
            // its own dictionary.
            References = new System.Collections.Generic.Dictionary<string, object>();
            _numberFormatInfo = new NumberFormatInfo();
            _numberFormatInfo.NumberDecimalSeparator = ".";
        }
        public IDictionary<string, object> References { get; set; }
        public IFunctionProvider FunctionProvider { get; set; }


        public override object Evaluate(BaseExpression expression)
        {
            expression.Accept(this);
            return Result;
        }

        /// <summary>
        /// The catch-all overload throws, so every node type needs its own override or evaluation
        /// stops here.
        /// </summary>
        public override void Visit(BaseExpression expression)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Both sides are evaluated, left first, before the operator is applied. As a result And
        /// and Or do not short-circuit: a right operand that throws fails the whole expression even
        /// when the left side already decides the answer.
        /// </summary>
        public override void Visit(BinaryExpression expression)
        {
            expression.LeftExpression.Accept(this);
            var left = Result;

            expression.RightExpression.Accept(this);
            var right = Result;

            // Arithmetic runs in decimal and Pow in double; comparisons convert the right operand
            // to the left operand's runtime type. A null on either side, such as a blank cell, is
            // compared as is, and Comparer.Default puts it below any value.
            switch (expression.Type)
            {
                case BinaryExpressionType.And:
                    Result = Convert.ToBoolean(left) && Convert.ToBoolean(right);
                    break;
                case BinaryExpressionType.Or:
                    Result = Convert.ToBoolean(left) || Convert.ToBoolean(right);
                    break;
                // Convert.ToDecimal turns null into 0, so a blank operand counts as zero in
                // arithmetic. Dividing by it, here or in Modulo, throws DivideByZeroException.
                case BinaryExpressionType.Div:
                    Result = Convert.ToDecimal(left) / Convert.ToDecimal(right);
                    break;
                // When left is a decimal, both sides are rounded to len places before comparing.
                // len is the smaller of the two counts of characters from the "." to the end of
                // the text. For example, 2.50m gives 4-1=3 and 2.5m gives 3-1=2, so len is 2 and
                // both round to 2.50, which is equal. Any exception in this branch, such as a null
                // right operand, makes the result false.
                case BinaryExpressionType.Equal:
                    Type t=left?.GetType();
                    int len=0;
                    if (t?.Name == "Decimal")
                    {
                        try
                        {
                            int llen = left.ToString().Length-left.ToString().IndexOf(".");
                            int rlen = right.ToString().Length - right.ToString().IndexOf(".");
                            len = Math.Min(llen, rlen);
                            decimal ldecimal = MathUtil.Round(Convert.ToDecimal(left), len);
                            decimal rdecimal = MathUtil.Round(Convert.ToDecimal(right), len);
                            Result = ldecimal == rdecimal;
                        }
                        catch (Exception ex)
                        {
                            Result =false;
                        }
                    }
                    else
                    {
                        // Right is first converted to left's runtime type, so int 5 equals string
                        // "5". A conversion that fails throws out of the evaluator.
                        Result = Comparer.Default.Compare(left, left == null || right == null ? right : Convert.ChangeType(right, left.GetType())) == 0;
                    }
                    break;
                    
                case BinaryExpressionType.Greater:
                    Result = Comparer.Default.Compare(left, left == null || right == null ? right : Convert.ChangeType(right, left.GetType())) > 0;
                    break;
                case BinaryExpressionType.GreaterOrEqual:
                    Result = Comparer.Default.Compare(left, left == null || right == null ? right : Convert.ChangeType(right,  left.GetType())) >= 0;
                    break;
                case BinaryExpressionType.Lesser:
                    Result = Comparer.Default.Compare(left, left == null || right == null ? right : Convert.ChangeType(right,  left.GetType())) < 0;
                    break;
                case BinaryExpressionType.LesserOrEqual:
                    Result = Comparer.Default.Compare(left, left == null || right == null ? right : Convert.ChangeType(right, left.GetType())) <= 0;
                    break;
                case BinaryExpressionType.Minus:
                    Result = Convert.ToDecimal(left) - Convert.ToDecimal(right);
                    break;
                case BinaryExpressionType.Modulo:
                    Result = Convert.ToDecimal(left) % Convert.ToDecimal(right);
                    break;
                case BinaryExpressionType.NotEqual:
                    Result = !(Comparer.Default.Compare(left, left == null || right == null ? right : Convert.ChangeType(right,  left.GetType())) == 0);
                    break;
                case BinaryExpressionType.Plus:
                    Result = Convert.ToDecimal(left) + Convert.ToDecimal(right);
                    break;
                case BinaryExpressionType.Times:
                    Result = Convert.ToDecimal(left) * Convert.ToDecimal(right);
                    break;
                case BinaryExpressionType.Pow:
                    // Pow yields a double, unlike the other arithmetic operators, which yield
                    // decimal.
                    Result = Math.Pow(Convert.ToDouble(left), Convert.ToDouble(right));
                    break;
                case BinaryExpressionType.Concat:
                    // Convert.ToString turns null into an empty string, so a blank operand adds
                    // nothing to the joined text.
                    Result = Convert.ToString(left)+Convert.ToString(right);
                    break;
            }
        }

        /// <summary>
        /// The operand's Result is replaced in place. Because Convert.ToBoolean and
        /// Convert.ToDecimal treat null as false and 0, Not of a blank gives true and Negate of a
        /// blank gives 0.
        /// </summary>
        public override void Visit(UnaryExpression expression)
        {
            expression.Expression.Accept(this);

            switch (expression.Type)
            {
                case UnaryExpressionType.Not:
                    Result = !Convert.ToBoolean(Result);
                    break;
                case UnaryExpressionType.Negate:
                    Result = -Convert.ToDecimal(Result);
                    break;
            }
        }

        public override void Visit(ValueExpression expression)
        {
            switch (expression.ExpressionType)
            {
                case ValueExpressionType.Float:
                    Result = decimal.Parse(expression.Text, _numberFormatInfo);
                    break;
                // Integer literals take the narrowest type that fits. "42" gives int; "3000000000"
                // exceeds int.MaxValue and gives long; anything beyond long falls through to
                // decimal.
                case ValueExpressionType.Integer:
                    int intValue = 0;
                    long longValue = 0;
                    if (int.TryParse(expression.Text, out intValue))
                    {
                        Result = intValue;
                    }
                    else if (long.TryParse(expression.Text, out longValue))
                    {
                        Result = longValue;
                    }
                    else
                    {
                        Result = decimal.Parse(expression.Text, _numberFormatInfo);
                    }
                    break;
                case ValueExpressionType.String:
                    // Trim strips all leading and trailing double quotes, not just one pair.
                    Result = expression.Text.Trim( new Char[]{'"'});
                    break;
                case ValueExpressionType.Percentage:
                    // "15%" becomes 15 / 100 = 0.15 as a decimal, parsed with _numberFormatInfo
                    // like the other literals.
                    Result = (decimal.Parse(expression.Text.TrimEnd(new Char[]{'%'}), _numberFormatInfo)/100);
                    break;
            }

        }

        /// <summary>
        /// Functions receive their argument nodes unevaluated, together with this evaluator, so
        /// each function decides which arguments to evaluate and in what order.
        /// </summary>
        public override void Visit(FunctionExpression functionExpression)
        {
            if (FunctionProvider != null)
            {
                IFunctionInfo function = null;
                // An unregistered name, or no provider at all, stops evaluation with
                // ArgumentException.
                if (FunctionProvider.Functions.TryGetValue(functionExpression.Name, out function))
                {
                    Result = function.Evaluate(functionExpression.Expressions, this);
                    return;
                }
            }
            throw new ArgumentException("Function not defined", functionExpression.Name);
        }



        #region ExpressionVisitor Members

        /// <summary>
        /// A miss in References leaves result null, and only then is the sheet model from
        /// CallContext consulted. The name is converted by Tools.ConvertA1ToNumber, and its first
        /// two numbers, each reduced by one, are used as zero-based indexes. With no model, or a
        /// conversion shorter than two numbers, the reference evaluates to null.
        /// </summary>
        public override void Visit(ReferenceExpression referenceExpression)
        {
            object result;
            if (!References.TryGetValue(referenceExpression.Name, out result))
            {
                var dataModel = CallContext.GetData("SheetDataModelForReferenceExpression") as DefaultSheetDataModel;
                if (dataModel != null)
                {
                    int[] indexes = Tools.ConvertA1ToNumber(referenceExpression.Name);
                    if (indexes.Length >= 2)
                    {
                        result = dataModel.GetValue(indexes[0] - 1, indexes[1] - 1);
                        // Non-empty string cell values are trimmed; other values pass through
                        // unchanged.
                        if(!ObjectUtils.IsNullOrEmpty(result))
                        {
                            if(result is string)
                            {
                                result=result.ToString().Trim();
                            }
                        }
                    }
                }
            }
            Result = result;
        }

        /// <summary>
        /// Handlers fill args.Result, and a null result counts as undefined. A parameter can
        /// therefore never evaluate to null.
        /// </summary>
        public override void Visit(ParameterExpression parameterExpression)
        {
            ParameterArgs args = new ParameterArgs();
            OnEvaluateParameter(parameterExpression.Name, args);
            if (args.Result == null)
            {
                throw new ArgumentException("Parameter not defined", parameterExpression.Name);
            }
            Result = args.Result;
        }

        #endregion ExpressionVisitor Members

    }
}
