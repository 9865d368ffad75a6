/*
 * User field that marks who created a record. It inherits all of UserField's behaviour and only
 * sets its own element type; the parameterless constructor chains to the keyed one with an empty
 * key.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FieldElement {

    [Serializable]
    public class CreaterField : UserField {
        public CreaterField()
            : this(string.Empty) {
        }

        public CreaterField(string key)
            : base(key) {
            ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_CREATERFIELD;
        }

        /// <summary>
        /// The declared default matches the creator element type that the constructor assigns.
        /// </summary>
        [SimpleProperty]
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_CREATERFIELD)]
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
