/*
 * Validation metadata whose only behaviour is to name, as a "type name,assembly name" string, the
 * validator that performs the check.
 */
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Core.Metadata.FormValidationElement
{
    /// <summary>
    /// 校验单据是否有下推过
    /// </summary>
    [Serializable]
    public class IsPushValidation : AbstractValidation
    {
        /// <summary>
        /// 验校类(动态完成)
        /// </summary>
        public override string ValidatorClass
        {
            get
            {
                return "Kingdee.BOS.App.Core.Validation.IsPushValidator,Kingdee.BOS.App.Core";
            }
        }

    }
}
