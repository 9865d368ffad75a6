/*
 * Describes an expandable list control and builds its client object as a container with two
 * vertical flow panels: one for group rows and one for child rows. The panel ids are derived from
 * the control key. Optional settings are sent only when set: the expand-all flag only when false,
 * and each background color only when non-empty.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    /// <summary>
    /// 可展开式列表控件
    /// </summary>
    [Serializable]
    public class ExpandableListViewAppearance : ControlAppearance
    {
        public ExpandableListViewAppearance(): this(""){}

        public ExpandableListViewAppearance(string key)
            : base(key)
        {
            ElementType = 1212;
            // Checkboxes, shrinking of child nodes and expanding of all items are on by default,
            // matching the DefaultValue attributes.
            IsShowCheckBox = true;
            IsShrinkChildNodes = true;
            IsAllItemExpanded = true;
        }

        [SimpleProperty]
        [DefaultValue(1212)]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        /// <summary>
        /// 滑轮移动到哪一行，被选中的一行就固定在那个位置不被收缩
        /// </summary>
        [SimpleProperty]
        public int SplitPosition { get; set; }

        /// <summary>
        /// 是否显示复选框
        /// </summary>
        [SimpleProperty]
        [DefaultValue(true)]
        public bool IsShowCheckBox { get; set; }

        /// <summary>
        /// 是否收缩子级节点
        /// </summary>
        [SimpleProperty]
        [DefaultValue(true)]
        public bool IsShrinkChildNodes { get; set; }

        /// <summary>
        /// 组显示背景色
        /// </summary>
        [SimpleProperty]
        public string GroupListBackColor { get; set; }

        /// <summary>
        /// 组子项显示背景色
        /// </summary>
        [SimpleProperty]
        public string ChildListBackColor { get; set; }

        /// <summary>
        /// 是否展开全部结点
        /// </summary>
        [SimpleProperty]
        [DefaultValue(true)]
        public bool IsAllItemExpanded { get; set; }

        public override JSONObject CreateControl()
        {
            JSONObject control = base.CreateControl();
            control.Put("xtype", "kdmobileexpandablelistview");
            control.Put("splitposition", SplitPosition);
            control.Put("isshowcheckbox", IsShowCheckBox);
            control.Put("isshrinkchildnodes", IsShrinkChildNodes);
            // The key is written only when the flag is false. When it is true, which is the
            // default, the control carries no such key.
            if (!IsAllItemExpanded)
            {
                control.Put("isAllItemExpanded", IsAllItemExpanded);
            }
            if (!StringUtils.IsEmpty(this.GroupListBackColor))
            {
                control.Put("grouplistbackcolor", this.GroupListBackColor);
            }
            if (!StringUtils.IsEmpty(this.ChildListBackColor))
            {
                control.Put("childlistbackcolor", this.ChildListBackColor);
            }
            // The items array is attached before it is filled. The group panel is added first and
            // the child panel second, so their order in the array is fixed.
            var jItems = new JSONArray();
            control.Put("items", jItems);
            var groupPanel = new JSONObject();
            groupPanel.Put("xtype", "kdflowlayoutpanel");
            // Example: Key "F_List" gives id "F_LIST~GROUPPANEL", and the child panel below gets
            // "F_LIST~CHILDPANEL".
            groupPanel.Put("id", GroupPanelId.ToUpperInvariant());
            groupPanel.Put("orientation", "vertical");
            jItems.Add(groupPanel);
            var childPanel = new JSONObject();
            childPanel.Put("xtype", "kdflowlayoutpanel");
            childPanel.Put("id", ChildPanelId.ToUpperInvariant());
            childPanel.Put("orientation", "vertical");
            jItems.Add(childPanel);
            return control;
        }

        /// <summary>
        /// Built from Key without upper-casing, so these properties return "F_List~GroupPanel"
        /// while the ids written into the control are upper-case.
        /// </summary>
        public string GroupPanelId { get { return Key + "~GroupPanel"; } }
        public string ChildPanelId { get { return Key + "~ChildPanel"; } }
    }
}
