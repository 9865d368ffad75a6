/*
 * Appearance for a combo-style item-class type selector. When it builds its editor, it turns on
 * update events for its field.
 */
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    public class ItemClassTypeAppearance : ComboFieldAppearance
    {
        public ItemClassTypeAppearance() : this("")
        { 
        }
        public ItemClassTypeAppearance(string key) : base(key)
        {
            ElementType = 15;
        }
        [DefaultValue(15)]
        [SimpleProperty]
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
        /// The flag is set on the field before the base builds the editor JSON, so every editor
        /// this appearance creates has it in place.
        /// </summary>
        public override JSONObject CreateEditorControl()
        {
            this.Field.FireUpdateEvent = 1;
            return base.CreateEditorControl();
        }
    }
}
