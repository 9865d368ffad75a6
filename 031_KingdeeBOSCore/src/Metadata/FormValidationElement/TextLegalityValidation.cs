/*
 * Single-field validation metadata whose only behaviour is to name, as a "type name,assembly name"
 * string, the validator that performs the check.
 */
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.Metadata.FormValidationElement
{
    /// <summary>
    /// 文本字符合法性校验
    /// </summary>
    public class TextLegalityValidation: SingleFieldValidation
    {
        /// <summary>
        /// 验校类(动态完成)
        /// </summary>
        public override string ValidatorClass
        {
            get
            {
                return "Kingdee.BOS.App.Core.Validation.TextLegalityValidator,Kingdee.BOS.App.Core";
            }
        }

    }

}
