/*
 * Mail format validation element; it only supplies the validator type name, written as type then
 * assembly.
 */
using System;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FormValidationElement
{
    /// <summary>
    /// 邮箱格式校验规则
    /// </summary>
    [Serializable]
    public class MailFormatValidation : SingleFieldValidation
    {
        /// <summary>
        /// 验证规则的类名
        /// </summary>
        public override string ValidatorClass
        {
            get
            {
                return "Kingdee.BOS.App.Core.Validation.MailFormatValidator,Kingdee.BOS.App.Core";
            }
        }
    }    
}
