/*
 * Describes a separator bar element, rendered as a "separator" JSON control with its id and an
 * explicit visibility flag.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.BarElement
{
    [Serializable]
    public class BarSeperator : BarItem
    {
        public BarSeperator()
            : this(string.Empty)
        { }

        public BarSeperator(string key)
            : base(key)
        {
            this.Style = EnumBarItemStyle.Seperator;
            base.ElementType = 2004;
        }

        public override JSON.JSONObject CreateWebControl()
        {
            var control = base.CreateWebControl();
            control.Put("xtype", "separator");
            control.Put("id", Key);
            // "visible" is always written: Visible equal to 0 gives false, and any other value
            // gives true.
            control.Put("visible", (Visible == 0) ? (false) : (true));
            return control;
        }
    }
}
