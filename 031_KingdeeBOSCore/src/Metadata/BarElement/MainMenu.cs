/*
 * Describes the main menu element and renders it as a "toolbar" JSON control with an explicit
 * visibility flag. Its "items" array holds the controls of its children, sorted with
 * BarItemComparer, and any child that IsOrgVisible rejects is left out.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.BarElement
{
    [Serializable]
    public class MainMenu : BarItem
    {
        public MainMenu()
            : this(string.Empty)
        { }

        public MainMenu(string key)
            : base(key)
        {
            // Sets the main-menu style and element type code 2000.
            this.Style = EnumBarItemStyle.MainMenu;
            base.ElementType = 2000;
        }

        public override JSON.JSONObject CreateWebControl()
        {
            var control = base.CreateWebControl();
            control.Put("id", Key);
            control.Put("xtype", "toolbar");
            control.Put("visible", (Visible == 0) ? (false) : (true));

            // "items" is always written, so a menu with no children or only hidden children still
            // sends an empty array.
            var childItems = new JSON.JSONArray();
            control.Put("items", childItems);
            // Sorting a copy leaves the element's own child order untouched; each kept child
            // renders itself recursively.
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
