/*
 * Pairs the business-flow field with an appearance of the same element type, 56, and exposes Field
 * typed as BusinessFlowField.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    public class BusinessFlowFieldAppearance : BaseDataFieldAppearance
    {
        public BusinessFlowFieldAppearance()
            : this("")
        {
        }

        public BusinessFlowFieldAppearance(string key)
            : base(key)
        {
            this.ElementType = 56;
        }

        [SimpleProperty]
        [System.ComponentModel.DefaultValue(56)]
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

        public new BusinessFlowField Field
        {
            get
            {
                // The cast throws InvalidCastException if the base holds another field type. Code
                // reaching Field through a base-typed reference bypasses this hiding property.
                return (BusinessFlowField)base.Field;
            }
            set
            {
                base.Field = value;
            }
        }
    }
}
