/*
 * Base for expression functions. Initialize stores the raw parameter strings, the caller sets
 * ParamValueProvider, and subclasses implement Eval, resolving names through GetParamValue.
 * EvaluateFunction in the calculator performs this setup before it calls Eval.
 */
namespace Kingdee.BOS.Core.DynamicForm.Function
{
    public abstract class AbstractFunction : IFunction
    {
        protected string[] Parameters { get; set; }

        public IFuncParamValueProvider ParamValueProvider
        {
            get;
            set;
        }

        /// <summary>
        /// 初始化函数对象
        /// </summary>
        /// <param name="parameters"></param>
       
        public void Initialize(string[] parameters)
        {
            Parameters = parameters;
        }

        /// <summary>
        /// 指标值的计算
        /// </summary>
        /// <returns></returns>
        public abstract object Eval();

        /// <summary>
        /// Returns null instead of throwing when no provider has been set.
        /// </summary>
        protected object GetParamValue(string key)
        {
            if (ParamValueProvider == null)
            {
                return null;
            }
            return ParamValueProvider.ProvideValue(key);
        }
    }
}
