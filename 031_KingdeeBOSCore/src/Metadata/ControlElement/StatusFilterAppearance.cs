/*
 * Describes a status filter panel emitted as a statusfilterpanel widget with its borders turned
 * off. Both constructors set its element type.
 */
using System;
using Kingdee.BOS.JSON;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    [Serializable]
    public class StatusFilterAppearance:ControlAppearance
    {
        public StatusFilterAppearance()
            : this("")
        { }

        public StatusFilterAppearance(string key)
            : base(key)
        {
            // This is set after the base constructor runs, so it replaces any element type the
            // base set.
            this.ElementType = 60526;
        }

        [SimpleProperty, DefaultValue(60526)]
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
            ctrl.Put("xtype", "statusfilterpanel");
            // The border flags are written as strings, using the same three keys and values as the
            // sort, scheme list and SQL filter panels.
            ctrl.Put("bodyBorder", "false");
            ctrl.Put("border", "false");
            ctrl.Put("hideBorders", "true");
            return ctrl;
        }
    }
}
