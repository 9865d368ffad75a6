/*
 * Declares a single-field validator whose only member returns the assembly-qualified name of the
 * class that performs the validation.
 */
using System;

namespace Kingdee.BOS.Core.Metadata.FormValidationElement
{   
    /// <summary>
    /// 单据联动变更校验器
    /// </summary>
    [Serializable]
    public class BillLinkValidation : SingleFieldValidation
    {
        public override string ValidatorClass
        {
            get { return "Kingdee.BOS.App.Core.Validation.BillLinkValidator,Kingdee.BOS.App.Core"; }
        }
    }
}
