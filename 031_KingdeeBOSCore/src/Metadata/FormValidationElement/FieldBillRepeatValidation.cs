/*
 * Names the validator type that runs a single-field repeat check that also looks at existing
 * bills.
 */
using System;

using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FormValidationElement
{
    /// <summary>字段重复检查(会检查已有单据)校验规则模型
    /// </summary>
    [Serializable]
    public class FieldBillRepeatValidation : SingleFieldValidation
    {
        /// <summary>校验规则对应的类型
        /// </summary>
        public override string ValidatorClass
        {
            get
            {
                // The string has the form "type name,assembly name"; nothing here checks that it
                // resolves.
                return "Kingdee.BOS.App.Core.Validation.FieldBillRepeatValidator,Kingdee.BOS.App.Core";
            }
        }
    }
}
