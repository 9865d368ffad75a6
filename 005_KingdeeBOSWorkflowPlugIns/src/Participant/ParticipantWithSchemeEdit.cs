/*
 * Hosts an editing form for an ordered list of workflow participant schemes (ActionParticipant).
 * Each scheme holds a name, a rule condition, a single or combination scheme type and a list of
 * receiver members. The list and the flow design context are taken once from the parent form's
 * session, and OnSetLayoutInfo uses them to build the ParticipantDesignManager that owns the
 * member panels and the participant-type tree. The scheme-list tree mirrors _participants by id,
 * and _currParticipant is the scheme bound to the fields and panels. Edits stay in the model until
 * SaveParticipant copies them back; it runs before each switch, add or copy, so an empty scheme
 * name stops those actions.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.PlugIns.Expression;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Workflow.Extends.Elements;

namespace Kingdee.BOS.Workflow.PlugIns.Participant
{
	/// <summary>
	/// 参与人集成配置界面
	/// </summary>
	[DisableHotUpdateAttribute]
	[System.ComponentModel.Description("参与人集成配置界面，带方案")]
	public class ParticipantWithSchemeEdit : AbstractDynamicFormPlugIn
	{
		/// <summary>
		/// Schemes in display order. A scheme's position plus one is the level number in its tree
		/// node text, so reordering or removing entries changes node labels.
		/// </summary>
		private List<ActionParticipant> _participants = new List<ActionParticipant>();
		/// <summary>
		/// Scheme currently bound to the fields and member panels; save, copy and test all read the
		/// panels into or alongside this object.
		/// </summary>
		private ActionParticipant _currParticipant;
		private FlowDesignContextData _flowDesignContextData;
		/// <summary>
		/// Created in OnSetLayoutInfo and used by the later data-binding, tree and toolbar
		/// handlers, so the layout step has to run first.
		/// </summary>
		private ParticipantDesignManager _participantDesignManager;
		/// <summary>
		/// Set to true only once GetTreeViewData has served the participant-type tree; CustomEvents
		/// waits on it before selecting nodes.
		/// </summary>
		private bool _isLoadTreeData = false;

		private const string PARTICIPANTNAMEFORMID = "WF_D_ParticipantScheme";

		private const string EXPRESS_FORMID = "WF_T_StartCondition";

		private const string FSCHEMELIST = "FSchemeList";

		private const string FTREEPARTICIPANTTYPE = "FTreeParticipantType";

		/// <summary>
		/// Taken from the FormID open parameter in OnInitialize and passed on to the condition and
		/// test forms.
		/// </summary>
		private string _formId = "";

		/// <summary>
		/// Participants and context are loaded before the manager is built, because the manager is
		/// constructed with the context data. The member panels are added to the layout of the
		/// metadata returned by CreateCopy, and that layout becomes this form's layout.
		/// </summary>
		public override void OnSetLayoutInfo(SetLayoutInfoArgs e)
		{
            this.GetParticipants();
            this.GetDesignContextData();
            _participantDesignManager = new ParticipantDesignManager(this.View, this._flowDesignContextData, true);

            var newMeta = (FormMetadata)this.View.OpenParameter.FormMetaData.CreateCopy();
            var layout = (LayoutInfo)newMeta.GetLayoutInfo();
			_participantDesignManager.BuildMemberPanelAppearances(layout, "FParticipantDesignPanel");
            e.LayoutInfo = layout;
        }
		public override void OnInitialize(InitializeEventArgs e)
		{
            // Convert.ToString turns a missing (null) parameter into an empty string.
            this._formId = Convert.ToString(e.Paramter.GetCustomParameter("FormID"));

            // The scheme detail panel stays disabled until a scheme node is clicked in the scheme
            // list.
            this.View.GetControl("FPanelSchemeParticipant").Enabled = false;
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            // Fills the fields and member panels from the scheme chosen as current in
            // GetParticipants.
            this.BindParticipant(_currParticipant);
        }

        public override void AfterBindData(EventArgs e)
        {
            // Shows either the combination panel or the single-participant panel, to match the
            // bound scheme type.
            this.SetSchemType();

            this._participantDesignManager.ShowMemberPanelAppearances("FParticipantDesignPanel");
            this._participantDesignManager.LoadMemberDesignPages();
            this._participantDesignManager.LoadCombinationPage("FPanelCombination");
            this._participantDesignManager.HideAllMemberPanels();
            // After every member panel is hidden, only the panel of the manager's first tree node
            // is shown, matching the node CustomEvents selects later.
            this.View.GetControl(this._participantDesignManager.FirstNodeKey).Visible = true;
        }

        public override void CustomEvents(CustomEventsArgs e)
        {
            // If the participant-type tree has not been served yet, the event is fired again
            // through the client, with 1000 as its delay argument, and each repeat checks again.
            // Only after that tree is loaded are the current scheme and the first participant-type
            // node selected.
            if (StringUtils.EqualsIgnoreCase(e.Key, FSCHEMELIST))
            {
                if (!_isLoadTreeData)
                {
                    ViewUtils.FireClientCustomEvents(this.View, FSCHEMELIST, "TreeViewDataSourceChanged", 1000, null);
                    return;
                }
                this.View.GetControl<TreeView>(FSCHEMELIST).Select(this._currParticipant.Id);
                ParticipantHelper.RefreshParticipantTree(this.View, this._participantDesignManager, FTREEPARTICIPANTTYPE, "");
                this.View.GetControl<TreeView>(FTREEPARTICIPANTTYPE).Select(this._participantDesignManager.FirstNodeKey);
                return;
            }

            // MemberChanged passes its event argument to the tree refresh as the operation type. A
            // Save from the client goes through the same SaveParticipant as the toolbar.
            if (StringUtils.EqualsIgnoreCase(e.EventName, "MemberChanged"))
            {
                var operationType = e.EventArgs;
                ParticipantHelper.RefreshParticipantTree(this.View, this._participantDesignManager, FTREEPARTICIPANTTYPE, operationType);
            }
            else if (StringUtils.EqualsIgnoreCase(e.EventName, "Save"))
            {
                SaveParticipant();
            }
        }

        /// <summary>
        /// Serves data for both trees: the manager's nodes for the participant-type tree, one node
        /// per scheme for the scheme list, and an empty list for any other tree. A key with no
        /// TreeView control gets null.
        /// </summary>
        public override List<TreeNode> GetTreeViewData(TreeNodeArgs treeNodeArgs)
		{
			string key = treeNodeArgs.Key;

            TreeView treeview = this.View.GetControl<TreeView>(key);
            if (treeview == null)
            {
                return null;
            }
            treeview.SetRootVisible(false);
            treeview.SetExpanded(true);
			List<TreeNode> list = new List<TreeNode>();
			if (StringUtils.EqualsIgnoreCase(key, FTREEPARTICIPANTTYPE))
			{
				list = _participantDesignManager.GetTreeNodes();
			}
			else if (StringUtils.EqualsIgnoreCase(key, FSCHEMELIST))
			{
				// 构建方案列表
				list = BuildSchemeList();
			}

			// Expands each returned top-level node so the tree opens fully.
			list.ForEach(p => 
                treeview.InvokeControlMethod("ExpandNode", p.id));
            // Marks the participant-type tree as loaded, which ends the waiting in CustomEvents.
            if (StringUtils.EqualsIgnoreCase(key, FTREEPARTICIPANTTYPE))
            {
                _isLoadTreeData = true;
            }
            return list;

        }
		public override void TreeNodeClick(TreeNodeArgs e)
		{
			// A participant-type node with no layout appearance of its own is ignored. Otherwise
			// all member panels are hidden and only the clicked one is shown.
			if (StringUtils.EqualsIgnoreCase(e.Key, FTREEPARTICIPANTTYPE))
			{
				string nodeId = e.NodeId;
				// 获取点击的 组织类型点的面板
				if (this.View.LayoutInfo.GetAppearance(nodeId) == null)
				{
					return;
				}

                this._participantDesignManager.HideAllMemberPanels();

                Control vie2 = this.View.GetControl(nodeId);
				if (vie2 != null)
				{
					vie2.Visible = true;
				}
                // The report-line panel alone gets a red hint that its reference field must carry
                // a position; any other panel hides the hint and clears its text.
                ParticipantHelper.RefreshParticipantTree(this.View, this._participantDesignManager, FTREEPARTICIPANTTYPE, "");
                // 显示、隐藏 页签上的提示页面
                if (StringUtils.EqualsIgnoreCase(nodeId, "FPanelReportLine"))
                {
					this.View.GetControl("FPanelTips").Visible = true;
                    string tips = ResManager.LoadKDString("汇报关系参照物必须是携带岗位的字段，例如：岗位字段、任岗员工字段。", "002406030049098", SubSystemType.WF);
                    this.View.GetControl("FLabelTips").SetCustomPropertyValue("Text", tips);
                    this.View.GetControl("FLabelTips").SetCustomPropertyValue("ForeColor", "#ff0000");
                }
                else
                {
					this.View.GetControl("FPanelTips").Visible = false;
                    this.View.GetControl("FLabelTips").SetCustomPropertyValue("Text", "");
                }
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, FSCHEMELIST))
            {
                // 保存当前参与人的编辑状态
                this.SaveParticipant();

                // Because the current scheme is saved first, an empty name throws and the switch
                // does not happen. Ids are matched case-insensitively, and an unknown id leaves
                // the current scheme bound.
                if (this._participants.Any(t => StringUtils.EqualsIgnoreCase(t.Id, e.NodeId)))
                {
                    this._currParticipant = this._participants.First(t => StringUtils.EqualsIgnoreCase(t.Id, e.NodeId));

                    this.BindParticipant(this._currParticipant);

                    this.View.GetControl("FPanelSchemeParticipant").Enabled = true;
                }
            }
        }

        /// <summary>
        /// New and Save As first ask for a name in a separate form and run their action only if a
        /// name comes back (see AddParticipant).
        /// </summary>
        public override void ToolBarItemClick(BarItemClickEventArgs e)
        {
            switch (e.BarItemKey)
            {
                case "tbNew":
                    deleAddParticipant dele = new deleAddParticipant(this.NewParticipant);
                    this.AddParticipant(dele);
                    break;

                case "tbSave":
                    this.SaveParticipant();
                    break;

                case "tbSaveAs":
                    deleAddParticipant dele2 = new deleAddParticipant(this.SaveAsParticipant);
                    this.AddParticipant(dele2);
                    break;

                case "tbDelete":
                    this.DeleteParticipant();
                    break;

                case "tbUp":
                    this.MoveUp();
                    break;

                case "tbDown":
                    this.MoveDown();
                    break;

                case "tbTest":
                    this.ShowParticipantTestForm();
                    break;
            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // The key is upper-cased so that any casing of the condition field's key matches. F7
            // on that field opens the condition editor.
            string fieldKey = e.FieldKey.ToUpperInvariant();
            switch (fieldKey)
            {
                case "FCONDITION":
                    this.ShowExpressionDynamicForm();
                    break;
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            // The group field holds the scheme type as text: "1" is stored as Single and any other
            // value as Combination, and the panels switch at once.
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, ParticpantGroupKey))
            {
                if (StringUtils.EqualsIgnoreCase(e.NewValue.ToString(), "1"))
                {
                    this._currParticipant.SchemeType = ParticipantSchemeType.Single;
                }
                else
                {
                    this._currParticipant.SchemeType = ParticipantSchemeType.Combination;
                }
                this.SetSchemType();
            }
        }

        /// <summary>
        /// Reads the participant list from the parent form's session, then nulls and removes the
        /// entry so it is taken only once. With no parent, no session, or no list or an empty one,
        /// a single default scheme with an empty RuleExpression is used. The first scheme becomes
        /// current.
        /// </summary>
        private void GetParticipants()
        {
            LocaleValue name = MultiLangUtil.LoadUseLanguageValue(base.Context, ResManager.LoadKDString("缺省方案", "002406030017470", SubSystemType.WF, new object[0]), "002406030017470", SubSystemType.WF);
            ActionParticipant actionParticipant = new ActionParticipant(name);
            actionParticipant.Condition = new RuleExpression();
            object obj = null;
            if (this.View.ParentFormView != null && this.View.ParentFormView.Session != null)
            {
                this.View.ParentFormView.Session.TryGetValue("_WF_Participants", out obj);
                this.View.ParentFormView.Session["_WF_Participants"] = null;
                this.View.ParentFormView.Session.Remove("_WF_Participants");
            }
            this._participants = ((obj as List<ActionParticipant>) ?? new List<ActionParticipant>());
            if (this._participants.Count == 0)
            {
                this._participants.Add(actionParticipant);
            }
            this._currParticipant = this._participants[0];
        }

        /// <summary>
        /// Takes the flow design context from the parent session in the same one-time way. Without
        /// it, a new FlowDesignContextData is built from the current context.
        /// </summary>
        private void GetDesignContextData()
        {
            object obj = null;
            if (this.View.ParentFormView != null)
            {
                this.View.ParentFormView.Session.TryGetValue("_WF_FlowDesignContextData", out obj);
                this.View.ParentFormView.Session["_WF_FlowDesignContextData"] = null;
                this.View.ParentFormView.Session.Remove("_WF_FlowDesignContextData");
            }
            this._flowDesignContextData = (obj as FlowDesignContextData) ?? new FlowDesignContextData(base.Context, null);
        }

        private void SetSchemType()
        {
            if (this._currParticipant.SchemeType == ParticipantSchemeType.Single)
            {
                this.View.GetControl("FPanelCombination").Visible = false;
                this.View.GetControl("FPanelParticipantOnly").Visible = true;
            }
            else
            {
                this.View.GetControl("FPanelCombination").Visible = true;
                this.View.GetControl("FPanelParticipantOnly").Visible = false;
            }
        }

        /// <summary>
        /// Condition.Name is made non-null before it is serialized to JSON for the condition form.
        /// That form also receives the form id, the current filter and condition texts, and the
        /// condition context data as its tree source.
        /// </summary>
        private void ShowExpressionDynamicForm()
        {
            DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
            if (this._currParticipant.Condition.Name == null)
            {
                this._currParticipant.Condition.Name = new LocaleValue();
            }
            LocaleValue name = this._currParticipant.Condition.Name;
            string filterExpression = this._currParticipant.Condition.FilterExpression;
            string conditionExpression = this._currParticipant.Condition.ConditionExpression;
            string compiledExpression = this._currParticipant.Condition.CompiledExpression;
            dynamicFormShowParameter.FormId = "WF_T_StartCondition";
            dynamicFormShowParameter.CustomParams.Add("FormID", this._formId);
            dynamicFormShowParameter.CustomParams.Add("Filter", filterExpression);
            dynamicFormShowParameter.CustomParams.Add("Condition", conditionExpression);
            dynamicFormShowParameter.CustomParams.Add("Name", JsonConvert.SerializeObject(name));
            dynamicFormShowParameter.CustomParams.Add("IsLoadEntry", false.ToString());
            dynamicFormShowParameter.CustomParams.Add("TreeDataSource", JsonConvert.SerializeObject(this._flowDesignContextData.ConditionContextData));
            dynamicFormShowParameter.CustomParams.Add("ParticipantCondition", true.ToString());
            this.View.ShowForm(dynamicFormShowParameter, delegate (FormResult e)
            {
                if (e.ReturnData != null)
                {
                    // The returned list holds, in order: the condition name, the filter
                    // expression, a filter SQL text and the condition text.
                    ArrayList arrayList = e.ReturnData as ArrayList;
                    LocaleValue conditionName = arrayList[0] as LocaleValue;
                    string str = arrayList[1] as string;
                    string text = arrayList[2] as string;
                    string conditionText = arrayList[3] as string;
                    // The compiled expression joins the converted filter SQL and the condition
                    // text. With "A" and "B" it becomes "A AND ( B )"; with an empty converted
                    // filter it is just "B"; with a blank condition it is the converted filter
                    // alone.
                    string compiledText = ExpressionUtils.FilterSQLToExpression(text);
                    if (!string.IsNullOrWhiteSpace(conditionText))
                    {
                        compiledText = (string.IsNullOrWhiteSpace(compiledText) ? conditionText : (compiledText + " AND ( " + conditionText + " )"));
                    }
                    this._currParticipant.Condition.Name = conditionName;
                    this._currParticipant.Condition.FilterExpression = str;
                    this._currParticipant.Condition.ConditionExpression = conditionText;
                    this._currParticipant.Condition.CompiledExpression = compiledText;
                    // The condition field shows the name's text, or an empty string when the form
                    // returned no name.
                    if (this._currParticipant.Condition.Name != null)
                    {
                        base.Model.SetValue("FCondition", this._currParticipant.Condition.Name.ToString());
                        return;
                    }
                    this.View.Model.SetValue("FCondition", "");
                }
            });
        }
        private const string SchemeNameFieldKey = "FSchemeName";

        private const string ConditionFieldKey = "FCondition";

        private const string ParticpantGroupKey = "FParticipantGroup";

        /// <summary>
        /// One node per scheme, in list order, with GetNodeText giving each its level label.
        /// </summary>
        private List<TreeNode> BuildSchemeList()
        {
            List<TreeNode> list = new List<TreeNode>();
            foreach (ActionParticipant participant in this._participants)
            {
                TreeNode item = new TreeNode
                {
                    id = participant.Id,
                    text = this.GetNodeText(participant)
                };
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// 把方案中的参与人绑定到界面上来
        /// </summary>
        /// <param name="actionParticipant"> 当前编辑的参与人</param>
        private void BindParticipant(ActionParticipant actionParticipant)
        {
            // The field gets a clone of the stored name; SaveParticipant later writes a clone of
            // the field's value back into the scheme.
            LocaleValue value = (LocaleValue)actionParticipant.Name.Clone();
            this.View.Model.SetValue(SchemeNameFieldKey, value);
            if (actionParticipant.Condition.Name != null)
            {
                this.View.Model.SetValue(ConditionFieldKey, actionParticipant.Condition.Name.ToString());
            }
            else
            {
                this.View.Model.SetValue(ConditionFieldKey, "");
            }

            // The scheme type is written as its integer value in text, the form that DataChanged
            // and SaveParticipant read back.
            this.View.Model.SetValue(ParticpantGroupKey, ((int)actionParticipant.SchemeType).ToString());
            // Loads this scheme's receivers into the member panels and refreshes the
            // participant-type tree to match them.
            this._participantDesignManager.BindParticipant(actionParticipant.Receivers);
            ParticipantHelper.RefreshParticipantTree(this.View, this._participantDesignManager, FTREEPARTICIPANTTYPE, "");
        }

        /// <summary>
        /// Action that runs with the name returned by the name form: NewParticipant or
        /// SaveAsParticipant.
        /// </summary>
        private delegate void deleAddParticipant(LocaleValue name);

        private void AddParticipant(deleAddParticipant dele)
        {
            DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
            dynamicFormShowParameter.FormId = "WF_D_ParticipantScheme";
            this.View.ShowForm(dynamicFormShowParameter, delegate (FormResult result)
            {
                // Nothing happens if the name form returns no name.
                if (!result.ReturnData.IsNullOrEmptyOrWhiteSpace())
                {
                    dele(result.ReturnData as LocaleValue);
                }
            });
        }

        /// <summary>
        /// Saves the current scheme first, so an empty current name throws and no scheme is added.
        /// The new scheme is appended before its node is built, so its label carries the new count:
        /// with two existing schemes it becomes level 3.
        /// </summary>
        private void NewParticipant(LocaleValue name)
        {
            // 保存当前参与人的编辑状态
            this.SaveParticipant();

            // 创建一个新参与人
            this._currParticipant = new ActionParticipant(name);
            this._currParticipant.Condition = new RuleExpression();
            this._currParticipant.Receivers = new List<Kingdee.BOS.WorkflowMember.IMember>();
            this._participants.Add(this._currParticipant);
            // Adds and selects the node, then binds the empty scheme to the fields and panels.
            this.AddSchemeNode(this._currParticipant);
            this.BindParticipant(this._currParticipant);
        }

        /// <summary>
        /// Copies the current scheme under a new name and a new id from the database sequence. The
        /// condition fields are copied across. GetParticipant runs after the switch, so it writes
        /// the members still shown in the panels into the copy; the panels are not re-bound and
        /// keep showing those members.
        /// </summary>
        private void SaveAsParticipant(LocaleValue name)
        {
            // 保存当前参与人的编辑状态
            this.SaveParticipant();
            var lastParticipant = this._currParticipant;

            //克隆一个新参与人
            this._currParticipant = new ActionParticipant(name);
            this._currParticipant.Id = DBServiceHelper.GetSequenceString(Context, 1)[0];
            this._currParticipant.Condition = new RuleExpression();
            if (lastParticipant.Condition.Name != null)
            {
                this._currParticipant.Condition.Name = lastParticipant.Condition.Name.Clone() as LocaleValue;
            }
            this._currParticipant.Condition.CompiledExpression = lastParticipant.Condition.CompiledExpression;
            this._currParticipant.Condition.ConditionExpression = lastParticipant.Condition.ConditionExpression;
            this._currParticipant.Condition.FilterExpression = lastParticipant.Condition.FilterExpression;

            this._participants.Add(this._currParticipant);

            this.GetParticipant();
            this.AddSchemeNode(this._currParticipant);
        }

        /// <summary>
        /// Appends and selects the node, redraws the scheme list and puts the scheme's name into
        /// the name field.
        /// </summary>
        private void AddSchemeNode(ActionParticipant participant)
        {
            TreeView schemeTree = this.View.GetControl<TreeView>(FSCHEMELIST);

            TreeNode item = new TreeNode()
            {
                id = participant.Id,
                text = this.GetNodeText(participant)
            };

            schemeTree.AddNode(item);
            schemeTree.Select(participant.Id);
            this.View.UpdateView(FSCHEMELIST);

            this.Model.SetValue(SchemeNameFieldKey, participant.Name);
        }

        private string GetNodeText(ActionParticipant participant)
        {
            // The label is the one-based position plus the name, through a localized format: the
            // third scheme named X gives "3级_X". A scheme not in the list gets 0, because IndexOf
            // returns -1.
            int index = this._participants.IndexOf(participant) + 1;
            return string.Format(ResManager.LoadKDString("{0}级_{1}", "002406030017473", SubSystemType.WF), index, participant.Name);
        }

        /// <summary>
        /// Copies the fields and member panels into the current scheme and refreshes its node
        /// label. It throws WorkflowException when the name is empty, which stops each caller that
        /// saves before switching or adding.
        /// </summary>
        private void SaveParticipant()
        {
            if (this.Model.GetValue(SchemeNameFieldKey).IsNullOrEmptyOrWhiteSpace())
            {
                throw new WorkflowException(ResManager.LoadKDString("方案名称不能为空。", "002406030022972", SubSystemType.WF));
            }
            LocaleValue value = this.Model.GetValue(SchemeNameFieldKey) as LocaleValue;
            this._currParticipant.Name = value.Clone() as LocaleValue;
            // The group field text is converted back to the enum through its integer value.
            this._currParticipant.SchemeType = (ParticipantSchemeType)Convert.ToInt32(this.Model.GetValue(ParticpantGroupKey));
            // If the member check fails, the name and type set above are still kept and only the
            // receivers stay unchanged.
            this.GetParticipant();

            TreeView schemeTree = this.View.GetControl<TreeView>(FSCHEMELIST);

            schemeTree.RefreshNode(this._currParticipant.Id, new TreeNode()
            {
                id = this._currParticipant.Id,
                text = this.GetNodeText(this._currParticipant)
            });

        }

        private void GetParticipant()
        {
            if (!this._participantDesignManager.CheckParticipant())
            {
                return;
            }
            List<Kingdee.BOS.WorkflowMember.IMember> members = this._participantDesignManager.GetParticipant();
            // ToList stores a new list rather than the one the manager returned.
            this._currParticipant.Receivers = members.ToList<Kingdee.BOS.WorkflowMember.IMember>();
        }

        private void DeleteParticipant()
        {
            // The last remaining scheme cannot be deleted.
            if (this._participants.Count == 1)
            {
                return;
            }

            TreeView schemeTree = this.View.GetControl<TreeView>(FSCHEMELIST);
            schemeTree.RemoveNode(this._currParticipant.Id);

            int idx = this._participants.IndexOf(this._currParticipant);
            this._participants.Remove(this._currParticipant);
            // The scheme now at the same index takes over, or the new last one when the removed
            // scheme was last. Deleting index 2 of three leaves two schemes and selects index 1.
            if (idx >= this._participants.Count)
            {
                idx = this._participants.Count - 1;
            }
            this._currParticipant = this._participants[idx];
            this.BindParticipant(this._currParticipant);

            this.View.UpdateView(FSCHEMELIST);
        }

        private void MoveUp()
        {
            TreeView schemeTree = this.View.GetControl<TreeView>(FSCHEMELIST);

            int pos = this._participants.IndexOf(this._currParticipant);
            // Moves the current scheme one place up; the first one stays where it is.
            if (pos == 0)
            {
                return;
            }
            // Tree nodes are not moved. Instead the two nodes swap ids and texts, which gives the
            // new order and new level numbers in both labels. After the list swap, pos holds the
            // scheme that was above.
            this._participants.RemoveAt(pos);
            this._participants.Insert(pos - 1, this._currParticipant);

            schemeTree.RefreshNode(this._currParticipant.Id, new TreeNode()
            {
                id = this._participants[pos].Id,
                text = this.GetNodeText(this._participants[pos])
            });

            schemeTree.RefreshNode(this._participants[pos].Id, new TreeNode()
            {
                id = this._currParticipant.Id,
                text = this.GetNodeText(this._currParticipant)
            });

            schemeTree.Select(this._currParticipant.Id);
            this.View.UpdateView(FSCHEMELIST);
        }

        private void MoveDown()
        {
            TreeView schemeTree = this.View.GetControl<TreeView>(FSCHEMELIST);

            int pos = this._participants.IndexOf(this._currParticipant);
            // Moves the current scheme one place down; the last one stays where it is. After the
            // list swap, pos holds the scheme that was below.
            if (pos == this._participants.Count - 1)
            {
                return;
            }
            this._participants.RemoveAt(pos);
            this._participants.Insert(pos + 1, this._currParticipant);

            // Like MoveUp, this swaps the id and text of the two nodes rather than moving them;
            // as there, the lower node is rewritten first.
            schemeTree.RefreshNode(this._participants[pos].Id, new TreeNode()
            {
                id = this._currParticipant.Id,
                text = this.GetNodeText(this._currParticipant)
            });

            schemeTree.RefreshNode(this._currParticipant.Id, new TreeNode()
            {
                id = this._participants[pos].Id,
                text = this.GetNodeText(this._participants[pos])
            });

            schemeTree.Select(this._currParticipant.Id);
            this.View.UpdateView(FSCHEMELIST);
        }

        /// <summary>
        /// Builds a temporary, unsaved scheme from the name and type fields and the member panels,
        /// serializes it with WorkflowSerializer and opens the test form with it. An empty name
        /// falls back to an empty LocaleValue, and a failed member check opens nothing.
        /// </summary>
        private void ShowParticipantTestForm()
        {
            LocaleValue lv = this.Model.GetValue(SchemeNameFieldKey) as LocaleValue ?? new LocaleValue(string.Empty);
            ActionParticipant actionParticipant = new ActionParticipant();
            actionParticipant.Name = lv.Clone() as LocaleValue;
            actionParticipant.SchemeType = (ParticipantSchemeType)Convert.ToInt32(this.Model.GetValue(ParticpantGroupKey));

            if (!this._participantDesignManager.CheckParticipant())
            {
                return;
            }
            List<Kingdee.BOS.WorkflowMember.IMember> members = this._participantDesignManager.GetParticipant();
            actionParticipant.Receivers = members.ToList<Kingdee.BOS.WorkflowMember.IMember>();

            WorkflowSerializer workflowSerializer = new WorkflowSerializer();
            string xml = workflowSerializer.Serialize(actionParticipant);
            DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
            // Opened as a default-style form of 1200 by 700, with the form id and the condition
            // context data.
            dynamicFormShowParameter.OpenStyle.ShowType = ShowType.Default;
            dynamicFormShowParameter.FormId = "WF_ParticipantTest";
            dynamicFormShowParameter.Width = 1200;
            dynamicFormShowParameter.Height = 700;
            dynamicFormShowParameter.CustomParams.Add("ParticipantXml", xml);
            dynamicFormShowParameter.CustomParams.Add("FormId", this._formId);
            dynamicFormShowParameter.CustomParams.Add("TreeDataSource", JsonConvert.SerializeObject(this._flowDesignContextData.ConditionContextData));
            this.View.ShowForm(dynamicFormShowParameter);
        }
    }
}
