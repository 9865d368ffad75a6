/*
 * Describes a combo-box bar element and renders it as a "combox" JSON control on top of the base
 * control. The control carries the id, the caption with '&' removed, the tooltip, and visibility
 * and disabled flags.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Metadata.BarElement
{
    [Serializable]
    public class BarComboxItem : BarItem
    {
        public BarComboxItem()
            : this(string.Empty)
        { }

        public BarComboxItem(string key)
            : base(key)
        {
            // Sets the combo-box style and element type code 2007.
            this.Style = EnumBarItemStyle.BarComboxItem;
            base.ElementType = 2007;
        }

        public override JSON.JSONObject CreateWebControl()
        {
            var control = base.CreateWebControl();

            control.Put("xtype", "combox");
            control.Put("id", Key);

            string tooltip = ToolTip;
            string name = Caption;
            control.Put("text", name);
            if (!Kingdee.BOS.Util.StringUtils.IsEmpty(name))
            {
                control.Put("text", name.Replace("&", ""));
            }
            control.Put("tooltip", tooltip);
            // Unlike the button and the check item, visibility here is read from Visible directly.
            // Only 0 writes "visible": false; otherwise the key is absent.
            if (Visible == 0)
            {
                control.Put("visible", false);
            }
            if (Enabled == 0)
            {
                control.Put("disabled", true);
            }
            return control;
        }
    }
}
