/*
 * Describes a toggle button with optional validation, an icon and a drop-down menu; it is usable
 * only inside this assembly. CreateControl emits a kdtogglebutton with the caption as its text.
 * MenuID and ClickActions are stored with the metadata but are not read when building the client
 * config.
 */
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    internal class ToggleButtonAppearance : ControlAppearance, IMenuSurport
    {
        public ToggleButtonAppearance()
            : this("")
        { }

        public ToggleButtonAppearance(string key)
            : base(key)
        {
            // The list starts empty rather than null, so actions can be added straight away.
            this.ClickActions = new List<FormBusinessService>();
            this.ElementType = 1037;
        }

        [DefaultValue(1037), SimpleProperty]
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

        [SimpleProperty]
        public string MenuID { get; set; }

        [ComplexProperty]
        public BarDataManager Menu { get; set; }

        [CollectionProperty]
        public List<FormBusinessService> ClickActions { get; set; }
        /// <summary>
        /// 图标
        /// </summary>
        [SimpleProperty]
        public string ImageKey { get; set; }

        [SimpleProperty, DefaultValue(false)]
        public bool CommitValidation { get; set; }

        public override JSONObject CreateControl()
        {
            JSONObject ctrl = base.CreateControl();
            ctrl.Put("xtype", "kdtogglebutton");
            ctrl.Put("text", this.Caption.ToString());
            // The validation key appears only when CommitValidation is true; otherwise it is left
            // out.
            if (this.CommitValidation)
            {
                ctrl.Put("validation", true);
            }
            // Same icon rule as the tip button: a key longer than three characters loses its first
            // three characters and gains ".gif".
            if (!string.IsNullOrWhiteSpace(this.ImageKey) &&
                ImageKey.Length > 3)
            {
                string iamge = string.Format("{0}.gif", ImageKey.Substring(3));
                ctrl.Put("icon", iamge);
            }
            // Only the first top-level bar item is rendered, and its items array becomes the menu.
            // If that item has no items key, no menu is attached; a null Menu or one without
            // top-level items also skips this step.
            if (this.Menu != null && this.Menu.TopLevelBarItems.Count > 0)
            {
                JSONObject menu = this.Menu.TopLevelBarItems[0].CreateWebControl();
                if (menu.ContainsKey("items"))
                {
                    ctrl["menu"] = menu["items"];
                }
            }
            return ctrl;
        }
    }
}
