/*
 * Single-field validation for a numeric range; it only names, by type and assembly, the validator
 * class that performs the check.
 */
using Kingdee.BOS.Core.Validation;

namespace Kingdee.BOS.Core.Metadata.FormValidationElement
{
    /// <summary>
    /// 数值范围验证
    /// </summary>
	public class DecimalScopeValidation : SingleFieldValidation
    {
        public override string ValidatorClass
        {
            get
            {
                return "Kingdee.BOS.App.Core.Validation.DecimalScopeValidator,Kingdee.BOS.App.Core";
            }
        }
    }
}
