/*
 * Describes a products panel. Both constructors give it its element type, and CreateControl takes
 * the panel config from PanelAppearance, changes only the xtype to prodspanel and adds no other
 * keys.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using System.ComponentModel;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    [Serializable]
    public class ProductsPanelAppearance : PanelAppearance
    {
        public ProductsPanelAppearance()
            : this("")
        { }

        public ProductsPanelAppearance(string key)
            : base(key)
        {
            this.ElementType = 95;
        }

        [SimpleProperty, DefaultValue(95)]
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
            // This is written after the base call, so prodspanel is the final xtype.
            ctrl.Put("xtype", "prodspanel");
            return ctrl;
        }
    }
}
