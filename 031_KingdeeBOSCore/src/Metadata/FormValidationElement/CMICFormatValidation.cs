/*
 * Validation element whose only behaviour is naming the CMIC format validator type, given as type
 * name then assembly.
 */
using System;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FormValidationElement
{
    /// <summary>
    /// CMIC格式验证规则
    /// </summary>
    [Serializable]
    public class CMICFormatValidation : SingleFieldValidation
    {
        /// <summary>
        /// 验证规则的类名
        /// </summary>
        public override string ValidatorClass
        {
            get
            {
                return "Kingdee.BOS.App.Core.Validation.CMICFormatValidator,Kingdee.BOS.App.Core";
            }
        }
    }    
}
