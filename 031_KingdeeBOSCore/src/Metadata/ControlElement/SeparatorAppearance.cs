/*
 * Describes a separator line emitted as a kdseparator widget that carries the inherited Style
 * value to the client.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    [Serializable]
    public class SeparatorAppearance : ControlAppearance
    {
        public SeparatorAppearance()
            : this("")
        { }

        public SeparatorAppearance(string key) : base(key)
        {
            // This is assigned after the base constructor runs, so it replaces any element type
            // the base set.
            ElementType = 1003;
        }
        [SimpleProperty, DefaultValue(1003)]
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
            ctrl.Put("xtype", "kdseparator");
            // Style comes from the base class and is passed as is; no default is filled in here.
            ctrl.Put("style", this.Style);
            return ctrl;
        }
    }
}
