/*
 * Single-field validation for a date range; it only supplies the type and assembly name of the
 * validator class that performs the check.
 */
using Kingdee.BOS.Core.Validation;

namespace Kingdee.BOS.Core.Metadata.FormValidationElement
{
    /// <summary>
    /// 时间范围验证
    /// </summary>
	public class DateScopeValidation : SingleFieldValidation
    {
        /// <summary>
        /// 实现基类属性ValidatorClass
        /// </summary>
        public override string ValidatorClass
        {
            get
            {
                // Same "type, assembly" form as the other validations in this namespace.
                return "Kingdee.BOS.App.Core.Validation.DateScopeValidator,Kingdee.BOS.App.Core";
            }
        }
    }
}
