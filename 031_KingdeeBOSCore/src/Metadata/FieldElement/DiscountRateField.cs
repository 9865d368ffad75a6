using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System.Xml.Serialization;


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
            // Sets the element type that the DefaultValue on ElementType declares, so a stored
            // default matches a new instance.
            ElementType = (int)BOSEnums.Enu_ElementType.DiscountRate;
        }

        /// <summary>
        /// 字段元素类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue((int)BOSEnums.Enu_ElementType.DiscountRate)]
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
