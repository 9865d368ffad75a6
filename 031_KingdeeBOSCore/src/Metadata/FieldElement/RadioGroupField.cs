/*
 * Defines a radio-group field as a combo field with its own element type and its own storage for
 * Editlen, and makes the first of its query columns fully visible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 单选按钮组字段
    /// </summary>
    [Serializable]
    public class RadioGroupField : ComboField
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public RadioGroupField() : this("")
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key">关键字</param>
        public RadioGroupField(string key) : base(key)
        {
            this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELE_OPTIONGROUP;
        }

        /// <summary>
        /// 数据类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELE_OPTIONGROUP)]
        public override int ElementType
        {
            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }

        /// <summary>
        /// 编辑长度
        /// </summary>
        [SimpleProperty]
        public override int Editlen { get; set; }

        /// <summary>
        /// 获取查询字段列表
        /// </summary>
        internal override List<SelectField> GetSelectFields(QueryInfo queryInfo, EntityTable entityTable)
        {
            var result = base.GetSelectFields(queryInfo, entityTable);
            // Only the first select field returned by the combo base is changed; an empty list is
            // returned unchanged.
            if(result.Count > 0)
            {
                result[0].Visible = Enu_SelectFieldVisble.All;
            }
            return result;
        }
    }
}
