/*
 * Declares a discount rate field, a decimal field whose constructor sets the discount rate element
 * type. ElementType is overridden only to declare that type as its default, with get and set
 * forwarding to the base.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System.Xml.Serialization;
using Kingdee.BOS.Core.Enums;


namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 折扣率字段
    /// </summary>
    [Serializable]
    public class DiscountRateField : DecimalField
    {
        /// <summary>
        /// 构造
        /// </summary>
        public DiscountRateField()
            : this("")
        {
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="key">字段唯一键</param>
        public DiscountRateField(string key)
            : base(key)
        {
            // Same value as the DefaultValue on ElementType below.
            ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_DISCOUNTRATEFIELD;
        }

        /// <summary>
        /// 字段元素类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_DISCOUNTRATEFIELD)]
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
