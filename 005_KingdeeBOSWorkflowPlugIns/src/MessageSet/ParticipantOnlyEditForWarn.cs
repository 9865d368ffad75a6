/*
 * Drives a form for editing who receives monitoring messages, using a member list and design
 * context taken from the parent form's session. While the layout is being built, it creates a
 * ParticipantDesignManager, which adds member panels to a copy of the form metadata. After
 * binding, those panels are loaded and hidden, and only the panel for the manager's first node is
 * shown. The participant-type tree chooses which panel is visible. Client custom events either
 * refresh that tree or, on "Save", validate the panels and write the chosen members back into the
 * shared list.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.Workflow.PlugIns.Participant;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.WorkflowMember;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns.MessageSet
{
    [Description("监控消息接收人设计器插件")]
    public class ParticipantOnlyEditForWarn : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Key of the participant-type tree. CustomEvents, GetTreeViewData and TreeNodeClick each
        /// compare against the same text written out as a literal, so a rename must touch all of
        /// them.
        /// </summary>
        protected const string FTREEPARTICIPANTTYPE = "FTreeParticipantType";

        /// <summary>
        /// Key of the container that holds the member design panels. It is disabled on initialize
        /// and enabled the first time the tree raises a custom event.
        /// </summary>
        protected const string FParticipantDesignPanel = "FParticipantDesignPanel";

        /// <summary>
        /// Stays null when the parent session holds no "_WF_FlowDesignContextData" entry, and the
        /// manager is then built with null.
        /// </summary>
        private FlowDesignContextData _flowDesignContextData;

        /// <summary>
        /// Created in OnSetLayoutInfo. Every later handler uses it, so nothing else may run before
        /// layout setup.
        /// </summary>
        private ParticipantDesignManager _participantDesignManager;
        /// <summary>
        /// 父窗体中参与者对象列表键值
        /// </summary>
        public string MembersSessionName { get; set; }


        /// <summary>
        /// 设置布局
        /// </summary>
        /// <param name="e"></param>
        public override void OnSetLayoutInfo(SetLayoutInfoArgs e)
        {
            // 获取当前参与者对象
            GetMembersFromParent();

            // 获取设计器上下文信息
            GetDesignContextData();

            // Both fields it reads must already be loaded, which is why the two session reads
            // above come first.
            _participantDesignManager = new ParticipantDesignManager(View, _flowDesignContextData, false);

            // Panels are added to a copy, so the shared form metadata passed in through the open
            // parameters keeps none of this view's panels.
            var formMetadata = (FormMetadata)ObjectUtils.CreateCopy(View.OpenParameter.FormMetaData);

            LayoutInfo layoutInfo = formMetadata.GetLayoutInfo();

            _participantDesignManager.BuildMemberPanelAppearances(layoutInfo, FParticipantDesignPanel);

            e.LayoutInfo = layoutInfo;
        }

        /// <summary>
        /// 统一初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // Keeps the panel read-only until the user interacts with the tree. CustomEvents turns
            // it back on.
            View.GetControl(FParticipantDesignPanel).Enabled = false;
        }

        /// <summary>
        /// 绑定参与者对象
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(EventArgs e)
        {
            // Pushes the members read from the parent session into the manager's panels, which is
            // only possible once the manager exists.
            BindMembers();
        }

        /// <summary>
        /// 绑定参与者对象
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            // Shows the panels, loads their pages and then hides every one, so that only the first
            // node's panel ends up visible.
            _participantDesignManager.ShowMemberPanelAppearances("FParticipantDesignPanel");
            _participantDesignManager.LoadMemberDesignPages();
            _participantDesignManager.HideAllMemberPanels();
            View.GetControl(_participantDesignManager.FirstNodeKey).Visible = true;
        }

        /// <summary>
        /// 自定义事件
        /// </summary>
        /// <param name="e"></param>
        public override void CustomEvents(CustomEventsArgs e)
        {
            // Events are matched on the key first, so an event from the tree is handled here
            // whatever its name.
            if (e.Key.EqualsIgnoreCase("FTreeParticipantType"))
            {
                View.GetControl("FParticipantDesignPanel").Enabled = true;
                ParticipantHelper.RefreshParticipantTree(View, _participantDesignManager, "FTreeParticipantType", "");
            }
            else if (e.EventName.EqualsIgnoreCase("MemberChanged"))
            {
                // The client's event payload is passed on as the last argument of the refresh. The
                // tree and save branches pass an empty string.
                string eventArgs = e.EventArgs;
                ParticipantHelper.RefreshParticipantTree(View, _participantDesignManager, "FTreeParticipantType", eventArgs);
            }
            else if (e.EventName.EqualsIgnoreCase("Save"))
            {
                SaveMembers();
            }
        }

        /// <summary>
        /// 树返回
        /// </summary>
        /// <param name="treeNodeArgs"></param>
        /// <returns></returns>
        public override List<TreeNode> GetTreeViewData(TreeNodeArgs treeNodeArgs)
        {
            string key = treeNodeArgs.Key;
            TreeView treeView = View.GetControl<TreeView>(key);

            // A key that does not resolve to a tree view gets null back rather than an empty list.
            if (treeView == null)
            {
                return null;
            }

            treeView.SetRootVisible(false);

            treeView.SetExpanded(true);

            List<TreeNode> treeNodes = new List<TreeNode>();

            // For any other tree key the empty list created above is what gets returned.
            if (key.EqualsIgnoreCase("FTreeParticipantType"))
            {
                treeNodes = _participantDesignManager.GetTreeNodes();
            }

            // Asks the client to expand each top-level node. Child nodes are not expanded one by
            // one.
            treeNodes.ForEach(delegate (TreeNode p)
            {
                treeView.InvokeControlMethod("ExpandNode", p.id);
            });

            // When the first top-level node has children, the first of them is checked as the
            // default selection.
            if (treeNodes != null && treeNodes.Count > 0 && treeNodes[0].children != null)
            {
                treeView.SetNodesChecked(treeNodes[0].children[0].id);
            }

            return treeNodes;
        }

        /// <summary>
        /// 设计者节点点击
        /// </summary>
        /// <param name="e"></param>
        public override void TreeNodeClick(TreeNodeArgs e)
        {
            if (!e.Key.EqualsIgnoreCase("FTreeParticipantType"))
            {
                return;
            }

            string nodeId = e.NodeId;

            // Clicks on nodes that have no appearance of the same id in the layout change nothing.
            if (View.LayoutInfo.GetAppearance(nodeId) == null)
            {
                return;
            }

            // Hides all panels first, then shows only the one whose control key equals the clicked
            // node id.
            _participantDesignManager.HideAllMemberPanels();

            Control control = View.GetControl(nodeId);

            if (control != null)
            {
                control.Visible = true;
            }

            ParticipantHelper.RefreshParticipantTree(View, _participantDesignManager, "FTreeParticipantType", "");
        }

        /// <summary>
        /// 参与者
        /// </summary>
        protected List<IMember> _members = new List<IMember>();

        /// <summary>
        /// 从父窗体获取参与者对象
        /// </summary>
        private void GetMembersFromParent()
        {
            object value = null;

            // Members are read under the fixed key "_WF_Members".
            View.ParentFormView.Session.TryGetValue("_WF_Members", out value);

            if (value == null)
            {
                // With no session entry, the editor starts from an empty list that no other object
                // holds.
                _members = new List<IMember>();
            }
            else
            {
                _members = (value as List<IMember>);
            }
        }

        /// <summary>
        /// 获取设计器上下文信息
        /// </summary>
        private void GetDesignContextData()
        {
            object value = null;

            View.ParentFormView.Session.TryGetValue("_WF_FlowDesignContextData", out value);

            // A missing entry leaves the field as it is. An entry of a different type falls back
            // to a context built with a null element.
            if (value != null)
            {
                _flowDesignContextData = (value as FlowDesignContextData);
                if (_flowDesignContextData == null)
                {
                    _flowDesignContextData = new FlowDesignContextData(Context, null);
                }
            }
        }

        /// <summary>
        /// 绑定参与者对象
        /// </summary>
        private void BindMembers()
        {
            _participantDesignManager.BindParticipant(_members);
        }

        /// <summary>
        /// 保存人员
        /// </summary>
        private void SaveMembers()
        {
            // Nothing is written when the manager's check fails, and _members keeps its earlier
            // contents.
            if (!_participantDesignManager.CheckParticipant())
            {
                return;
            }

            List<IMember> participant = _participantDesignManager.GetParticipant();

            // Updates the list in place instead of assigning a new one, so any holder of this same
            // list instance, such as the one read from the parent session, sees the saved members.
            _members.Clear();

            _members.AddRange(participant);
        }
    }
}
