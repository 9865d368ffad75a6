/*
 * Gives the encrypted-amount field its own element type on top of the amount field appearance,
 * inheriting all editing and formatting from AmountFieldAppearance. Both constructors end in the
 * keyed one, which overwrites the element type that the base constructors assigned.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.EntityElement;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 密文金额字段外观
    /// </summary>
    [Serializable]
    public class AmountDBEncryptFieldAppearance : AmountFieldAppearance
    {
        /// <summary>
        /// 密文金额字段外观对象构造方法
        /// </summary>
        public AmountDBEncryptFieldAppearance(string key)
            : base(key)
        {
            ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_AMOUNTDBENCRYPTFIELD;
        }

      

        /// <summary>
        /// 密文金额字段外观对象构造方法
        /// </summary>
        public AmountDBEncryptFieldAppearance()
            : this("")
        {
        }

        /// <summary>
        /// Overridden only to pair the accessors with a DefaultValue equal to the value the
        /// constructor assigns.
        /// </summary>
        [SimpleProperty, DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_AMOUNTDBENCRYPTFIELD)]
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
