/*
 * Describes a quick filter field panel. It inherits the filter grid's client config and turns it
 * into a borderless kdquickerfilter widget.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    [Serializable]
    public class QkFilterFieldPanelAppearance : FilterGridAppearance
    {
        public QkFilterFieldPanelAppearance()
            : this("")
        { }

        public QkFilterFieldPanelAppearance(string key) : base(key)
        {
            // This runs after the FilterGridAppearance constructor, so it replaces any element
            // type the base set.
            ElementType = 1050;
        }
        [SimpleProperty, DefaultValue(1050)]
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
            // Both keys are written after the base grid config is built, so they take the final
            // xtype and border values.
            ctrl.Put("xtype", "kdquickerfilter");
            ctrl.Put("border", false);
            return ctrl;
        }
    }
}
