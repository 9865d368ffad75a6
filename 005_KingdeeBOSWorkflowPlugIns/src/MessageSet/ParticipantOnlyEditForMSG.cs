/*
 * Lets a child form edit a list of workflow members that its parent form placed in its session,
 * using a ParticipantDesignManager as the editor. OnSetLayoutInfo reads the list stored under
 * MembersSessionName and the flow design context from the parent session, builds the manager and
 * adds its member panels to the layout. After new data the members are bound into the designer;
 * after binding, the panels are loaded and only the first one is shown. Clicks on the participant
 * type tree switch the visible panel, and a "Save" custom event validates the designer and copies
 * its members back into the same list object. Subclasses only change the session key in
 * PreOpenForm.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.WorkflowMember;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns.MessageSet
{
	[Description("基础资料接收人接收人设计器插件")]
	public class ParticipantOnlyEditForMSG : AbstractDynamicFormPlugIn
    {
		/// <summary>
		/// Members being edited; SaveMembers refills this list object in place instead of replacing
		/// it, so a list taken from the parent session receives the saved members.
		/// </summary>
		protected List<IMember> _members = new List<IMember>();

		protected const string FTREEPARTICIPANTTYPE = "FTreeParticipantType";

		protected const string FParticipantDesignPanel = "FParticipantDesignPanel";

		/// <summary>
		/// Read from the parent session in GetDesignContextData and passed to the manager's
		/// constructor, so it must be loaded before the manager is created.
		/// </summary>
		private Kingdee.BOS.Workflow.PlugIns.PlugInHelper.FlowDesignContextData _flowDesignContextData;

		private Kingdee.BOS.Workflow.PlugIns.Participant.ParticipantDesignManager _participantDesignManager;
        /// <summary>
        /// Session key GetMembersFromParent reads, so PreOpenForm has to set it before
        /// OnSetLayoutInfo runs; subclasses set their own key after calling this base method.
        /// </summary>
        public string MembersSessionName { get; set; }
        /// <summary>
        /// 打开前
        /// </summary>
        /// <param name="e"></param>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);
            this.MembersSessionName = "BD_Members";
        }
        /// <summary>
        /// 设置布局信息。
        /// </summary>
        /// <param name="e">事件</param>
        public override void OnSetLayoutInfo(SetLayoutInfoArgs e)
        {
            // Members and design context are read first because the manager built next takes the
            // context in its constructor, and BindMembers later hands it the members.
            this.GetMembersFromParent();
            this.GetDesignContextData();
            this._participantDesignManager = new Kingdee.BOS.Workflow.PlugIns.Participant.ParticipantDesignManager(this.View, this._flowDesignContextData, false);

            FormMetadata formMetadata = ObjectUtils.CreateCopy(this.View.OpenParameter.FormMetaData) as FormMetadata;
            LayoutInfo layoutInfo = formMetadata.GetLayoutInfo();
            // Member panels are added to this layout, and assigning it to e.LayoutInfo makes the
            // form use it, so the panels exist on the page.
            this._participantDesignManager.BuildMemberPanelAppearances(layoutInfo, "FParticipantDesignPanel");
            e.LayoutInfo = layoutInfo;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // The design panel stays disabled until a custom event from FTreeParticipantType
            // enables it in CustomEvents.
            this.View.GetControl("FParticipantDesignPanel").Enabled = false;
        }

        /// <summary>
        /// 新增数据之后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(EventArgs e)
        {
            // Members are bound only when new data is created.
            this.BindMembers();
        }
        /// <summary>
        /// 绑定数据之后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            this._participantDesignManager.ShowMemberPanelAppearances("FParticipantDesignPanel");
            this._participantDesignManager.LoadMemberDesignPages();
            // All member panels are hidden before the first node's panel is made visible, so
            // exactly one panel shows when the form opens.
            this._participantDesignManager.HideAllMemberPanels();
            this.View.GetControl(this._participantDesignManager.FirstNodeKey).Visible = true;

        }

        /// <summary>
        /// 自定义事件
        /// 例如 点击产生事件，但是还有些关联事情要做的，可以放在这里
        /// </summary>
        /// <param name="e"></param>
        public override void CustomEvents(CustomEventsArgs e)
        {
            // 参与者类型变化
            if (StringUtils.EqualsIgnoreCase(e.Key, "FTreeParticipantType"))
            {
                this.View.GetControl("FParticipantDesignPanel").Enabled = true;
                Kingdee.BOS.Workflow.PlugIns.PlugInHelper.ParticipantHelper.RefreshParticipantTree(this.View, this._participantDesignManager, "FTreeParticipantType", "");
                // Returning here means a tree event is never also checked against the
                // MemberChanged and Save event names below.
                return;
            }
            // 成员列表变化
            if (StringUtils.EqualsIgnoreCase(e.EventName, "MemberChanged"))
            {
                // The event argument string is passed on as the member number, unlike the tree and
                // click paths, which pass an empty string.
                string memberNumber = e.EventArgs;
                Kingdee.BOS.Workflow.PlugIns.PlugInHelper.ParticipantHelper.RefreshParticipantTree(this.View, this._participantDesignManager, "FTreeParticipantType", memberNumber);
            }
            // 保存
            else if (StringUtils.EqualsIgnoreCase(e.EventName, "Save"))
            {
                this.SaveMembers();
            }
        }

        /// <summary>
        /// 设置树形控件
        /// </summary>
        /// <param name="treeNodeArgs"></param>
        /// <returns></returns>
        public override List<TreeNode> GetTreeViewData(TreeNodeArgs treeNodeArgs)
        {
            string key = treeNodeArgs.Key;
            TreeView control = this.View.GetControl<TreeView>(key);
            // Keys that are not a TreeView on this form return null, so the framework gets no node
            // data for them.
            if (control == null)
            {
                return null;
            }
            control.SetRootVisible(false);
            control.SetExpanded(true);

            // Trees other than FTreeParticipantType get an empty list, so nothing is expanded or
            // checked for them.
            var treeNodes = new List<TreeNode>();

            if (StringUtils.EqualsIgnoreCase(key, "FTreeParticipantType"))
            {
                treeNodes = this._participantDesignManager.GetTreeNodes();
            }

            treeNodes.ForEach(delegate (TreeNode p)
            {
                ((Control)control).InvokeControlMethod("ExpandNode", new object[1] { p.id });
            });
            // The first child of the first top node is marked checked, which makes the initial
            // selection match the first panel shown in AfterBindData.
            if (treeNodes != null && treeNodes.Count > 0 && treeNodes[0].children != null)
            {
                control.SetNodesChecked(((TreeNodeBase<TreeNode>)treeNodes[0].children[0]).id);
            }

            return treeNodes;
        }
        /// <summary>
        /// 节点点击事件
        /// </summary>
        /// <param name="e">节点参数对象</param>
        public override void TreeNodeClick(TreeNodeArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.Key, "FTreeParticipantType"))
            {
                // 显示成员面板
                string nodeId = e.NodeId;
                // A node id with no appearance in the layout has no panel to show, so the click
                // changes nothing and the tree is not refreshed.
                if (((IDynamicFormView)this.View).LayoutInfo.GetAppearance(nodeId) == null)
                {
                    return;
                }
                this._participantDesignManager.HideAllMemberPanels();
                Control control = this.View.GetControl(nodeId);
                if (control != null)
                {
                    control.Visible = true;
                }
                Kingdee.BOS.Workflow.PlugIns.PlugInHelper.ParticipantHelper.RefreshParticipantTree(this.View, this._participantDesignManager, "FTreeParticipantType", "");

            }
        }

        /// <summary>
        /// 从上个界面取值
        /// </summary>
        private void GetMembersFromParent()
        {
            object obj = null;
            ((Dictionary<string, object>)this.View.ParentFormView.Session).TryGetValue(this.MembersSessionName, out obj);
            if (obj == null)
            {
                this._members = new List<IMember>();
                return;
            }
            // When the entry exists, the parent's list object itself is used, which is why
            // SaveMembers edits it in place.
            this._members = (obj as List<IMember>);
        }

        /// <summary>
        /// 把临时的上下文数据对象，恢复为实际对象。
        /// </summary>
        private void GetDesignContextData()
        {
            object obj = null;
            ((Dictionary<string, object>)this.View.ParentFormView.Session).TryGetValue("_WF_FlowDesignContextData", out obj);
            if (obj == null)
            {
                // With no context entry, the field keeps its current value and the manager is
                // constructed with it as it stands.
                return;
            }
            this._flowDesignContextData = (obj as Kingdee.BOS.Workflow.PlugIns.PlugInHelper.FlowDesignContextData);
            if (this._flowDesignContextData == null)
            {
                // An entry that is not a FlowDesignContextData is replaced by a new context built
                // from the current Context.
                this._flowDesignContextData = new Kingdee.BOS.Workflow.PlugIns.PlugInHelper.FlowDesignContextData(base.Context, null);
            }
        }

        /// <summary>
        /// 将成员重新渲染到界面上。
        /// </summary>
        private void BindMembers()
        {
            this._participantDesignManager.BindParticipant(this._members);
        }

        /// <summary>
        /// 保存成员。
        /// </summary>
        private void SaveMembers()
        {
            // When validation fails, the stored members are left untouched.
            if (!this._participantDesignManager.CheckParticipant())
            {
                return;
            }
            List<IMember> participant = this._participantDesignManager.GetParticipant();
            this._members.Clear();
            this._members.AddRange(participant);
        }
    }
}
