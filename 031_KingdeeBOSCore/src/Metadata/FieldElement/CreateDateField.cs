/*
 * Date field for a record's creation date: it keeps DateField's storage and property type and only
 * swaps in its own element type, which both constructors set through the keyed one.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FieldElement {
    [Serializable]
    public class CreateDateField : DateField {
        public CreateDateField()
            : this(string.Empty) {
        }

        public CreateDateField(string key)
            : base(key) {
            ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_CREATEDATEFIELD;
        }

        /// <summary>
        /// The declared default matches the element type set in the constructor.
        /// </summary>
        [SimpleProperty]
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_CREATEDATEFIELD)]
        public override int ElementType {
            get {
                return base.ElementType;
            }
            set {
                base.ElementType = value;
            }
        }
    }
}
