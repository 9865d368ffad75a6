/*
 * Date field stored as a SQL datetime column. Both constructors set the element type and storage
 * type, and the value is exposed as a nullable DateTime so a row can hold no date.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FieldElement {

    [Serializable]
    public class DateField : DateTimeField {
        public DateField()
            : this(string.Empty) {
        }

        public DateField(string key)
            : base(key) {
            ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_DATEFIELD;
            FieldType = (int)SqlStorageType.SqlDatetime;
        }

        [SimpleProperty]
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_DATEFIELD)]
        public override int ElementType {
            get {
                return base.ElementType;
            }
            set {
                base.ElementType = value;
            }
        }

        /// <summary>
        /// The default matches the SqlDatetime storage assigned in the constructor.
        /// </summary>
        [SimpleProperty]
        [DefaultValue((int)SqlStorageType.SqlDatetime)]
        public override int FieldType {
            get {
                return base.FieldType;
            }
            set {
                base.FieldType = value;
            }
        }

        /// <summary>
        /// Nullable, so an unset date stays null rather than becoming a default DateTime.
        /// </summary>
        public override Type GetPropertyType() {
            return typeof(DateTime?);
        }

        /// <summary>
        /// Reports a fixed length description of 8.
        /// </summary>
        public override string GetFieldLengthDescription() {
            return "8";
        }
    }
}
