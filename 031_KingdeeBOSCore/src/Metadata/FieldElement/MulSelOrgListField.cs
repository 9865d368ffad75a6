/*
 * Multi-select list field built on MulComboField. It fixes ElementType at 58 and adds an OrgFormId
 * string, set to empty by the constructor and serialized with the metadata. Value splitting,
 * caption lookups and FunControl handling are inherited unchanged.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;


namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 多选组织列表字段
    /// </summary>
    [Serializable]
    public class MulSelOrgListField : MulComboField
    {
        public MulSelOrgListField() : this(string.Empty) { }
        public MulSelOrgListField(string key) : base(key)
        {
            // MulComboField's constructor has already assigned 29. This assignment runs
            // afterwards, but the getter reports 58 regardless.
            ElementType = 58;
            OrgFormId = string.Empty;
        }
        #region 属性

        /// <summary>
        /// 标准控件类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(58)]
        public override int ElementType
        {
            get
            {
                return 58;
            }
            set
            {
                base.ElementType = value;
            }
        }
        /// <summary>
        /// Serialized as a simple property whose DefaultValue of "" matches the constructor's
        /// value.
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public string OrgFormId { get; set; }
        #endregion

    }
}
