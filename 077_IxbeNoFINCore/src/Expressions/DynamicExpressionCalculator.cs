/*
 * Evaluates a formula written with form field keys against one data object, plugging into the
 * function-calculator base class through EvaluateExpression. SetExpressContext must be called
 * first to supply the BusinessInfo, the data object and the formula whose variables are collected.
 * On each evaluation, GetVarContext reads every variable's value for the base class's current Row.
 * EvalCommon then substitutes those values into the expression text and runs the result through
 * the script interpreter.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.Expression;
using Kingdee.BOS.Core.DynamicForm.Function;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Expression;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Script;

namespace IxbeNo.FIN.Core.Expressions
{
    /// <summary>
    /// 动态表单属性表达式计算
    /// </summary>
    public class DynamicExpressionCalculator : FunctionExpressionCalculator
    {
        /// <summary>
        /// 表达式
        /// </summary>
        public string Expression { get; private set; }

        /// <summary>
        /// 设置上下文和表达式
        /// </summary>
        /// <param name="formMetadata"></param>
        /// <param name="dynamicObject"></param>
        /// <param name="strExpress"></param>
        public void SetExpressContext(FormMetadata formMetadata, DynamicObject dynamicObject, string strExpress)
        {
            this.BusinessInfo = formMetadata.BusinessInfo;
            this.ObjectValue = dynamicObject;
            this.Expression = strExpress;
        }
        /// <summary>
        /// 计算
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        private object EvalCommon(string expression, Dictionary<string, object> context)
        {
            // String constants are returned unchanged, without parsing or substitution.
            if (ExpressionUtil.IsStringConstant(expression)) { return expression; }
            if (context == null) { context = new Dictionary<string, object>(); }

            var parser = ExpressionParser.getInstance();
            var isExpression = parser.isExpression(expression);
            // Text the parser does not recognise as an expression yields null rather than an
            // error.
            if (!isExpression) { return null; }
            var ptn = expression;
            // Variables are swapped by plain text replacement, longest key first, so a key that
            // is a substring of another key does not corrupt the longer name.
            foreach (var item in context.OrderByDescending(x => x.Key.Length)) { ptn = ptn.Replace(item.Key, System.Convert.ToString(item.Value)); }
            {
                // The interpreter sees only literal text after substitution, with each value
                // inserted in its Convert.ToString form; for example, Qty 3 and Price 2.5 turn
                // "Qty*Price" into "3*2.5".
                var interpreter = new Interpreter();
                return interpreter.eval(ptn, null);
            }
        }
        /// <summary>
        /// 获取计算的值环境
        /// </summary>
        /// <param name="strExpress"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        private Dictionary<string, object> GetVarContext(string strExpress, int row)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            ExpressionParser parser = ExpressionParser.getInstance();
            // Variables are taken from the stored Expression, not from the text passed to
            // EvaluateExpression, so both must mention the same fields.
            string[] varArray = parser.SplitVariables(strExpress);
            foreach (string text in varArray)
            {
                Field fld = this.BusinessInfo.GetField(text);
                if (fld == null)
                {
                    // A name that is not a field maps to itself, so substitution leaves it as
                    // written.
                    dictionary.AddWithoutExists(text, text);

                }
                else
                {
                    object val = null;
                    // Header values come from the object itself; for entry fields, the entry
                    // collection is fetched and the current row is read by property name.
                    if (fld.Entity is HeadEntity)
                    {
                        val = fld.GetFieldValue(this.ObjectValue);
                    }
                    else
                    {
                        DynamicObjectCollection entryCol = (DynamicObjectCollection)fld.Entity.DynamicProperty.GetValue(this.ObjectValue);
                        val = entryCol[row][fld.PropertyName];
                    }
                    dictionary.AddWithoutExists(text, val);
                }

            }
            return dictionary;
        }
        /// <summary>
        /// 计算表达式的值
        /// </summary>
        /// <param name="expr"></param>
        /// <returns></returns>
        protected override object EvaluateExpression(string expr)
        {
            // The variable context is rebuilt on every call, so it always follows the current Row.
            Dictionary<string, object> curVarContext = this.GetVarContext(this.Expression, this.Row);
            return EvalCommon(expr, curVarContext);
        }
    }
}
