/*
 * Groups one validation setting per expression kind for ExpressionValidator.Validate. Every field
 * starts as a new default instance, so the validator can read them without null checks.
 */
namespace Kingdee.BOS.SyveDor.Expressions.ValidateParam
{
    /// <summary>
    /// The binary setting starts with empty lists, so with these defaults every binary expression
    /// is rejected until AllowType is filled or ForbitType gets an entry.
    /// </summary>
    public class ExpressionValidateParameters
    {
        /// <summary>
        /// 值表达式的特殊校验参数
        /// </summary>
        public ValueExpressionValidateParameter ValueExpressionValidateParameter = new ValueExpressionValidateParameter();
        /// <summary>
        /// 引用表达式的参数
        /// </summary>
        public ReferenceExpressionValidateParameter ReferenceExpressionValidateParameter = new ReferenceExpressionValidateParameter();
        /// <summary>
        /// 引用范围表达式的特殊校验参数
        /// </summary>
        public ReferenceRangeExpressionValidateParameter ReferenceRangeExpressionValidateParameter = new ReferenceRangeExpressionValidateParameter();
        /// <summary>
        /// 参数表达式的特殊校验参数
        /// </summary>
        public ParameterExpressionValidateParameter ParameterExpressionValidateParameter = new ParameterExpressionValidateParameter();
        /// <summary>
        /// 一元表达式的特殊参数
        /// </summary>
        public UnaryExpressionValidateParameter UnaryExpressionValidateParameter = new UnaryExpressionValidateParameter();
        /// <summary>
        /// 二元表达式的特殊参数
        /// </summary>
        public BinaryExpressionValidateParameter BinaryExpressionValidateParameter = new BinaryExpressionValidateParameter();
        /// <summary>
        /// 函数表达式的特殊参数
        /// </summary>
        public FunctionExpressionValidateParameter FunctionExpressionValidateParameter = new FunctionExpressionValidateParameter();
    }
}
