/*
 * Text field appearance for the same element type 51 that turns the edit button on, both as a
 * property at construction and directly on the filter editor control.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    public class SourceBillNoFieldAppearance : TextFieldAppearance
    {
        public SourceBillNoFieldAppearance() : this("")
        {
        }

        public SourceBillNoFieldAppearance(string key) : base(key)
        {
            ElementType = 51;
            // ShowEditButton starts true here. The filter editor sets the flag on its control
            // directly, so it does not depend on this property.
            ShowEditButton = true;
        }

        [DefaultValue(51)]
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

        public override JSONObject CreateFilterEditorControl()
        {
            var result = this.CreateEditorControl();

            // Either branch sets showEditButton to true, so the filter control shows the button
            // even if ShowEditButton was later turned off.
            if (result.ContainsKey("showEditButton"))
            {
                result["showEditButton"] = true;
            }
            else
            {
                result.Put("showEditButton", true);
            }

            return result;
        }
    }
}
