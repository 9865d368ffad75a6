/*
 * Validation element whose only behavior is naming its validator class as an assembly-qualified
 * type string; it defines no checks itself.
 */
using System;

namespace Kingdee.BOS.Core.Metadata.FormValidationElement
{
    /// <summary>
    /// 警告属性不校验
    /// </summary>
    [Serializable]
    public class DoNothingValidation : AbstractValidation
    {
        public override string ValidatorClass
        {
            get
            {
                return "Kingdee.BOS.App.Core.Validation.DoNothingValidator,Kingdee.BOS.App.Core";
            }
        }
    }
}
