/*
 * Drives the workflow participant-scheme editor. It takes an ordered list of ActionParticipant
 * schemes handed over through the parent view's session and shows them as a level-numbered list,
 * where the user can create, copy, rename, delete and reorder schemes and edit the current one.
 * _currParticipant is the scheme bound to the right-hand panel. Switching to another scheme
 * through the list, tbNew or tbSaveAs first calls SaveParticipant, which reads the form back into
 * that scheme so its edits are kept. A scheme is either simple, edited through per-type panels
 * driven by ParticipantTypeManager, or a combination, edited as rows of _editCombinationMember
 * that mirror the FCombination grid. F7 lookups open child forms whose callbacks write the chosen
 * values into the model and the current scheme.
 */
using Kingdee.BOS.Contracts.Workflow;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Workflow.PlugIns.ParticipantMember;
using Kingdee.BOS.Workflow.PlugIns.Expression;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models.Members;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.Workflow.Extends.Elements;

namespace Kingdee.BOS.Workflow.PlugIns.Participant
{
    /// <summary>
    /// The full scheme list lives in fields; the model only holds the values of the one scheme
    /// being edited.
    /// </summary>
    public class ParticipantEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Keys of the two trees; TreeNodeClick, BuildTreeNode and CustomEvents use them to tell
        /// the scheme list from the participant type tree.
        /// </summary>
        private const string FSCHEMELIST = "FSchemeList";
        private const string FTREEPARTICIPANTTYPE = "FTreeParticipantType";
        /// <summary>
        /// Form ids of the child forms that ask for a new scheme name and that edit the scheme
        /// condition.
        /// </summary>
        private const string PARTICIPANTNAMEFORMID = "WF_D_ParticipantScheme";
        private const string EXPRESS_FORMID = "WF_T_StartCondition";
        private const string SchemeNameFieldKey = "FSchemeName";
        private const string ConditionFieldKey = "FCondition";
        private const string CombinationFieldKey = "FParticipantGroup";

        /// <summary>
        /// Ordered schemes. A scheme's position plus one is the level shown in its node text, so
        /// reordering this list changes the level labels.
        /// </summary>
        List<ActionParticipant> _participants = new List<ActionParticipant>();
        /// <summary>
        /// Scheme currently bound to the form; delete, move up and move down find it in
        /// _participants with IndexOf.
        /// </summary>
        ActionParticipant _currParticipant;

        /// <summary>
        /// Key and name fields of the last field whose context picker was opened;
        /// SetReferenceReturnData writes the picked pair into these two fields.
        /// </summary>
        string _contextKey;
        string _contextName;
        /// <summary>
        /// Design-time context from the parent designer, passed to the context pickers, the
        /// condition form, the receiver helpers and complex member handlers.
        /// </summary>
        private PlugInHelper.FlowDesignContextData _flowDesignContextData;
        /// <summary>
        /// Id of the business form, forwarded to the condition form.
        /// </summary>
        string _formId = "";
        /// <summary>
        /// Combination member of the current scheme. Its MemberRow list is kept index-aligned with
        /// the FCombination grid rows, so grid row n edits MemberRow[n].
        /// </summary>
        private CombinationMember _editCombinationMember = new CombinationMember();
        /// <summary>
        /// Source of the participant types: tree nodes, combo items, handlers and the field and
        /// entity keys watched for changes.
        /// </summary>
        ParticipantTypeManager _participantTypeManager;

        public override void OnInitialize(InitializeEventArgs e)
        {
            // The detail panel stays disabled until a scheme is picked in the list.
            View.GetControl("FPanelRight").Enabled = false;
            _formId = e.Paramter.GetCustomParameter("FormID").ToString();
            // A blank scheme with an empty condition is set first so later binding has an object
            // even when no list is handed over; GetParticipants replaces it when one is.
            _currParticipant = new ActionParticipant();
            _currParticipant.Condition = new RuleExpression();
            GetParticipants();
            GetDesignContextData();
            // Created last; AfterBindData and the tree handlers rely on it.
            _participantTypeManager = new ParticipantTypeManager(View);
        }

        public override List<TreeNode> GetTreeViewData(TreeNodeArgs treeNodeArgs)
        {
            // Both trees are built on demand; the key decides which node set is returned.
            return BuildTreeNode(treeNodeArgs.Key);
        }

