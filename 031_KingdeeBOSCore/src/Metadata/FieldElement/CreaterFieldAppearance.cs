/*
 * Appearance for the creator field. It reuses UserFieldAppearance rendering unchanged and only
 * fixes the element type, which both constructors assign, the parameterless one by passing an
 * empty key to the keyed one.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.FieldElement {
    [Serializable]
    public class CreaterFieldAppearance : UserFieldAppearance {
        public CreaterFieldAppearance()
            : this(string.Empty) {
        }

        public CreaterFieldAppearance(string key)
            : base(key) {
            ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_CREATERFIELD;
        }

        /// <summary>
        /// Re-declared so its declared default equals the creator element type set in the
        /// constructor.
        /// </summary>
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_CREATERFIELD)]
        [SimpleProperty]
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
