/*
 * Describes the editor for an audio playback field. CreateEditorControl tags the base editor JSON
 * with "kdaudioplay". GetBindValue replaces the value key of the base bind value with the field's
 * value for the row.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Mobile.Metadata.FieldElement
{
    [Serializable]
    public class AudioPlayAppearance : FieldAppearance
    {
        public AudioPlayAppearance() : this("") { }
        public AudioPlayAppearance(string key) : base(key)
        {
            ElementType = (int)MobileMetaType.AudioPlay;
        }

        [SimpleProperty]
        [DefaultValue((int)MobileMetaType.AudioPlay)]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        public override JSONObject CreateEditorControl()
        {
            JSONObject json = base.CreateEditorControl();
            json.Put("xtype", "kdaudioplay");
            return json;
        }

        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            JSONObject value = base.GetBindValue(arg);
            // The value is read straight from the row data and overrides whatever the base bind
            // value put under "value".
            object dataValue = Field.GetFieldValue(arg.RowData);

            // A null field value is sent as an empty string rather than null. Any other value is
            // passed through as it is.
            if (dataValue == null)
            {
                value["value"] = "";
            }
            else
            {
                value["value"] = dataValue;
            }
            return value;
        }
    }
}
