/*
 * A vertically split container standing in for a mobile expandable list, with the top panel for
 * groups and the bottom panel for child items.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.Ctrl.MobileCtrl
{
    /// <summary>
    /// 移动端可展开列表：上方分组面板（id~GroupPanel），下方子项面板（id~ChildPanel）
    /// </summary>
    public class KDMobileExpandableListView : SplitContainerControl, IKDControl
    {
        public KDMobileExpandableListView()
        {
            this.Horizontal = false;
        }

        public void LoadSubConfig(JSONObject config)
        {
            // Each panel name is the config id joined by "~" to a fixed suffix. For example, id
            // "list1" gives "list1~GroupPanel" and "list1~ChildPanel", so both panels can be found
            // by name.
            this.Panel1.Name = config["id"] + "~" + "GroupPanel";
            this.Panel2.Name = config["id"] + "~" + "ChildPanel";
        }

        /// <summary>
        /// 分组面板
        /// </summary>
        public SplitGroupPanel GetGroupPanel()
        {
            return this.Panel1;
        }

        /// <summary>
        /// 子项面板
        /// </summary>
        public SplitGroupPanel GetChildPanel()
        {
            return this.Panel2;
        }

        public Control GetControl()
        {
            return this;
        }

        public LocaleValue LocalText { get; set; }
    }
}
