/*
 * Describes a toolbar element and renders it as a "toolbar" JSON control with an explicit
 * visibility flag. Its "items" array holds the controls of its sorted children that pass
 * IsOrgVisible. The parameterless constructor uses the key "ToolBar", matching the default
 * declared on Name.
 */
using System.Collections.Generic;
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.BarElement
{
    [Serializable]
    public class ToolBar : BarItem
    {
        public ToolBar()
            : this("ToolBar")
        { }

        public ToolBar(string key)
            : base(key)
        {
            // Sets the toolbar style and element type code 2001.
            this.Style = EnumBarItemStyle.ToolBar;
            base.ElementType = 2001;
        }

        /// <summary>
        /// Re-declares Name only to attach SimpleProperty and a DefaultValue of "ToolBar"; reads
        /// and writes go straight to the base value.
        /// </summary>
        [DefaultValue("ToolBar")]
        [SimpleProperty]
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        public override JSON.JSONObject CreateWebControl()
        {
            var control = base.CreateWebControl();

            control.Put("id", Key);
            control.Put("xtype", "toolbar");
            // Visible equal to 0 gives false, and any other value gives true.
            control.Put("visible", (Visible == 0) ? (false) : (true));

            // "items" is always written, even when empty. Children are sorted in a copy with
            // BarItemComparer, and each child that IsOrgVisible accepts adds its own
            // CreateWebControl result.
            var childItems = new JSON.JSONArray();
            control.Put("items", childItems);
            List<BarItem> lstChildren = new List<BarItem>(GetChildren());
            lstChildren.Sort(new BarItemComparer());
            foreach (BarItem barItem in lstChildren)
            {
                if (barItem.IsOrgVisible())
                {
                    childItems.Add(barItem.CreateWebControl());
                }
            }
            return control;
        }
    }
}
