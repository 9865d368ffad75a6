/*
 * Describes a toolbar check box and renders it as a "checkbox" JSON control on top of the base
 * control. The control carries the id, the caption with '&' removed, the tooltip, the checked
 * state, initial-load visibility and a disabled flag.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Metadata.BarElement
{
    [Serializable]
    public class BarCheckItem : BarItem
    {
        public BarCheckItem()
            : this(string.Empty)
        {
        }

        public BarCheckItem(string key)
            : base(key)
        {
            // Sets the check-box style and element type code 2006.
            this.Style = EnumBarItemStyle.BarCheckItem;
            base.ElementType = 2006;
        }

        public override JSON.JSONObject CreateWebControl()
        {
            var control = base.CreateWebControl();

            control.Put("xtype", "checkbox");
            control.Put("id", Key);
            string tooltip = ToolTip;
            string name = Caption;
            control.Put("text", name);
            if (!Kingdee.BOS.Util.StringUtils.IsEmpty(name))
            {
                control.Put("text", name.Replace("&", ""));
            }
            control.Put("tooltip", tooltip);
            // Checked is an integer flag: only 1 writes "checked": true, and any other value
            // leaves the key out.
            if (Checked == 1)
            {
                control.Put("checked", true);
            }
            control.Put("visible", GetVisibleExtValue(Core.Enums.BOSEnums.Enu_VisibleExtIndex.InitialLoadVisible));
            // Enabled equal to 0 adds "disabled": true; any other value leaves the control
            // enabled.
            if (Enabled == 0)
            {
                control.Put("disabled", true);
            }
            return control;
        }
    }
}
