/*
 * Base class for validators that check a custom function call. A caller sets the function
 * definition data, the parsed expression and any custom parameters, then calls Validate to get a
 * ValidationResult.
 */
using Kingdee.BOS.SyveDor.Expressions;
using Kingdee.BOS.SyveDor.OuterFunc.CustomFunc;
using Kingdee.BOS.SyveDor.Validation.Results;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.Validation
{
    /// <summary>
    ///     函数参数验证器
    /// </summary>
    public abstract class AbstractFuncValidator
    {
        /// <summary>
        /// Subclasses assign this in Validate, and their check methods add failures to it, so it
        /// must be set before any of those checks run.
        /// </summary>
        protected ValidationResult _validationResult;

        /// <summary>
        ///     函数参数验证
        /// </summary>
        /// <returns></returns>
        public abstract ValidationResult Validate();

        /// <summary>
        ///     函数数据
        /// </summary>
        public CustomFuncData FuncData { get; set; }

        /// <summary>
        ///     函数表达式
        /// </summary>
        public FunctionExpression FuncExpression { get; set; }

        /// <summary>
        ///     自定义参数
        /// </summary>
        public Dictionary<string, object> CustomParams { get; set; }
    }
}
