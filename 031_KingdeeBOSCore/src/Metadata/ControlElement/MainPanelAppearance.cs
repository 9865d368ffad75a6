/*
 * Describes the main panel container. Both constructors set its element type, and CreateControl
 * takes the container config from the base and makes it a borderless mainpanel widget.
 */
using Kingdee.BOS.Orm.DataEntity;
using System.ComponentModel;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    public class MainPanelAppearance : ContainerAppearance
    {
        public MainPanelAppearance()
            : this("")
        { }

        public MainPanelAppearance(string key)
            : base(key)
        {
            this.ElementType = 1038;
        }

        [DefaultValue(1038), SimpleProperty]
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
            // These are written after the base config is built, so they are the last values
            // written for xtype and border.
            ctrl.Put("xtype", "mainpanel");
            ctrl.Put("border", false);
            return ctrl;
        }
    }
}
