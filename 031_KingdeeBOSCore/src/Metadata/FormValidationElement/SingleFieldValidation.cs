using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FormValidationElement
{
    /// <summary>
    /// 只校验一个字段的表单校验规则
    /// </summary>
    [Serializable]
    public abstract class SingleFieldValidation : AbstractValidation
    {
        /// <summary>被校验字段的标识</summary>
        [SimpleProperty]
        public virtual string FieldKey { get; set; }
    }
}
