/*
 * Describes the client control for a property value bar. Unlike the combo appearances, it derives
 * directly from FieldAppearance and overrides CreateControl. It adds the bar widget name and the
 * multi-select setting to the inherited control JSON.
 */
using Kingdee.BOS.JSON;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 物料属性值条下拉框外观对象
    /// </summary>
    [Serializable]
    public class PropertyValueBarFieldAppearance : FieldAppearance
    {
        /// <summary>
        /// 构造
        /// </summary>
        public PropertyValueBarFieldAppearance() : this("") { }
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="key"></param>
        public PropertyValueBarFieldAppearance(string key) : base(key)
        {
            // The same type code as PropertyValueBarField.
            ElementType = 82476;
        }

        /// <summary>
        /// 标识类型
        /// </summary>
        [Kingdee.BOS.Orm.DataEntity.SimpleProperty, DefaultValue(82476)]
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
        /// 是否支持多选
        /// </summary>
        [Kingdee.BOS.Orm.DataEntity.SimpleProperty]
        public int CanMulSelect { get; set; }

        /// <summary>
        /// 创建编辑控件数据对象
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateControl()
        {
            JSONObject ret = base.CreateControl();
            ret.Put("xtype", "kdpropertyvaluebar");
            // CanMulSelect is an int and is sent as that number under ismulti, not converted to a
            // boolean.
            ret.Put("ismulti", this.CanMulSelect);
            return ret;
        }
    }
}
