/*
 * Describes a search menu panel. Both constructors set its element type, and CreateControl takes
 * the panel config from PanelAppearance and sets only the xtype, to schmnupanel.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using System.ComponentModel;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    [Serializable]
    public class SearchMenuPanelAppearance:PanelAppearance
    {
        public SearchMenuPanelAppearance()
            : this("")
        { }

        public SearchMenuPanelAppearance(string key)
            : base(key)
        {
            // The parameterless constructor chains here with an empty key, so every instance gets
            // this element type.
            this.ElementType = 96;
        }

        [SimpleProperty, DefaultValue(96)]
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
            ctrl.Put("xtype", "schmnupanel");
            return ctrl;
        }
    }
}