        public override void TreeNodeClick(TreeNodeArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.Key, FTREEPARTICIPANTTYPE))
            {
                // Node ids of the type tree are field keys, so the id is used directly to find the
                // control.
                string fieldKey = e.NodeId;

                // Clicks on nodes whose id has no appearance in the layout are ignored.
                if (View.LayoutInfo.GetAppearance(fieldKey) == null)
                {
                    return;
                }

                // Resets panel visibility through the manager, then shows the control of the
                // clicked field and refreshes the type tree.
                _participantTypeManager.SetPanelVisible();
                Control control = View.GetControl(fieldKey);
                if (control != null)
                    control.Visible = true;
                PlugInHelper.ParticipantHelper.RefreshParticipantTree(View, _participantTypeManager, FTREEPARTICIPANTTYPE);
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, FSCHEMELIST))
            {
                // Stores the form values into the scheme being left. If its name is empty
                // SaveParticipant throws, so the switch does not happen.
                SaveParticipant();
                // Node ids are scheme ids set by BuildSchemeList and AddSchemeNode; First throws
                // if none matches.
                _currParticipant = _participants.First(t => StringUtils.EqualsIgnoreCase(t.Id, e.NodeId));
                View.GetControl("FPanelRight").Enabled = true;
                BindParticipant(_currParticipant);
            }
        }

        public override void ToolBarItemClick(BarItemClickEventArgs e)
        {
            switch (e.BarItemKey)
            {
                // tbNew and tbSaveAs both go through AddParticipant, which asks for a name and
                // then calls the given method with it.
                case "tbNew":
                    deleAddParticipant s1 = new deleAddParticipant(NewParticipant);
                    AddParticipant(s1);
                    break;
                case "tbSave":
                    SaveParticipant();
                    break;
                case "tbSaveAs":
                    deleAddParticipant s2 = new deleAddParticipant(SaveAsParticipant);
                    AddParticipant(s2);
                    break;
                case "tbDelete":
                    DeleteParticipant();
                    break;
                case "tbUp":
                    MoveUp();
                    break;
                case "tbDown":
                    MoveDown();
                    break;
            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // Upper-casing makes the match on field keys case-insensitive.
            string fieldKey = e.FieldKey.ToUpperInvariant();
            switch (fieldKey)
            {
                case "FREFERENCE":
                    // Reference and variable fields open the design-context picker on their
                    // filtered data; the picked key and name go to the two fields set here.
                    _contextKey = "FReferenceKey";
                    _contextName = "FReference";
                    ShowDesignContextForm(_flowDesignContextData.FilteredDesignContextDataForRef);
                    break;
                case "FVARIABLENAME":
                    _contextKey = "FVariableKey";
                    _contextName = "FVariableName";
                    ShowDesignContextForm(_flowDesignContextData.FilteredDesignContextDataForVar);
                    break;
                case "FDEPARTMENTNAME":
                    DepartmentBeforeF7(e);
                    break;
                case "FBASEDEPARTMENT":
                    // The base-data lookups below only list rows that pass these status filters.
                    e.ListFilterParameter.Filter = "FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A'";
                    break;
                case "FBASESTAFF":
                    e.ListFilterParameter.Filter = "FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A'";
                    break;
                case "FBASEPOST":
                    e.ListFilterParameter.Filter = "FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A'";
                    break;
                case "FBASEROLE":
                    e.ListFilterParameter.Filter = "FFORBIDSTATUS = 'A'";
                    break;
                case "FBASEUSER":
                    e.ListFilterParameter.Filter = "FUserID <> 16394  AND FFORBIDSTATUS = 'A' AND FUserType = '1'";
                    break;
                case "FCONDITION":
                    // The condition field is not a lookup; it opens the expression editor for the
                    // current scheme.
                    ShowExpressionDynamicForm();
                    break;
                case "FVALUENAME":
                    // Value cell of a combination row; the lookup depends on the participant type
                    // chosen in that row.
                    CombinationMemberF7(e);
                    break;
            }
        }

        public override void AfterCreateNewData(System.EventArgs e)
        {
            // Fills the freshly created model with the current scheme.
            BindParticipant(_currParticipant);
        }

        public override void AfterBindData(System.EventArgs e)
        {
            // Panels follow the scheme type, the combination type combo is filled, and only the
            // first type's panel is shown.
            SetSchemType();
            BindParticipantType();
            _participantTypeManager.SetPanelVisible();
            View.GetControl(_participantTypeManager.FirstNodeKey).Visible = true;
            SetCombinationGridProperty();
        }

        public override void CustomEvents(CustomEventsArgs e)
        {
            // When the scheme list raises a custom event, the current scheme is selected again and
            // the type tree is refreshed with its first node selected.
            if (StringUtils.EqualsIgnoreCase(e.Key, FSCHEMELIST))
            {
                TreeView treeView = View.GetControl<TreeView>(FSCHEMELIST);
                treeView.Select(_currParticipant.Id);
                PlugInHelper.ParticipantHelper.RefreshParticipantTree(View, _participantTypeManager, FTREEPARTICIPANTTYPE);
                treeView = View.GetControl<TreeView>(FTREEPARTICIPANTTYPE);
                treeView.Select(_participantTypeManager.FirstNodeKey);
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            // Changing the department type clears the key and name on that row, so a value picked
            // for the old type is not kept.
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FDepartmentType"))
            {
                Model.SetValue("FDepartmentKey", null, e.Row);
                Model.SetValue("FDepartmentName", null, e.Row);
            }
            else if (StringUtils.EqualsIgnoreCase(e.Field.Key, CombinationFieldKey))
            {
                // The combo holds the scheme type as a number, written by BindParticipant. "1"
                // maps to SimpleScheme, any other value to CombinationScheme, and the panels
                // switch at once.
                if (StringUtils.EqualsIgnoreCase(e.NewValue.ToString(), "1"))
                {
                    _currParticipant.SchemeType = ParticipantSchemeType.SimpleScheme;
                }
                else
                {
                    _currParticipant.SchemeType = ParticipantSchemeType.CombinationScheme;
                }
                SetSchemType();
            }
            else if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FParticipant"))
            {
                // A new participant type in a combination row clears that row's displayed value.
                CombinationParticipantDataChanged(e);
            }
            // Any change to a field the type manager watches refreshes the type tree.
            if (_participantTypeManager.FieldKeys.Contains(e.Field.Key))
            {
                PlugInHelper.ParticipantHelper.RefreshParticipantTree(View, _participantTypeManager, FTREEPARTICIPANTTYPE);
            }
        }

        public override void AfterDeleteRow(AfterDeleteRowEventArgs e)
        {
            // Deleting a row from any type entity also refreshes the type tree.
            if (_participantTypeManager.EntityKeys.Contains(e.EntityKey))
            {
                PlugInHelper.ParticipantHelper.RefreshParticipantTree(View, _participantTypeManager, FTREEPARTICIPANTTYPE);
            }
        }


        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            // Only the combination grid's toolbar is mirrored into MemberRow.
            if (StringUtils.EqualsIgnoreCase(e.ParentKey, "FCombination"))
                CombinationMemberBarItemClick(e);
        }

        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.Entity.Key, "FCombination"))
            {
                // A new combination row starts with the first participant type.
                Model.SetValue("FParticipant", _participantTypeManager.FirstTypeId, e.Row);
            }
        }

        #region 组装交互数据

        private void GetParticipants()
        {
            // Without a parent session the defaults from OnInitialize stay in place.
            if (View == null || View.ParentFormView == null || View.ParentFormView.Session == null)
            {
                return;
            }
            object obj = null;
            // The parent hands the scheme list over under this session key.
            View.ParentFormView.Session.TryGetValue("_WF_Participants", out obj);
            if (obj == null)
            {
                return;
            }
            // The cast keeps the same list instance, so schemes added or changed here change the
            // object the parent stored.
            _participants = obj as List<ActionParticipant>;
            // The key is removed after reading, so a later open does not pick up the same
            // handover.
            View.ParentFormView.Session["_WF_Participants"] = null;
            View.ParentFormView.Session.Remove("_WF_Participants");
            // An empty list gets one scheme with a localized default name, so there is always a
            // scheme to bind.
            if (_participants.Count == 0)
            {
                LocaleValue participantName = MultiLangUtil.LoadUseLanguageValue(Context, ResManager.LoadKDString("缺省方案", "002406030017470", SubSystemType.WF), "002406030017470", SubSystemType.WF);
                _currParticipant = new ActionParticipant(participantName);
                _currParticipant.Condition = new RuleExpression();
                _participants.Add(_currParticipant);
            }
            // The first scheme, level 1, becomes current.
            _currParticipant = _participants[0];
        }

        private void GetDesignContextData()
        {
            object obj = null;

            if (View.ParentFormView == null || View.ParentFormView.Session == null)
            {
                return;
            }

            // Design context comes from the parent session under its own key; if it is missing the
            // field stays null.
            View.ParentFormView.Session.TryGetValue("_WF_FlowDesignContextData", out obj);
            View.ParentFormView.Session["_WF_Participants"] = null;
            View.ParentFormView.Session.Remove("_WF_Participants");
            if (obj == null)
            {
                return;
            }

            // An object of another type yields null through the as cast.
            _flowDesignContextData = obj as BOS.Workflow.PlugIns.PlugInHelper.FlowDesignContextData;

            if (_flowDesignContextData == null)
            {
                _flowDesignContextData = obj as BOS.Workflow.PlugIns.PlugInHelper.FlowDesignContextData;
            }
        }

        private void SetSchemType()
        {
            // Exactly one of the two panels is visible: the split container of per-type panels for
            // a simple scheme, the combination panel otherwise.
            if (_currParticipant.SchemeType == ParticipantSchemeType.SimpleScheme)
            {
                View.GetControl("FPanelCombination").Visible = false;
                View.GetControl("FPanelSpliteContainer").Visible = true;
            }
            else
            {
                View.GetControl("FPanelCombination").Visible = true;
                View.GetControl("FPanelSpliteContainer").Visible = false;
            }
        }

        private void ShowExpressionDynamicForm()
        {
            DynamicFormShowParameter formParam = new DynamicFormShowParameter();
            // Ensures the condition form receives a serialized LocaleValue rather than null as the
            // name.
            if (_currParticipant.Condition.Name == null)
            {
                _currParticipant.Condition.Name = new LocaleValue();
            }
            LocaleValue name = _currParticipant.Condition.Name;
            string formFilter = _currParticipant.Condition.FilterExpression;
            string strCondition = _currParticipant.Condition.ConditionExpression;
            string strEntryFilter = _currParticipant.Condition.CompiledExpression;
            formParam.FormId = EXPRESS_FORMID;
            // The condition form gets the business form id, the stored filter and condition, the
            // name as JSON and the condition tree data from the design context.
            formParam.CustomParams.Add("FormID", _formId);
            formParam.CustomParams.Add("Filter", formFilter);
            formParam.CustomParams.Add("Condition", strCondition);
            formParam.CustomParams.Add("Name", Newtonsoft.Json.JsonConvert.SerializeObject(name));
            formParam.CustomParams.Add("IsLoadEntry", false.ToString());
            formParam.CustomParams.Add("TreeDataSource", Newtonsoft.Json.JsonConvert.SerializeObject(_flowDesignContextData.ConditionContextData));

            // GetExpressData receives the result when the form closes.
            View.ShowForm(formParam, new Action<FormResult>(GetExpressData));
        }

        private void GetExpressData(FormResult e)
        {
            // A closed form without data leaves the condition unchanged.
            if (e.ReturnData != null)
            {
                // The form returns four items in order: name, filter, condition and entry filter.
                ArrayList retList = e.ReturnData as ArrayList;
                LocaleValue name = retList[0] as LocaleValue;
                string strFilter = retList[1] as string;
                string strCondition = retList[2] as string;
                string strEntryFilter = retList[3] as string;
                // The condition SQL is turned into an expression and the entry filter is ANDed on
                // in parentheses. For example, "A" and "B" give "A AND ( B )"; an empty condition
                // with "B" gives "B".
                string expression = ExpressionUtils.FilterSQLToExpression(strCondition);
                if (!string.IsNullOrWhiteSpace(strEntryFilter))
                {
                    expression = string.IsNullOrWhiteSpace(expression) ? strEntryFilter : expression + " AND ( " + strEntryFilter + " )";
                }
                _currParticipant.Condition.Name = name;
                _currParticipant.Condition.FilterExpression = strFilter;
                _currParticipant.Condition.ConditionExpression = strEntryFilter;
                _currParticipant.Condition.CompiledExpression = expression;
                // The condition field shows the condition's name text, or is cleared when there is
                // none.
                if (_currParticipant.Condition.Name != null)
                {
                    Model.SetValue(ConditionFieldKey, _currParticipant.Condition.Name.ToString());
                }
                else
                {
                    View.Model.SetValue(ConditionFieldKey, "");
                }
            }
        }

        private List<TreeNode> BuildTreeNode(string treeKey)
        {
            // Returns null when the tree control is missing; an unknown key yields an empty list.
            TreeView treeview = View.GetControl<TreeView>(treeKey);
            if (treeview == null)
            {
                return null;
            }

            // The root is hidden and every top-level node is expanded, so the nodes show as a
            // flat, open list.
            treeview.SetRootVisible(false);

            treeview.SetExpanded(true);

            List<TreeNode> nodes = new List<TreeNode>();
            if (StringUtils.EqualsIgnoreCase(treeKey, FTREEPARTICIPANTTYPE))
            {
                nodes = _participantTypeManager.GetTreeNodes();
            }
            else if (StringUtils.EqualsIgnoreCase(treeKey, FSCHEMELIST))
            {
                nodes = BuildSchemeList();
            }
            nodes.ForEach(p => { ((Control)treeview).InvokeControlMethod("ExpandNode", p.id); });
            return nodes;
        }

        private List<TreeNode> BuildSchemeList()
        {
            // One node per scheme, in list order, with the scheme id as node id and the level
            // label as text.
            List<TreeNode> nodeList = new List<TreeNode>();
            foreach (ActionParticipant participant in _participants)
            {
                TreeNode node = new TreeNode
                {
                    id = participant.Id,
                    text = GetNodeText(participant)
                };
                nodeList.Add(node);
            }
            return nodeList;
        }

        private void BindParticipant(ActionParticipant actionParticipant)
        {
            // The name is cloned so edits in the field do not touch the scheme until
            // SaveParticipant copies the name back.
            object name = actionParticipant.Name.Clone();
            View.Model.SetValue(SchemeNameFieldKey, name);
            if (actionParticipant.Condition.Name != null)
            {
                View.Model.SetValue(ConditionFieldKey, actionParticipant.Condition.Name.ToString());
            }
            else
            {
                View.Model.SetValue(ConditionFieldKey, "");
            }
            // The scheme type is written as its numeric enum value, which DataChanged and
            // SaveParticipant read back as a number.
            View.Model.SetValue(CombinationFieldKey, actionParticipant.SchemeType.GetHashCode().ToString());
            // The current scheme's receivers are searched for a combination member. If there is
            // none, an empty one is added so grid edits have an object to land in.
            if (_currParticipant.Receivers.Any(t => t is CombinationMember))
            {
                _editCombinationMember = _currParticipant.Receivers.First(t => t is CombinationMember) as CombinationMember;
                CombinationHandler.SetReceiverValue(View, _editCombinationMember);
            }
            else
            {
                _editCombinationMember = new CombinationMember();
                _currParticipant.Receivers.Add(_editCombinationMember);
                CombinationHandler.SetReceiverValue(View, _editCombinationMember);
            }
            // The shared helper fills the per-type fields from all receivers of the scheme.
            PlugInHelper.ParticipantHelper.SetReceiverValue(View, _currParticipant.Receivers, _flowDesignContextData, _participantTypeManager);
        }
        #endregion

        #region 添加方案
        /// <summary>
        /// Receives the name entered in the naming form.
        /// </summary>
        private delegate void deleAddParticipant(LocaleValue name);

        private void AddParticipant(deleAddParticipant dele)
        {
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.FormId = PARTICIPANTNAMEFORMID;

            View.ShowForm(showParameter, new Action<FormResult>((FormResult result) =>
            {
                // The callback runs only when the naming form returns a non-empty value.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(result.ReturnData) == false)
                {
                    dele(result.ReturnData as LocaleValue);
                }
            }
            ));
        }

        private void NewParticipant(LocaleValue name)
        {
            // The current scheme is saved first; an empty name throws and no scheme is added.
            SaveParticipant();
            _currParticipant = new ActionParticipant(name);
            _currParticipant.Condition = new RuleExpression();
            // A new scheme starts with an empty condition and no receivers, is appended as the
            // last level, and is shown in the list and the form.
            _currParticipant.Receivers = new List<IMember>();
            _participants.Add(_currParticipant);
            AddSchemeNode(_currParticipant);
            BindParticipant(_currParticipant);
        }

        private void SaveAsParticipant(LocaleValue name)
        {
            // Copies the current scheme, including the form values not yet saved, into a new
            // last-level scheme.
            SaveParticipant();
            ActionParticipant from = _currParticipant;

            _currParticipant = new ActionParticipant(name);
            // The copy gets a fresh id from the database sequence, so its tree node does not share
            // the source's id.
            _currParticipant.Id = DBServiceHelper.GetSequenceString(Context, 1)[0];
            _currParticipant.Condition = new RuleExpression();
            // The condition is copied field by field. The name is cloned, or left empty when the
            // source has none.
            if (from.Condition.Name == null)
            {
                _currParticipant.Condition.Name = new LocaleValue();
            }
            else
            {
                _currParticipant.Condition.Name = from.Condition.Name.Clone() as LocaleValue;
            }
            _currParticipant.Condition.CompiledExpression = from.Condition.CompiledExpression;
            _currParticipant.Condition.ConditionExpression = from.Condition.ConditionExpression;
            _currParticipant.Condition.FilterExpression = from.Condition.FilterExpression;

            _participants.Add(_currParticipant);
            // The copy gets its own combination member with copied rows, so grid edits on the copy
            // do not change the source's member.
            SaveAsCombinatioinMemeber();
            // The form still shows the source's values; GetParticipant reads them into the copy,
            // which becomes current without rebinding the form.
            GetParticipant();
            AddSchemeNode(_currParticipant);
        }

        private void SaveAsCombinatioinMemeber()
        {
            CombinationMember fromMember = _editCombinationMember;
            _editCombinationMember = new CombinationMember();
            // Each row is copied field by field into a new row list.
            foreach (CombinationMemberRow fromRow in fromMember.MemberRow)
            {
                CombinationMemberRow toRow = new CombinationMemberRow();
                toRow.LeftBracket = fromRow.LeftBracket;
                toRow.Participant = fromRow.Participant;
                toRow.Remark = fromRow.Remark;
                toRow.RightBracket = fromRow.RightBracket;
                toRow.Logic = fromRow.Logic;
                // The member is cloned through OrmUtils.Clone instead of being shared with the
                // source row.
                toRow.Member = OrmUtils.Clone((IDataEntityBase)fromRow.Member, false, true) as IMember;
                _editCombinationMember.MemberRow.Add(toRow);
            }
        }

        private void AddSchemeNode(ActionParticipant participant)
        {
            TreeView treeView = View.GetControl<TreeView>(FSCHEMELIST);
            TreeNode node = new TreeNode()
            {
                id = participant.Id,
                text = GetNodeText(participant)
            };
            // Adds and selects the node, then writes the scheme's name into the name field,
            // because the form stays on the newly current scheme.
            treeView.AddNode(node);
            treeView.Select(participant.Id);
            View.UpdateView(FSCHEMELIST);
            Model.SetValue(SchemeNameFieldKey, participant.Name);
        }

        private string GetNodeText(ActionParticipant participant)
        {
            // The level is the list position plus one. For example, the third scheme is labelled
            // with level 3 ahead of its name. A scheme not in the list gets level 0.
            int selfLevel = _participants.IndexOf(participant) + 1;
            return string.Format(ResManager.LoadKDString("{0}级_{1}", "002406030017473", SubSystemType.WF), selfLevel, participant.Name);
        }
        #endregion

        #region 对方案做了修改变更操作
        /// <summary>
        /// 保存当前输入的各种核心数据至当前方案类
        /// </summary>
        private void SaveParticipant()
        {
            // An empty scheme name throws and stops the save and any switch that called it.
            if(ObjectUtils.IsNullOrEmptyOrWhiteSpace(Model.GetValue(SchemeNameFieldKey)))
            {
                throw new WorkflowException(ResManager.LoadKDString("方案名称不能为空。", "002406030022972", SubSystemType.WF));
            }
            LocaleValue name = Model.GetValue(SchemeNameFieldKey) as LocaleValue;
            // The name is cloned so the scheme and the field do not share one LocaleValue.
            _currParticipant.Name = name.Clone() as LocaleValue;
            // The combo's numeric value is converted back into the scheme type.
            _currParticipant.SchemeType = (ParticipantSchemeType)Convert.ToInt32(Model.GetValue(CombinationFieldKey));
            GetParticipant();
            TreeView treeView = View.GetControl<TreeView>(FSCHEMELIST);
            // The node text is rebuilt so a renamed scheme shows its new name.
            treeView.RefreshNode(_currParticipant.Id, new TreeNode()
            {
                id = _currParticipant.Id,
                text = GetNodeText(_currParticipant)
            });
        }

        private void GetParticipant()
        {
            // When the check fails, the scheme's receivers are left as they were.
            if (!PlugInHelper.ParticipantHelper.CheckParticipant(View, _flowDesignContextData)) return;
            IEnumerable<IMember> members = PlugInHelper.ParticipantHelper.GetReceiverValue(View, _flowDesignContextData, _participantTypeManager);
            // Receivers are replaced by the per-type values. The combination member is then read
            // from the grid and added back only when it has rows, so an empty combination is not
            // stored.
            _currParticipant.Receivers = members.ToList();

            CombinationHandler.GetReceiverValue(View, _editCombinationMember);
            if (_editCombinationMember.MemberRow.Count > 0)
            {
                _currParticipant.Receivers.Add(_editCombinationMember);
            }
        }


        /// <summary>
        /// 删除当前方案
        /// </summary>
        private void DeleteParticipant()
        {
            if (_participants.Count == 1)
            {
                //最后一个方案 不能被删除
                return;
            }

            TreeView treeView = View.GetControl<TreeView>(FSCHEMELIST);
            treeView.RemoveNode(_currParticipant.Id);
            // The next scheme takes the deleted one's position. Deleting the last one selects the
            // new last: with three schemes, deleting index 2 clamps the index to 1.
            int index = _participants.IndexOf(_currParticipant);
            _participants.Remove(_currParticipant);
            if (index >= _participants.Count)
            {
                index = _participants.Count - 1;
            }
            _currParticipant = _participants[index];
            // The form is rebound to the newly current scheme.
            BindParticipant(_currParticipant);
            View.UpdateView(FSCHEMELIST);
        }

        /// <summary>
        /// 将当前方案向上移动一级 即（原二级方案上移至一级）
        /// </summary>
        private void MoveUp()
        {
            TreeView treeView = View.GetControl<TreeView>(FSCHEMELIST);
            int index = _participants.IndexOf(_currParticipant);
            // The first scheme cannot move up.
            if (index == 0)
            {
                return;
            }
            // Removing at index and inserting at index - 1 swaps the scheme with the one above: at
            // index 2 it goes to 1 and the former occupant of 1 goes to 2.
            _participants.RemoveAt(index);
            _participants.Insert(index - 1, _currParticipant);
            // After the insert, index - 1 holds the moved scheme and index holds the one pushed
            // down. The node carrying the current id is rewritten with the data of index, and
            // the other node likewise, so both nodes end up showing their new levels.
            treeView.RefreshNode(_currParticipant.Id, new TreeNode()
            {
                id = _participants[index].Id,
                text = GetNodeText(_participants[index])
            });
            treeView.RefreshNode(_participants[index].Id, new TreeNode()
            {
                id = _currParticipant.Id,
                text = GetNodeText(_currParticipant)
            });
            // Selection follows the moved scheme.
            treeView.Select(_currParticipant.Id);
            View.UpdateView(FSCHEMELIST);
        }

        /// <summary>
        /// 将当前方案向下移动一级 即（原一级方案下移至二级）
        /// </summary>
        private void MoveDown()
        {
            TreeView treeView = View.GetControl<TreeView>(FSCHEMELIST);
            int index = _participants.IndexOf(_currParticipant);
            // The last scheme cannot move down.
            if (index == _participants.Count - 1)
            {
                return;
            }
            // After the insert, index holds the scheme that moved up and index + 1 holds the
            // current one. The node with the neighbour's id is rewritten with the current scheme's
            // data and the other way round, so both nodes show their new levels.
            _participants.RemoveAt(index);
            _participants.Insert(index + 1, _currParticipant);
            treeView.RefreshNode(_participants[index].Id, new TreeNode()
            {
                id = _currParticipant.Id,
                text = GetNodeText(_currParticipant)
            });
            treeView.RefreshNode(_currParticipant.Id, new TreeNode()
            {
                id = _participants[index].Id,
                text = GetNodeText(_participants[index])
            });
            // Selection follows the moved scheme.
            treeView.Select(_currParticipant.Id);
            View.UpdateView(FSCHEMELIST);
        }
        #endregion

        #region 动态上下文相关
        private void DepartmentBeforeF7(BeforeF7SelectEventArgs e)
        {
            // Department picks land in the department key and name fields.
            _contextKey = "FDepartmentKey";
            _contextName = "FDepartmentName";
            // The department type on the row decides the lookup: a constant opens the department
            // list, any other type opens the design-context picker on the department data.
            DepartmentMemeberType type = (DepartmentMemeberType)Convert.ToInt32(Model.GetValue("FDepartmentType", e.Row));

            if (type == DepartmentMemeberType.Const)
            {
                DepartmentConstF7(e);
            }
            else
            {
                ShowDesignContextForm(_flowDesignContextData.DesignContextDataForDepartment);
            }
        }

        private void DepartmentConstF7(BeforeF7SelectEventArgs e)
        {
            ListShowParameter listShowParameter = new ListShowParameter();
            // Lookup list of departments filtered by status; the callback writes into the row that
            // started the F7.
            listShowParameter.MultiSelect = false;
            listShowParameter.FormId = "WF_D_ParticipantDepartment";
            listShowParameter.IsLookUp = true;
            listShowParameter.ListFilterParameter.Filter = "FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A'";
            View.ShowForm(listShowParameter, new Action<FormResult>((FormResult result) =>
            {
                if (result.ReturnData != null)
                {
                    // The first selected row fills the F7's row. Each further one is appended as a
                    // new FDepartment row, using the current row count as the index of the end.
                    int i = 0;
                    foreach (ListSelectedRow row in (result.ReturnData as ListSelectedRowCollection))
                    {
                        if (i == 0)
                        {
                            View.Model.SetValue(_contextKey, row.PrimaryKeyValue, e.Row);
                            View.Model.SetValue(_contextName, row.Name, e.Row);
                        }
                        else
                        {
                            int rowIndex = View.Model.GetEntryRowCount("FDepartment");
                            View.Model.InsertEntryRow("FDepartment", rowIndex);
                            View.Model.SetValue(_contextKey, row.PrimaryKeyValue, rowIndex);
                            View.Model.SetValue(_contextName, row.Name, rowIndex);
                        }
                        i++;
                    }
                }
            }));
        }

        private void ShowDesignContextForm(JSONArray contextData)
        {
            // The context data is serialized to JSON for the picker; SetReferenceReturnData
            // receives the choice.
            WorkflowPlugInHelper.ShowDesignContextDynamicForm(View, Newtonsoft.Json.JsonConvert.SerializeObject(contextData), new Action<FormResult>(SetReferenceReturnData));
        }

        private void SetReferenceReturnData(FormResult result)
        {
            if (result.ReturnData == null)
                return;
            // The picker returns a key/value pair: the key goes to the key field and the value to
            // the name field.
            KeyValuePair<string, string> data = (KeyValuePair<string, string>)result.ReturnData;
            // The entity is that of the type whose handler owns _contextKey, and the pair is
            // written to that entity's current row. First throws if no type owns the key.
            string entityKey = _participantTypeManager.GetTypeInfos().First(t => StringUtils.EqualsIgnoreCase(t.MemberHandler.FieldKey, _contextKey)).MemberHandler.EntityKey;
            int row = View.Model.GetEntryCurrentRowIndex(entityKey);
            View.Model.SetValue(_contextKey, data.Key, row);
            View.Model.SetValue(_contextName, data.Value, row);
        }
        #endregion

        #region 组合方案
        private void SetCombinationGridProperty()
        {
            // These columns are set as the grid's simplified columns.
            List<string> columns = new List<string>();
            columns.Add("FLeftBracket");
            columns.Add("FParticipant");
            columns.Add("FValueName");
            columns.Add("FRightBracket");
            columns.Add("FLogic");
            EntryGrid control = View.GetControl<EntryGrid>("FCombination");
            control.SetSimplizationColumns(columns);
        }

        private void BindParticipantType()
        {
            // The type combo in combination rows offers the same types as the type tree.
            List<EnumItem> items = _participantTypeManager.GetEnumItems();
            ComboFieldEditor editor = View.GetControl<ComboFieldEditor>("FParticipant");
            editor.SetComboItems(items);
            View.UpdateView("FParticipant");
        }

        private void CombinationMemberF7(BeforeF7SelectEventArgs e)
        {
            // The row's participant type selects the handler that decides which form opens.
            string type = Convert.ToString(Model.GetValue("FParticipant", e.Row));
            IMemberHandler handler = _participantTypeManager.GetHandler(type);
            DynamicFormShowParameter formParam = new DynamicFormShowParameter();
            // Simple types open a single-select lookup list with the handler's filter.
            if (handler.SimpleMember)
            {
                formParam = new ListShowParameter();
                ((ListShowParameter)formParam).IsLookUp = true;
                ((DynamicFormShowParameter)((ListShowParameter)formParam)).MultiSelect = false;
                ((ListShowParameter)formParam).ListFilterParameter.Filter = handler.Filter;
            }
            else
            {
                if (handler is IComplexMemberHandler)
                {
                    // Complex types get the design context as a string, and the edited row is put
                    // into the view session before the form opens. This relies on grid rows and
                    // MemberRow being aligned.
                    IComplexMemberHandler complexHandler = handler as IComplexMemberHandler;
                    complexHandler.FlowDesignContextData = _flowDesignContextData;
                    string contextData = complexHandler.GetContextDataString();
                    formParam.CustomParams.Add("DesignContext", contextData);
                    View.Session["SessionKey_CombinationMemberRow"] = _editCombinationMember.MemberRow[e.Row];
                }
            }
            // A handler that is neither simple nor complex opens its form with no extra
            // parameters.
            formParam.FormId = handler.FormId;
            View.ShowForm(formParam, new Action<FormResult>(SetCombinationReturnData));
        }



        private void SetCombinationReturnData(FormResult result)
        {
            if (result.ReturnData == null)
            {
                return;
            }
            // The result goes to the grid's current row and the MemberRow at the same index.
            int currentRow = Model.GetEntryCurrentRowIndex("FCombination");
            string type = Convert.ToString(Model.GetValue("FParticipant", currentRow));
            CombinationMemberRow currRow = _editCombinationMember.MemberRow[currentRow];
            IMemberHandler handler = _participantTypeManager.GetHandler(type);
            // The handler stores the returned data in the row; its Remark is then shown as the
            // row's value text.
            handler.SetMemberRowValue(currRow, result.ReturnData);
            Model.SetValue("FValueName", currRow.Remark, currentRow);
            // Report line and variable members also take their participant type from the design
            // context item with the member's id.
            if (currRow.Member is ReportLineMemeber)
            {
                ((ReportLineMemeber)currRow.Member).ParticipantType = _flowDesignContextData.GetDesignContextItemParticipantType(currRow.Member.Id);
            }
            else if (currRow.Member is VariableMember)
            {
                ((VariableMember)currRow.Member).ParticipantType = _flowDesignContextData.GetDesignContextItemParticipantType(currRow.Member.Id);
            }
        }

        private void CombinationMemberDeleteRow(int index)
        {
            // Out-of-range indexes, including -1 when no row is current, are ignored.
            if (index < 0 || index >= _editCombinationMember.MemberRow.Count)
            {
                return;
            }
            _editCombinationMember.MemberRow.RemoveAt(index);
        }

        private void CombinationMemberNewRow(int index)
        {
            // A negative index inserts at the top.
            if (index < 0)
            {
                index = 0;
            }
            CombinationMemberRow newRow = new CombinationMemberRow();
            _editCombinationMember.MemberRow.Insert(index, newRow);
        }

        private void CombinationParticipantDataChanged(DataChangedEventArgs e)
        {
            int row = e.Row;
            // Rows outside MemberRow are ignored; otherwise the displayed value is cleared.
            if (row < 0 || row >= _editCombinationMember.MemberRow.Count)
            {
                return;
            }
            Model.SetValue("FValueName", "", row);
        }

        private void CombinationMemberBarItemClick(BarItemClickEventArgs e)
        {
            // New appends at the end, Insert adds at the current row, and Delete removes the
            // current row, keeping MemberRow aligned with the grid.
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbNew"))
            {
                int index = Model.GetEntryRowCount("FCombination");
                CombinationMemberNewRow(index);
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbInsert"))
            {
                int index = Model.GetEntryCurrentRowIndex("FCombination");
                CombinationMemberNewRow(index);
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbDelete"))
            {
                int index = Model.GetEntryCurrentRowIndex("FCombination");
                CombinationMemberDeleteRow(index);
            }
        }

        #endregion
    }
}
