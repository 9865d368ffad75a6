/*
 * Form plug-in that edits a list of workflow participants handed over by its parent form, without
 * a scheme. OnSetLayoutInfo runs first: it takes the member list and the flow design context out
 * of the parent's session, builds the ParticipantDesignManager from them and adds the member
 * panels to the layout. The later events depend on that manager: new data binds the members, bound
 * data shows the panels with only the first one visible, and tree clicks switch panels. A "Save"
 * custom event validates the input and writes the result back into the same list object taken from
 * the session, so the parent sees the edits through that shared reference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Contracts.Workflow;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;


namespace Kingdee.BOS.Workflow.PlugIns.Participant
{
    [Description("参与人集成配置界面，不带方案")]
    public class ParticipantOnlyEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Replaced in GetMembersFromParent by the parent's list, or by a fresh empty list when the
        /// parent passed none.
        /// </summary>
        protected List<IMember> _members = new List<IMember>();
        private FlowDesignContextData _flowDesignContextData;
        protected const string FTREEPARTICIPANTTYPE = "FTreeParticipantType";
        protected const string FParticipantDesignPanel = "FParticipantDesignPanel";
        /// <summary>
        /// Created in OnSetLayoutInfo; every later event handler uses it, so it is null until that
        /// event has run.
        /// </summary>
        internal ParticipantDesignManager _participantDesignManager;

        public override void OnSetLayoutInfo(SetLayoutInfoArgs e)
        {
            // Members and design context are read before the manager is built because the context
            // goes into its constructor.
            GetMembersFromParent();
            GetDesignContextData();
            _participantDesignManager = new ParticipantDesignManager(this.View, this._flowDesignContextData, false);
            //构造成新的布局信息
            FormMetadata formMetadata = (FormMetadata)ObjectUtils.CreateCopy(View.OpenParameter.FormMetaData);
            LayoutInfo oldLayoutInfo = formMetadata.GetLayoutInfo();
            _participantDesignManager.BuildMemberPanelAppearances(oldLayoutInfo, FParticipantDesignPanel);
            e.LayoutInfo = oldLayoutInfo;


        }

        public override void OnInitialize(InitializeEventArgs e)
        {
            // The design panel stays disabled until a custom event arrives from the
            // participant-type tree.
            this.View.GetControl(FParticipantDesignPanel).Enabled = false;
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            this.BindMembers();

        }

        public override void AfterBindData(EventArgs e)
        {
            this._participantDesignManager.ShowMemberPanelAppearances(FParticipantDesignPanel);
            this._participantDesignManager.LoadMemberDesignPages();
            // After the design pages load, all member panels are hidden and only the panel the
            // manager reports as first is shown again.
            this._participantDesignManager.HideAllMemberPanels();
            this.View.GetControl(this._participantDesignManager.FirstNodeKey).Visible = true;
        }

        public override void CustomEvents(CustomEventsArgs e)
        {
            // Keys and event names are compared case-insensitively; any event from the type tree
            // enables the panel and refreshes the tree with an empty node id, while
            // "MemberChanged" passes its event argument on as the node id.
            if (StringUtils.EqualsIgnoreCase(e.Key, FTREEPARTICIPANTTYPE))
            {
                this.View.GetControl(FParticipantDesignPanel).Enabled = true;
                ParticipantHelper.RefreshParticipantTree(View, this._participantDesignManager, FTREEPARTICIPANTTYPE, "");
            }
            else if (StringUtils.EqualsIgnoreCase(e.EventName, "MemberChanged"))
            {
                string nodeId = e.EventArgs;
                ParticipantHelper.RefreshParticipantTree(View, this._participantDesignManager, FTREEPARTICIPANTTYPE, nodeId);
            }
            else if (StringUtils.EqualsIgnoreCase(e.EventName, "Save"))
            {
                this.SaveMembers();
            }
        }

        public override List<TreeNode> GetTreeViewData(TreeNodeArgs treeNodeArgs)
        {
            string key = treeNodeArgs.Key;
            var treeview = this.View.GetControl<TreeView>(key);
            // When no control has this key, null is returned; for any other tree key an empty list
            // is returned.
            if (treeview == null)
            {
                return null;
            }
            treeview.SetRootVisible(false);
            treeview.SetExpanded(true);
            List<TreeNode> treeNodes = new List<TreeNode>();
            if (StringUtils.EqualsIgnoreCase(key, FTREEPARTICIPANTTYPE))
            {
                treeNodes = _participantDesignManager.GetTreeNodes();
            }
            // Only the top-level nodes are expanded, one "ExpandNode" call per node.
            treeNodes.ForEach(p => treeview.InvokeControlMethod("ExpandNode", p.id));
            return treeNodes;
        }

        public override void TreeNodeClick(TreeNodeArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.Key, FTREEPARTICIPANTTYPE))
            {
                string nodeId = e.NodeId;
                // Node ids that have no appearance in the layout do nothing, so only nodes
                // matching a member panel switch the visible panel.
                if (View.LayoutInfo.GetAppearance(nodeId) == null)
                {
                    return;
                }
                _participantDesignManager.HideAllMemberPanels();
                Control control = View.GetControl(nodeId);
                if (control != null)
                {
                    control.Visible = true;
                }
                ParticipantHelper.RefreshParticipantTree(View, this._participantDesignManager, FTREEPARTICIPANTTYPE, "");

            }
        }

        #region 数据载入和保存

        /// <summary>
        /// 从父窗体取传参对象
        /// </summary>
        private void GetMembersFromParent()
        {
            object members = null;
            // The parent stores the list under "_WF_Members"; when the entry is missing an empty
            // list is used and saves stay local to this form.
            this.View.ParentFormView.Session.TryGetValue("_WF_Members", out members);
            if (members == null)
            {
                this._members = new List<IMember>();
                return;
            }
            this._members = members as List<IMember>;
            // The entry is cleared and removed once read, so each handed-over list is picked up by
            // one open of this form.
            this.View.ParentFormView.Session["_WF_Members"] = null;
            this.View.ParentFormView.Session.Remove("_WF_Members");
        }

        /// <summary>
        /// 获取设计时数据
        /// </summary>
        private void GetDesignContextData()
        {
            object obj = null;
            this.View.ParentFormView.Session.TryGetValue("_WF_FlowDesignContextData", out obj);
            // The context entry is removed whether or not it was present; when absent the field
            // stays null and null reaches the manager's constructor.
            this.View.ParentFormView.Session["_WF_FlowDesignContextData"] = null;
            this.View.ParentFormView.Session.Remove("_WF_FlowDesignContextData");
            if (obj == null)
            {
                return;
            }
            this._flowDesignContextData = obj as FlowDesignContextData;
            if (this._flowDesignContextData == null)
            {
                // A value of some other type is replaced by a fresh context built from the current
                // Context.
                this._flowDesignContextData = new FlowDesignContextData(base.Context, null);
            }
        }

        /// <summary>
        /// 初始化参与人界面
        /// </summary>
        private void BindMembers()
        {
            this._participantDesignManager.BindParticipant(_members);
        }

        /// <summary>
        /// 把参与人界面数据保存在传参对象
        /// </summary>
        private void SaveMembers()
        {
            // When the check fails the list is left as it was.
            if (!this._participantDesignManager.CheckParticipant())
            {
                return;
            }
            List<IMember> members = _participantDesignManager.GetParticipant();
            // The list is cleared and refilled in place rather than replaced, because the parent
            // holds the same instance.
            this._members.Clear();
            this._members.AddRange(members);
        }

        #endregion
    }


}
