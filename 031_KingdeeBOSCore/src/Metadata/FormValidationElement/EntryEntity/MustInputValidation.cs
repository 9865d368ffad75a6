/*
 * Must-input validation element for entry entities; it only supplies the validator type name,
 * written as type then assembly.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata.FormValidationElement.EntryEntity
{
    /// <summary>
    /// MustInput 必录校验器校验元素
    /// </summary>
    [Serializable]
    public class MustInputValidation : EntryEntityValidationBase
    {
        /// <summary>
        /// 校验器类名
        /// </summary>
        public override string ValidatorClass
        {
            get
            {
                return "Kingdee.BOS.App.Core.Validation.EntryEntity.MustInputValidator,Kingdee.BOS.App.Core";
            }
        }
    }
}
