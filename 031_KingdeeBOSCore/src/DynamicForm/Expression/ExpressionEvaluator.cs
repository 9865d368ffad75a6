/*
 * Evaluates a form expression string to a value. First, extended comparison sub-expressions are
 * rewritten into boolean placeholders. Then function calls, bracketed field or property references
 * and date literals are replaced by temporary variables held in a dictionary, and the rewritten
 * text is handed to the script Interpreter. Function calls go through the inherited
 * EvaluateFunction, and the function objects read back into this evaluator as their parameter
 * provider. Evaluate copies ValueType into dataType and coerces the result to it. Set Expression,
 * ValueType, Model and Row before calling Evaluate.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Expression;
using Kingdee.BOS.Util;
using Kingdee.BOS.Script;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Core.DynamicForm.Function;

namespace Kingdee.BOS.Core.DynamicForm.Expression
{
    public class ExpressionEvaluator : FunctionExpressionCalculator
    {
        /// <summary>
        /// Cleared by Evaluate when extended comparisons are present. While true, a lone function
        /// or field returns its raw value instead of the value passed through EvalForObjectValue.
        /// </summary>
        bool isSingleFuncOrField = true;

        public string FuncValue { get; set; }
        public Type ValueType { get; set; }
        public Field CalcField { get; set; }
        public string Expression
        {
            get;
            set;
        }

        /// <summary>
        /// Evaluates one extended comparison, which the parser splits into left operand, operator
        /// and right operand. Both operands go through EvalCommon, a double-quoted right operand
        /// loses its quotes, and DoRealCompare compares the two with string as the compare type.
        /// </summary>
        private object EvalExtOperExpressioni(string expression)
        {
            var instance = ExpressionParser.getInstance();
            //判断表达式是否符合 !@BDH.A$B like '%A$B%'
            //  val = @BDH.A$B; vals[1] = like; vals[2]='%A$B%';
            string[] vals = instance.splitOperatorAndVar(expression);
            string operatorStr = vals[1];
            object result = null;

            result = EvalCommon(vals[0], null);
                
            if (result == null)
            {
                // A null left value makes the comparison false without evaluating the right side.
                return false;
            }

            Type type = typeof(string);
            bool ret = false;

            object tarResult = EvalCommon(vals[2], null);
            if (tarResult is String)
            {
                // Only double-quoted constants are unwrapped here; single-quoted text was already
                // returned verbatim by EvalCommon.
                tarResult = ProcessStringConstant((String)tarResult);
            }

            ret = ValidationUtils.DoRealCompare(result, tarResult, operatorStr, type, null);

            return ret;
        }

        private string ProcessStringConstant(string str)
        {
            if (ExpressionUtil.IsStringConstant(str))
                return ExpressionUtil.RemoveFormatSymbol(str);
            return str;
        }

        /// <summary>
        /// 计算表达式的值
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        public object Evaluate()
        {
            ExpressionParser instance = ExpressionParser.getInstance();
            Dictionary<string, object> localVars = new Dictionary<string, object>();
            this.dataType = this.ValueType;

            string retExpression = Expression;

            // Each extended comparison is evaluated on its own. Its text, in the form returned by
            // CastRegular, is replaced in the expression by __inExpr_i, which is bound to the
            // boolean result, so the final evaluation sees a plain boolean variable.
            string[] exprCompareOperatorExps = instance.splitExtCompareOperator(this.Expression);

            if (exprCompareOperatorExps.Length > 0)
            {
                isSingleFuncOrField = false;
                for (int i = 0; i < exprCompareOperatorExps.Length; i++)
                {
                    bool result = (bool)EvalExtOperExpressioni(exprCompareOperatorExps[i]);
                    string key = "__inExpr_" + i;

                    retExpression = retExpression.Replace(instance.CastRegular(exprCompareOperatorExps[i]), key);

                    // Each index gives a distinct key, so Add does not collide here.
                    localVars.Add(key, result);
                }

            }

            // localVars becomes the context, so EvalCommon adds its __function_, field and
            // __datetime_ variables next to the __inExpr_ ones.
            object ret = EvalCommon(retExpression, localVars);

            // Coercion is skipped for null results and when the requested type is missing, Enum or
            // object. Example: with ValueType decimal, an Int32 result 5 becomes 5m.
            if (ret != null && this.dataType != null
                && this.dataType != typeof(Enum) && this.dataType != typeof(Object))
            {
                if (ret.GetType() != dataType)
                {
                    try
                    {
                        ret = Convert.ChangeType(ret, dataType);
                    }
                    catch
                    {
                        // If ChangeType fails, the uncoerced value is returned instead of an
                        // exception.
                        return ret;
                    }
                }
            }

            return ret;
        }

        

        /// <summary>
        /// Text wrapped in single quotes is returned untouched. If the parser finds neither a
        /// dynamic expression nor any function, the text itself is the value.
        /// </summary>
        private object EvalCommon(string expression, Dictionary<string, object> context)
        {
            if (ExpressionUtil.IsSqlText(expression))
            {
                return expression;
            }

            if (context == null)
            {
                context = new Dictionary<string, object>();
            }

            ExpressionParser @instance = ExpressionParser.getInstance();
            // 分析该表达式是否需要后续过程
            bool isDynProcessExpression = @instance.isExpression(expression);
            String[] funs = @instance.ParseFunctions(expression);
            Object indicatorValue = null;

            if (!isDynProcessExpression && funs.Length == 0)
            {
                return expression;
            }
            // Each function call is evaluated once, and every occurrence of its text is replaced
            // by __function_i. indicatorValue keeps the raw result, while the context receives it
            // after EvalForObjectValue, which turns a DynamicObject into null unless the requested
            // type is object.
            for (int i = 0; i < funs.Length; i++)
            {
                String funcValue = funs[i];
                Object functionValue = this.EvaluateFunction(funcValue);
                String prop = @instance.ParsePropertyAfterFunction(funcValue);
                // 记录函数属性值
                indicatorValue = functionValue;
                functionValue = EvalForObjectValue(functionValue);
                /* 用临时变量替代函数表达式,并将值存入被替代的参数列表中 */
                string key = "__function_" + i;
                expression = expression.Replace(funcValue, key);

                context.Add(key, functionValue);
            }
            /* 如果只有一个函数值 __function0, 则直接返回*/
            if (expression.Equals("__function_0"))
            {
                // A lone function call: return the raw value when isSingleFuncOrField is set,
                // otherwise the filtered value stored in the context.
                if (isSingleFuncOrField)
                    return indicatorValue;
                return context["__function_0"];
            }

            /* 分割${model}, 如果满足${model}格式,
             * 则将其转移为临时变量后再Eval,
             * 然后将计算后的值赋予临时变量
             */
            string[] vars = @instance.splitBracesVariables(expression);

            // Only tokens delimited as [..] fields or {..} properties are resolved, through the
            // model at the current Row; other tokens from the split stay in the text.
            for (int i = 0; i < vars.Length; i++)
            {
                String variableName = null;
                Object value = null;
                if (ExpressionUtil.IsFieldName(vars[i]) || ExpressionUtil.IsPropertyName(vars[i]))
                {
                    variableName = ExpressionUtil.RemoveFormatSymbol(vars[i]);
                    value = ExpressionUtil.SearchVariableValue(this.Model, variableName, this.ObjectValue, this.Row, isDynProcessExpression);

                    indicatorValue = value;
                    value = EvalForObjectValue(value);

                    // Replaces every dot with an underscore before the
                    // name is used as an interpreter variable.
                    variableName = variableName.Replace(".", "_");
                    // If the split returns the same token twice, Add throws on the second
                    // occurrence.
                    context.Add(variableName, value);
                    expression = expression.Replace(vars[i], variableName);
                }
            }
            // This compares the rewritten variable name with the rewritten expression, so
            // it matches when the expression is a single field.
            if (vars.Length == 1 && expression.Equals(ExpressionUtil.RemoveFormatSymbol(vars[0]).Replace(".", "_")))
            {
                // Example: [Entry.Qty] is rewritten to Entry_Qty. If the whole expression is now
                // Entry_Qty, the value is returned directly without running the interpreter.
                if (isSingleFuncOrField)
                    return indicatorValue;
                return context[expression];
            }
            /* 分割日期型字符串 */
            String[] dateTimes = @instance.ParseDateTimes(expression);
            try
            {
                // Each date literal is stripped of its delimiters, converted to DateTime by
                // Convert.ChangeType under the current culture, and bound to __datetime_i. A
                // literal that cannot be parsed throws a FormatException, which the catch
                // rethrows.
                for (int i = 0; i < dateTimes.Length; i++)
                {
                    String temp = ExpressionUtil.RemoveFormatSymbol(dateTimes[i]);
                    /**
                                     * DateTime表达式,具体格式为#DateTime('yyyy-MM-dd HH:mm:ss')#，
                                     * DateTime的格式为ISO8601格式。
                                    */
                    Object date = Convert.ChangeType(temp, typeof(DateTime));
                    temp = "__datetime_" + i;
                    context.Add(temp, date);
                    expression = expression.Replace(instance.CastRegular(dateTimes[i]), temp);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // The rewritten text, with its placeholders bound in the context, is evaluated by a
            // new Interpreter on each call.
            Interpreter @in = new Interpreter();
            Object result = @in.eval(expression, context);
            return result;
        }

        /// <summary>
        /// Values other than DynamicObject pass through unchanged. A DynamicObject is kept only
        /// when the requested type is object; otherwise it becomes null.
        /// </summary>
        private object EvalForObjectValue(object value)
        {
            if (!(value is DynamicObject))
            {
                return value;
            }
            if (this.dataType != null && dataType == typeof(object))
            {
                return value;
            }
            return null;
        }

        /// <summary>
        /// Lets ProvideValue in the base class fall back to full expression evaluation with a fresh
        /// context.
        /// </summary>
        protected override object EvaluateExpression(string expr)
        {
            return EvalCommon(expr,null);
        }

        /// <summary>
        /// Set from ValueType at the start of Evaluate and read by EvalForObjectValue, so calls
        /// through EvaluateExpression before any Evaluate see null.
        /// </summary>
        private Type dataType;
    }
}
