/*
 * Names, as a "type,assembly" string, the validator class that runs a single-field repeat check.
 */
using System;

using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.Metadata.FormValidationElement
{
    /// <summary>字段重复校验规则模型
    /// </summary>
    [Serializable]
    public class FieldRepeatValidation : SingleFieldValidation
    {
        /// <summary>校验规则对应的类型
        /// </summary>
        public override string ValidatorClass
        {
            get
            {
                // Only the type and assembly name are given here, so renaming that class or
                // assembly requires changing this string.
                return "Kingdee.BOS.App.Core.Validation.FieldRepeatValidator,Kingdee.BOS.App.Core";
            }
        }
    }
}
