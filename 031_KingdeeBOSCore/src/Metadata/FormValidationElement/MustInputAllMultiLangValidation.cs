using System;

namespace Kingdee.BOS.Core.Metadata.FormValidationElement
{
    /// <summary>
    /// 多语言文本字段须录入所有语言的校验
    /// </summary>
    [Serializable]
    public class MustInputAllMultiLangValidation : SingleFieldValidation
    {
        public override string ValidatorClass
        {
            get
            {
                return "Kingdee.BOS.App.Core.Validation.MustInputAllMultiLangValidator,Kingdee.BOS.App.Core";
            }
        }
    }
}
