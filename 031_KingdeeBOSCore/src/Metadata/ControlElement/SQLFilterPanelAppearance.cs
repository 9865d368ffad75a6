/*
 * Describes a SQL filter panel emitted as a kdsqlfcpgrid widget with its borders turned off.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using System.ComponentModel;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    [Serializable]
    public class SQLFilterPanelAppearance:ControlAppearance
    {
        public SQLFilterPanelAppearance()
            : this("")
        { }

        public SQLFilterPanelAppearance(string key) : base(key)
        {
            // This is set after the base constructor runs, so it is the element type every new
            // instance carries.
            this.ElementType = 1040;
        }
        [DefaultValue(1040), SimpleProperty]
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
            ctrl.Put("xtype", "kdsqlfcpgrid");
            // The three border settings are passed as the strings "false" and "true", not as JSON
            // booleans, so the client receives text values.
            ctrl.Put("bodyBorder", "false");
            ctrl.Put("border", "false");
            ctrl.Put("hideBorders", "true");
            return ctrl;
        }
    }
}
