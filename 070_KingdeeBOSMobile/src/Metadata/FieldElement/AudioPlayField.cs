/*
 * Defines the audio playback field, with its element type fixed to AudioPlay. When a value is set,
 * strings are trimmed before they reach the base setter, and every other value, including null,
 * passes through unchanged.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Mobile.Metadata.FieldElement
{
    [Serializable]
    public class AudioPlayField : MobileField
    {
        public AudioPlayField() : this("") { }
        public AudioPlayField(string key) : base(key)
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

        protected override void SetMobileFieldValue(IDynamicFormModel model, DynamicObject activeRow, object value)
        {
            object jsonValue = value;
            if (value != null)
            {
                if (value is string)
                {
                    // Only surrounding whitespace is removed, so "  clip.mp3 " is stored as
                    // "clip.mp3".
                    jsonValue = Convert.ToString(value).Trim();
                }
            }

            base.SetMobileFieldValue(model, activeRow, jsonValue);
        }
    }
}
