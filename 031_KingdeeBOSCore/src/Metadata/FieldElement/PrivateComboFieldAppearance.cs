/*
 * Appearance for the private-enum combo: everything comes from ComboFieldAppearance except the
 * type code 2011, which is also its declared default.
 */
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 私有枚举类型下拉选项外观对象
    /// </summary>
    [Serializable]
    public class PrivateComboFieldAppearance : ComboFieldAppearance
    {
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
        public PrivateComboFieldAppearance() : this("") { }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="key"></param>
        public PrivateComboFieldAppearance(string key) : base(key)
        {
            // Because this code is not 9, editable private combos show their raw stored value in
            // list cells instead of the enum item name.
            ElementType = 2011;
            IsShowDropDown = true;
        }
    }
}
