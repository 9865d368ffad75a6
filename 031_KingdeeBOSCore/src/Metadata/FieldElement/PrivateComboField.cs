/*
 * Defines a combo field whose options come from a private enum, identified by PrivateEnumId and
 * described by the complex PrivateEnumType property. It adds only these two persisted properties
 * and its own type code to ComboField.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 私有枚举类型下拉框字段定义
    /// </summary>
    [Serializable]
    public class PrivateComboField : ComboField
    {
        private const int ELEMENT_VALUE = 2011;

        /// <summary>
        /// 私有枚举Id
        /// </summary>
        [SimpleProperty]
        public string PrivateEnumId { get; set; }

        /// <summary>
        /// 私有枚举类型名
        /// </summary>
        [ComplexProperty]
        public PrivateEnumInfo PrivateEnumType { get; set; }

        /// <summary>
        /// 标识类型
        /// </summary>
        [SimpleProperty, DefaultValue(2011)]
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
        /// 构造
        /// </summary>
        public PrivateComboField() : this("") { Editlen = 36; }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="key"></param>
        public PrivateComboField(string key) : base(key)
        {
            // Only the parameterless constructor sets Editlen to 36, after this one runs; creating
            // the field with a key keeps the inherited edit length.
            ElementType = ELEMENT_VALUE;
        }
    }
}
