/*
 * Abstract base for entry-level validations that adds two overridable settings to
 * AbstractValidation: the parent entry key that details are shown on and the keys of the fields to
 * check.
 */
using System;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FormValidationElement.EntryEntity
{
    /// <summary>
    /// 动态表单校验元数据 - 分录基类
    /// </summary>
    [Serializable]
    public abstract class EntryEntityValidationBase : AbstractValidation
    {
        /// <summary>
        /// 明细显示到父分录关键字
        /// </summary>
        public virtual string DisplayToFieldKey { get; set; }                   //明细显示到字段

        public virtual string[] FieldKeys { get; set; }                        //执行校验的字段列表
    }
}
