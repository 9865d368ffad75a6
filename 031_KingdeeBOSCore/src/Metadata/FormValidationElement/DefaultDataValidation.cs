/*
 * Field value-range validation element; it only supplies the validator type name, written as type
 * then assembly.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FormValidationElement
{
    /// <summary>
    /// 字段值域校验器校验元素
    /// </summary>
    [Serializable]
    public class DefaultDataValidation : SingleFieldValidation
    {
        /// <summary>
        /// 内置校验器的类名
        /// </summary>
        public override string ValidatorClass
        {
            get
            {
                return "Kingdee.BOS.App.Core.Validation.DefaultDataValidator,Kingdee.BOS.App.Core";
            }
        }
    }
}
