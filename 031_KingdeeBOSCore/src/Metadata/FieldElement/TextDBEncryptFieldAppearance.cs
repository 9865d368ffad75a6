/*
 * Appearance for the encrypted text field: it keeps all text appearance behavior and only changes
 * the type code to 77, the same code its field class uses.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 文本字段（数据库加密）外观对象
    /// </summary>
    [Serializable]
    public class TextDBEncryptFieldAppearance : TextFieldAppearance
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="key"></param>
        public TextDBEncryptFieldAppearance(string key) : base(key)
        {
            // Set in the keyed constructor, which the parameterless one calls, so both paths get
            // 77.
            ElementType = 77;
        }

        /// <summary>
        /// 构造
        /// </summary>
        public TextDBEncryptFieldAppearance() : this("") { }

        /// <summary>
        /// 标识类型
        /// </summary>
        [SimpleProperty, DefaultValue(77)]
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
    }
}
