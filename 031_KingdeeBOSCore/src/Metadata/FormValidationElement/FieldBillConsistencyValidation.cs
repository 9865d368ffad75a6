/*
 * Declares a single-field bill consistency check; the work is done by the validator class named in
 * ValidatorClass.
 */
using System;

namespace Kingdee.BOS.Core.Metadata.FormValidationElement
{
    /// <summary>
    /// 单据一致性校验
    /// </summary>
    [Serializable]
    public class FieldBillConsistencyValidation : SingleFieldValidation
    {
        /// <summary>
        /// 对应动态类型特性ValidationAttribute
        /// </summary>
        public override string ValidatorClass
        {
            // Assembly-qualified name, in type, assembly form.
            get { return "Kingdee.BOS.App.Core.Validation.FieldBillConsistencyValidator,Kingdee.BOS.App.Core"; }
        }
    }
}
