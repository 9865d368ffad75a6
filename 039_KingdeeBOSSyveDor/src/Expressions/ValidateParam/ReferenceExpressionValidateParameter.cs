/*
 * Declares a validation parameter for reference expressions, with no members beyond its base.
 */
namespace Kingdee.BOS.SyveDor.Expressions.ValidateParam
{
    public class ReferenceExpressionValidateParameter:BaseExpressionValidateParameter
    {

    }
}
