/*
 * Base for expression evaluators that also acts as the parameter provider for function objects.
 * EvaluateFunction builds a function through FunctionLoader, points its ParamValueProvider back at
 * this instance and calls Eval. The function then calls ProvideValue to resolve its parameters.
 * ProvideValue handles special keywords, bracketed temporary variables and GetFullPropetyName
 * calls itself, and hands anything else to the subclass's EvaluateExpression. Model and Row supply
 * the form and the current row for lookups.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using Kingdee.BOS.Expression;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.DynamicForm.Expression;


namespace Kingdee.BOS.Core.DynamicForm.Function
{
    public abstract class FunctionExpressionCalculator : IFuncParamValueProvider
    {
        protected const string GetFullPropetyName = "GetFullPropetyName";
        protected const string THIS = "@THIS";
		protected const string CONTEXT = "@CONTEXT";
        protected abstract object EvaluateExpression(string expr);
        public IDynamicFormModel Model
        {
            get;
            set;
        }
        public IFunctionLoader FunctionLoader
        {
            get;
            set;
        }
        protected BusinessInfo BusinessInfo { get; set; }
        protected DynamicObject ObjectValue { get; set; }

        /// <summary>
        /// 当前的行号
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// 根据key从解析上下文中获取变量
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object ProvideValue(string key)
        {
            // Empty keys resolve to null, and keyword matches ignore case.
            if (StringUtils.IsEmpty(key))
            {
                return null;
            }
            if (StringUtils.EqualsIgnoreCase(key, CONTEXT))
            {
                return Model.Context;
            }
            // @MAINORG and @MAINORGTYPE are recognized but resolve to null.
            if (StringUtils.EqualsIgnoreCase(key, "@MAINORG"))
            {
                return null;
            }
            if (StringUtils.EqualsIgnoreCase(key, THIS))
            {
                return ObjectValue;
            }
            else if (StringUtils.EqualsIgnoreCase(key, "@MAINORGTYPE"))
            {
                return null;
            }
            else if (ExpressionParser.isTemporaryVariable(key))
            {
                // The delimiters are stripped and the name is read from the model at Row.
                return Model.GetValue(ExpressionUtil.RemoveFormatSymbol(key), Row);
            }
            //当前的表达式是取属性值
            //ec.GetFullPropetyName({[单据形态Id.表格的Key$属性名]})
            //注意：需要对标识符进行转义
            //[]->[单据形态Id_表格的Key_0.属性Id]
            //[]->[表格的Key_0.属性Id]
            //[]->[属性Id]
            string[] exprCells = ExpressionParser.getInstance().ParseFunction(key);
            // This path is taken only when the split has at least two parts, the first is
            // GetFullPropetyName in any case, and the second is a temporary variable. The
            // argument's delimiters are removed before BusinessInfo expands it.
            if (exprCells.Length > 1 && StringUtils.EqualsIgnoreCase(GetFullPropetyName,exprCells[0])
                &&ExpressionParser.isTemporaryVariable(exprCells[1]))
            {
                return BusinessInfo.GetFullPropertyName(ExpressionUtil.RemoveFormatSymbol(exprCells[1]));
            }
            // Anything else is evaluated by the subclass as a full expression.
            return this.EvaluateExpression(key);
        }

        /// <summary>
        /// 函数值的计算
        /// </summary>
        /// <param name="funcValue"></param>
        /// <returns></returns>
        public virtual object EvaluateFunction(string funcValue)
        {
            //处理空字符串
            if (StringUtils.IsEmpty(funcValue))
            {
                // Empty input, a missing loader or an unknown function all return the input text
                // unchanged, so callers receive the call text itself as the value.
                return funcValue;
            }
            if (this.FunctionLoader == null)
            {
                return funcValue;
            }
            IFunction function = this.FunctionLoader.ParseFunction(funcValue);
            if (function == null)
            {
                return funcValue;
            }
            // Must be set before Eval, because the functions cast this provider back to read Model
            // and Context.
            function.ParamValueProvider = this;
            return function.Eval();
        }
    }
}
