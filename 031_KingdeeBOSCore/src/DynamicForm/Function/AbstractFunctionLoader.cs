/*
 * Maps upper-cased function names to function classes and turns a call written as a name with
 * bracketed arguments into an initialized function instance. The shared ExpressionParser splits
 * the text: the first part is the name and the remaining parts become the parameters.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Expression;

namespace Kingdee.BOS.Core.DynamicForm.Function
{
    /// <summary>
    /// 函数表达式解析加载
    /// 表达式格式 Function([参数1],[参数2],....,[参数N])
    /// </summary>
    public class AbstractFunctionLoader : IFunctionLoader
    {
        /// <summary>
        /// 所有的表达式函数
        /// </summary>
        protected Dictionary<string, Type> _functionType;

        /// <summary>
        /// 构造函数
        /// </summary>
        public AbstractFunctionLoader()
        {
            // Registers the three built-in names in upper case, the form in which ParseFunction
            // looks them up. Subclass constructors run after this one and can add more entries to
            // the protected dictionary.
            if (_functionType == null)
            {
                this._functionType = new Dictionary<string, Type>();
                _functionType.Add("GETFIELDVALUE", typeof(GetFieldValueFunction));

                _functionType.Add("GETUSER", typeof(GetUserFunction));

                _functionType.Add("GETORGUNIT", typeof(GetCurrOrgFunction));
            }
        }

        /// <summary>
        /// 根据函数表达式生成函数对象
        /// </summary>
        /// <param name="expr">函数信息</param>
        /// <returns></returns>
        public IFunction ParseFunction(string expr)
        {
            string[] funs = ExpressionParser.getInstance().ParseFunction(expr);
            if (funs.Length == 0)
            {
                return null;
            }
            // Example: parts {"getUser", "@CurrentUser"} give the name GETUSER after upper-casing
            // and the single parameter "@CurrentUser".
            string funName = funs[0];
            string[] parameterStrings = new string[funs.Length - 1];
            Array.Copy(funs, 1, parameterStrings, 0, funs.Length - 1);
            IFunction function = null;
            // Unknown names give null, and EvaluateFunction then returns the original text.
            // Activator needs a public parameterless constructor on each registered type.
            if (this._functionType.ContainsKey(funName.ToUpperInvariant()))
            {
                Type funType = this._functionType[funName.ToUpperInvariant()];
                function = ((IFunction)(Activator.CreateInstance(funType)));
                function.Initialize(parameterStrings);
            }
            return function;
        }
    }
}
