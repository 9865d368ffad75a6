/*
 * Shows a caption as a multi-line label by reusing a text-area widget. The client config makes it
 * read-only, gives it the label CSS class and fills its value from the caption text.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using System.ComponentModel;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    [Serializable]
    public class MuitlineLabelAppearance : ControlAppearance
    {
        public MuitlineLabelAppearance()
            : this("")
        { }

        public MuitlineLabelAppearance(string key) : base(key)
        {
            this.ElementType = 1015;
        }

        [DefaultValue(1015), SimpleProperty]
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

        public override JSONObject CreateControl()
        {
            JSONObject ctrl = base.CreateControl();
            ctrl.Put("xtype", "kdtextarea");
            ctrl.Put("readOnly", true);
            ctrl.Put("cls", "kd-label");
            // The caption is turned into plain text here, so its current ToString result is what
            // the client shows.
            ctrl.Put("value", this.Caption.ToString());
            return ctrl;
        }
    }
}
