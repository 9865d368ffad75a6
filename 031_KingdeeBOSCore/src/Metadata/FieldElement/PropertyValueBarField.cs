/*
 * Defines the property value bar field as a ComboField with its own type code and with Editlen
 * redeclared as a persisted auto-property.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 属性value条控件
    /// </summary>
    [Serializable]
    public class PropertyValueBarField : ComboField
    {
        /// <summary>
        /// 构造
        /// </summary>
        public PropertyValueBarField() : this("") { Editlen = 36; }
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="key"></param>
        public PropertyValueBarField(string key) : base(key)
        {
            // Only the parameterless constructor sets Editlen to 36, after this one; the keyed
            // constructor does not set it.
            ElementType = 82476;
        }

        /// <summary>
        /// 标识类型
        /// </summary>
        [SimpleProperty, DefaultValue(82476)]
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
        /// 如果是属性value条，编辑长度默认为36
        /// </summary>
        [SimpleProperty]
        public override int Editlen { get; set; }
    }
}
