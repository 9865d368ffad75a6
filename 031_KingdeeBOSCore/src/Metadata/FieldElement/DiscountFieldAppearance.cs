/*
 * Appearance for the discount field. It sets the same F7-and-text element type as DiscountField
 * and starts with an empty detail field list. ElementType is overridden only to carry its default
 * value and property attributes, with get and set forwarding to the base.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Enums;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 折扣字段，属性配置
    /// </summary>
    [Serializable]
    public class DiscountFieldAppearance : AmountFieldAppearance
    {
        public DiscountFieldAppearance()
            : this("")
        {
        }

        public DiscountFieldAppearance(string key)
            : base(key)
        {
            ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_F7ANDTEXTFIELD;
            // The list is created here and its setter is private, so outside code can fill it in
            // place but not replace it.
            FieldList = new List<Field>();
        }

        [CollectionProperty]
        public List<Field> FieldList
        {
            get;
            private set;
        }

        /// <summary>
        /// 字段元素类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_F7ANDTEXTFIELD)]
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
