/*
 * Lets a user edit, in one form, batch settings of a workflow or approval process held in the
 * inherited _wfElement. SetValue copies the process into several entry grids: per-activity
 * approval switches, timeout and notification settings, approval action codes, the message or
 * approval action list, and the participant find-and-replace list. GetValue writes the edited
 * grids back onto the same process objects. dicActions ties action grid rows to AssignResult
 * instances, and participantInfoList carries replacement choices from ReplaceParticipant to
 * GetParticipantInfos. Tree clicks pass old and new node ids to _treeNodeEvent, whose handler
 * saves the old node's fields and then loads the new one.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Enums;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.PlugIns;
using Kingdee.BOS.Workflow.PlugIns.Expression;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Workflow.Authoring;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.WorkflowMember;
using System.Threading;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.ActionEvents;
using Kingdee.BOS.Workflow.Extends.Elements;
using Kingdee.BOS.ApprovalFlow.Elements;

namespace Kingdee.BOS.Workflow.PlugIns.ProcDesign
{

    /// <summary>
    /// Designer plug-in over a ProcessExtend element. Every method reads or writes
    /// _wfElement.Process, so _wfElement must be set before any handler here runs.
    /// </summary>
    [Kingdee.BOS.Util.HotUpdate]
    public class ProcDesignBatchConfigEdit : ProcDesignBaseEdit<ProcessExtend>
    {
        #region 处理方式配置 列表列关键字
        /// <summary>
        /// Grid默认隐藏字段，勿动
        /// </summary>
        protected const string KEY_ActionList = "FActionList";
        /// <summary>
        /// 处理方式
        /// </summary>
        protected const string KEY_Action = "FAction";
        /// <summary>
        /// 处理方式类型
        /// </summary>
        protected const string KEY_ActionType = "FActionType";
        /// <summary>
        /// 环节
        /// </summary>
        protected const string KEY_Activity = "FActivity";
        /// <summary>
        /// Grid默认隐藏字段，勿动
        /// </summary>
        protected const string KEY_ActionDisplayName = "FActionDisplayName";
        /// <summary>
        /// Grid默认隐藏字段，勿动
        /// </summary>
        protected const string KEY_ActionDescription = "FActionDescription";
        /// <summary>
        /// Grid默认隐藏字段，勿动
        /// </summary>
        protected const string KEY_ActionEventId = "FActionEventId";
        /// <summary>
        /// Grid默认隐藏字段，勿动
        /// </summary>
        protected const string KEY_ActivityId = "FActivityId";
        /// <summary>
        /// 消息标题
        /// </summary>
        protected const string KEY_MessageTitle = "FMessageTitle";
        /// <summary>
        /// 消息内容
        /// </summary>
        protected const string KEY_MessageContent = "FMessageContent";
        /// <summary>
        /// 勾选
        /// </summary>
        protected const string KEY_Select = "FSelect";
        #endregion

        /// <summary>
        /// Participant schemes of the activity being edited. They are loaded from that activity's
        /// ApprovalAction.Participants and shown in the participant form. ParticipantTreeNodeChange
        /// writes them back as the constant value of Participants.
        /// </summary>
        private List<ActionParticipant> _participants = new List<ActionParticipant>();
        /// <summary>
        /// Page id of the participant form hosted in FParticipantPanel. It is used to reach that
        /// view to send "Save", and to close it before another one opens.
        /// </summary>
        private string _participantPageId;
        /// <summary>
        /// Page id of the condition expression form in FExpressionPanel. It stays null until a line
        /// is first shown, and LineTreeNodeChange reads the edited condition only when it is set.
        /// </summary>
        private string _conditionPageId;
        /// <summary>
        /// Activity id selected in FWFTreeView; 0 means nothing has been selected yet. GetValue and
        /// the FbtnParticipant button both check for 0 before looking up an activity.
        /// </summary>
        private int _editAcitityId = 0;
        /// <summary>
        /// Activity id currently selected in FTreeNodeParticipant; 0 until the first click.
        /// </summary>
        private int _participantAcitityId = 0; //正在设置参与人的环节节点
        /// <summary>
        /// Line id selected in FTreeLine; 0 means no line has been edited, so LineTreeNodeChange
        /// then has nothing to save.
        /// </summary>
        private int _editLineId = 0;
        /// <summary>
        /// Carries old and new node ids to _treeNodeEvent_OnTreeNodeChange, which OnInitialize
        /// subscribes.
        /// </summary>
        private TreeNodeEvent _treeNodeEvent = new TreeNodeEvent();
        /// <summary>
        /// Backing field for WfMode; null until the property is first read.
        /// </summary>
        private WorkflowModel wfMode;
        protected WorkflowModel WfMode
        {
            get
            {
                // The model is fetched once, by _wfElement.ModelId, and every later read returns
                // the cached instance.
                if (wfMode == null)
                {
                    wfMode = WorkflowModelServiceHelper.GetModelById(this.Context, _wfElement.ModelId);
                }
                return wfMode;
            }
        }
        private List<EnumItem> _listVerEnum = new List<EnumItem>();
        /// <summary>
        /// Valid form operations for the process's form. OnInitialize loads them, and they feed the
        /// FOpOperationName combo and the check in SetActionValue.
        /// </summary>
        private List<FormOperation> _operations;
        /// <summary>
        /// Set true by SetValue and cleared after the first action-list row click has been handled.
        /// While it is true, a click on the FSelect column still loads that row into the editor
        /// fields.
        /// </summary>
        private bool _bFirstLoad = false;
        /// <summary>
        /// Last clicked row of the action list. LoadActionList moves the focus back to this index
        /// after rebuilding the grid.
        /// </summary>
        private int curRowIndex = 0;
        /// <summary>
        /// Maps a FActionEntity row index to the AssignResult shown in that row. SetActionValue
        /// fills it and GetActionValue writes the grid values into these instances, so both must
        /// use the same row numbering.
        /// </summary>
        private Dictionary<int, AssignResult> dicActions = new Dictionary<int, AssignResult>();
        /// <summary>
        /// Flattened list with one entry per user receiver of each participant scheme of each
        /// action event. It also holds the replacement user chosen for that entry.
        /// </summary>
        List<ParticipantInfo> participantInfoList = new List<ParticipantInfo>();
        /// <summary>
        /// Subset of participantInfoList that is currently listed in FFindParticipantEntity.
        /// ReplaceParticipant checks it to make sure the searched user is actually shown.
        /// </summary>
        List<ParticipantInfo> findParticipantInfoList = new List<ParticipantInfo>();
        private bool IsWorkflow
        {
            get
            {
                // Compares the process type string with the enum name. It returns false while
                // _wfElement is null.
                return _wfElement != null && _wfElement.Process.ProcessType == ProcessType.Workflow.ToString();
            }
        }

        private bool IsApprovalflow
        {
            get
            {
                return _wfElement != null && _wfElement.Process.ProcessType == ProcessType.Approvalflow.ToString();
            }
        }

        public override void OnInitialize(InitializeEventArgs e)
        {
            // _wfElement must already be available after the base call, because its FormId is read
            // below to load the operations.
            base.OnInitialize(e);
            // Subscribed once per page, so each tree click reaches exactly one handler instance.
            _treeNodeEvent.OnTreeNodeChange += _treeNodeEvent_OnTreeNodeChange;
            _operations = WorkflowPlugInHelper.GetValidFormOperations(this.Context, _wfElement.FormId);
        }

        public override void AfterBindData(EventArgs e)
        {
            // Binds the dynamic text sources for the activity title and content fields and freezes
            // the name columns of both property grids. It then fills the operation combo and locks
            // action rows whose operation must not change.
            base.AfterBindData(e);
            SetDynamicText();
            this.View.GetControl<EntryGrid>("FWFPropertyEntity").SetFrozen("FWFName", "");
            this.View.GetControl<EntryGrid>("FWFTimeOutEntity").SetFrozen("FWFNameX", "");
            BindOperationName();
            SetActionEntityEnable();
        }

        private void BindOperationName()
        {
            // With no valid operations, the combo keeps whatever items it already had.
            if (ListUtils.IsEmpty(this._operations))
            {
                return;
            }

            List<PrivateEnumItem> privateEnumItems = new List<PrivateEnumItem>();

            // Leading blank item, so a row can be left without an operation.
            privateEnumItems.Add(new PrivateEnumItem() { Value = "", Caption = new LocaleValue("") });
            foreach (FormOperation selOperation in this._operations)
            {
                PrivateEnumItem privateEnumItem = new PrivateEnumItem();
                // Caption shows the name followed by the code. For example, operation name "Audit"
                // with code "Audit" becomes "Audit(Audit)", and the code is stored as the value.
                privateEnumItem.Caption = new LocaleValue(string.Format("{0}({1})", selOperation.OperationName, selOperation.Operation));
                privateEnumItem.Id = selOperation.Operation;
                privateEnumItem.Invalid = false;
                privateEnumItem.Value = selOperation.Operation;
                privateEnumItems.Add(privateEnumItem);
            }
            // The items are set through the editor fetched for row 0 of FOpOperationName.
            View.GetFieldEditor<PrivateComboFieldEditor>("FOpOperationName", 0).SetComboItems(privateEnumItems);
        }

        private void SetActionEntityEnable()
        {
            // Only approval flows lock these columns; workflow processes keep them editable.
            if (!IsApprovalflow)
            {
                return;
            }
            View.GetControl("FOpActionCode").Enabled = false; //目前只支持修改  //此处应该调状态API
            View.GetControl("FOpApprovalType").Enabled = false;
            var rows = this.Model.GetEntityDataObject(View.BillBusinessInfo.GetEntity("FActionEntity"));
            for (int i = 0; i < rows.Count; i++)
            {
                // A row is read-only when its action code equals the Dissent name, or when its
                // approval type equals the integer of Counteridea as a string. Every other row has
                // FOpOperationName enabled again.
                var readOnly = ObjectUtils.Object2String(rows[i]["FOpActionCode"]) == ApprovalAssignResult.Dissent.ToString()
                    || ObjectUtils.Object2String(rows[i]["FOpApprovalType"]) == (Convert.ToInt32(AssignResultApprovalType.Counteridea)).ToString();
                View.StyleManager.SetEnabled("FOpOperationName", rows[i], null, !readOnly);
            }
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            // Keys are compared in upper case. Only save and cancel are handled, and other bar
            // items do not reach the base class.
            switch (e.BarItemKey.ToUpper())
            {
                case "TBSAVE":
                    // Validation runs before the base save. If it fails, the method returns before
                    // base.BarItemClick, so nothing is saved.
                    if (!CheckActionValue())
                        return;
                    base.BarItemClick(e);
                    return;
                case "TBCANCEL":
                    View.Close();
                    break;
            }
        }

        public override void TreeNodeClick(TreeNodeArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.Key, "FWFTreeView"))
            {
                // Node ids are parsed as integers, so each tree's node id must be numeric.
                var el = Convert.ToInt32(e.NodeId);
                // ArgType 1 means the activity tree. The args carry the previous id before the
                // field is overwritten, so the handler can save the old activity before loading
                // the new one.
                _treeNodeEvent.EventArgs = new TreeNodeEventArgs()
                {
                    ArgType = 1,
                    OrgArgId = _editAcitityId,
                    NewArgId = el
                };
                _editAcitityId = el;

                return;
            }

            if (StringUtils.EqualsIgnoreCase(e.Key, "FTreeNodeParticipant"))
            {
                var el = Convert.ToInt32(e.NodeId);
                // ArgType 3 marks a participant tree change, with the previous participant
                // activity as OrgArgId.
                _treeNodeEvent.EventArgs = new TreeNodeEventArgs()
                {
                    ArgType = 3,
                    OrgArgId = _participantAcitityId,
                    NewArgId = el
                };
                _participantAcitityId = el;

                return;
            }

            if (StringUtils.EqualsIgnoreCase(e.Key, "FTreeLine"))
            {
                var el = Convert.ToInt32(e.NodeId);
                // ArgType 2 marks a line tree change, with the previous line id as OrgArgId.
                _treeNodeEvent.EventArgs = new TreeNodeEventArgs()
                {
                    ArgType = 2,
                    OrgArgId = _editLineId,
                    NewArgId = el
                };
                _editLineId = el;
            }

        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);

            if (StringUtils.EqualsIgnoreCase(e.Key, "FbtnParticipant"))
            {
                // When an activity is selected, the list is reloaded from its first
                // ApprovalAction. Otherwise the list already held in _participants is shown
                // unchanged.
                if (_editAcitityId != 0)
                {
                    Activity orgActivity = _wfElement.Process.Activities.FirstOrDefault(t => t.ActivityId == _editAcitityId);
                    ApprovalAction approvalAction = orgActivity.ActionEvents.FirstOrDefault(t => t is ApprovalAction) as ApprovalAction;
                    _participants = WorkflowElementExtend.GetConstValue(approvalAction.Participants).ToList();
                }
                if (_participants != null)
                {
                    // Opens the participant scheme form with the current list and the inherited
                    // design context data.
                    ProcDesignUtils.ShowParticipantWithSchemeForm(View, _wfElement.FormId, _participants, _flowDesignContextData);
                }
                return;
            }

            if (StringUtils.EqualsIgnoreCase(e.Key, "FBtnFindParticipant"))
            {
                FindParticipant();
                return;
            }

            if (StringUtils.EqualsIgnoreCase(e.Key, "FBtnReplaceParticipant"))
            {
                ReplaceParticipant();
                return;
            }


            //消息处理方式
            if (StringUtils.EqualsIgnoreCase(e.Key, "FUse"))
            {
                MsgUse();
                return;
            }

            //消息处理方式
            if (StringUtils.EqualsIgnoreCase(e.Key, "FBatchUse"))
            {
                MsgBatchUse();
            }
        }

        public override List<TreeNode> GetTreeViewData(TreeNodeArgs treeNodeArgs)
        {
            // This form builds no tree data here.
            return null;
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            // Name edits need no reaction here. Only a change of FRDG_ActType rebuilds the message
            // configuration, and the base DataChanged is not called.
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FDisplayName")) return;
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FRDG_ActType"))
            {
                MsgConfigBindDataByActType();
            }
        }

        /// <summary>
        /// 根据处理方式类型绑定消息配置数据
        /// </summary>
        private void MsgConfigBindDataByActType()
        {
            //先清空
            //消息处理方式
            Model.DeleteEntryData(KEY_ActionList);
            // All editor fields are cleared before anything is reloaded, so switching the action
            // type never leaves the previous action's title or content in view.
            Model.SetValue(KEY_ActionDisplayName, null);
            Model.SetValue(KEY_ActionDescription, null);
            Model.SetValue(KEY_MessageTitle, null);
            Model.SetValue(KEY_MessageContent, null);

            // Both apply buttons stay disabled unless LoadActionList later finds at least one row.
            View.GetControl("FUse").Enabled = false;
            View.GetControl("FBatchUse").Enabled = false;
            if (_wfElement == null) return;

            var actType = ObjectUtils.Object2String(Model.GetValue("FRDG_ActType"));
            // When no activity has an action of the chosen type, the list stays empty and the
            // buttons stay disabled.
            if (!GetActionEventByActType(actType, out Activity activity, out ActionEvent actionEvent)) return;

            // The design context is built from the first matching action only, so the dynamic text
            // fields offer that action's context for every row of the list.
            var actionInfoExtend = WorkflowDesignerContext.GetActionInfoExtend(this.Context, actionEvent, activity, _wfElement.Process, this.WfMode);
            var flowDesignContextData = new PlugInHelper.FlowDesignContextData(this.Context, actionInfoExtend);
            SetFlowDesignContextData(flowDesignContextData);
            View.GetControl<WorkflowDynamicText>(KEY_MessageTitle).SetPropertyData(DesignDynamicTextData);
            View.GetControl<WorkflowDynamicText>(KEY_MessageContent).SetPropertyData(DesignDynamicTextData);

            //加载消息处理方式
            LoadActionList();
        }

        /// <summary>
        /// Scans activities in process order and their action events in order, and returns the
        /// first ApprovalAction or MessageAction that matches actType. An activity with null
        /// ActionEvents is skipped, and any other actType value returns false with both outputs
        /// null.
        /// </summary>
        private bool GetActionEventByActType(string actType, out Activity activity, out ActionEvent action)
        {
            activity = null;
            action = null;

            foreach (var activityTemp in _wfElement.Process.Activities)
            {
                if (activityTemp.ActionEvents == null) continue;

                foreach (var actionEvent in activityTemp.ActionEvents)
                {
                    // actType holds the enum's integer as a string, so the comparison is against
                    // that text.
                    if (actType == ((int)ActType.ApproveActType).ToString())
                    {
                        if (!(actionEvent is ApprovalAction)) continue;
                        activity = activityTemp;
                        action = actionEvent;
                        return true;
                    }
                    else if (actType == ((int)ActType.MessageActType).ToString() && actionEvent is MessageAction)
                    {
                        activity = activityTemp;
                        action = actionEvent;
                        return true;
                    }
                }
            }

            return false;
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // Field keys are compared case-insensitively.
            base.BeforeF7Select(e);

            var fieldKey = e.FieldKey;
            if (StringUtils.EqualsIgnoreCase(fieldKey, "FFindUser")
                || StringUtils.EqualsIgnoreCase(fieldKey, "FReplaceUser"))
            {
                // Limits both user lookups to rows with FFORBIDSTATUS 'A' and FUserType '1',
                // excluding one fixed user id.
                e.ListFilterParameter.Filter = "FUserID <> 16394  AND FFORBIDSTATUS = 'A' AND FUserType = '1'";//只过滤组织类型
            }
            else if (StringUtils.EqualsIgnoreCase(fieldKey, "FOpinionDefaultValue"))
            {
                // Cancels the standard lookup and opens a filtered opinion list instead, writing
                // back to the same field and row.
                e.Cancel = true;
                F7OpinionSelect(fieldKey, e.Row);
            }
        }

        private void F7OpinionSelect(string fieldKey, int row)
        {
            // Single-select lookup over WF_OpinionInfo on a fresh page id, so each call opens a
            // new page.
            var listFormShowParameter = new ListShowParameter();
            listFormShowParameter.PageId = Guid.NewGuid().ToString();
            listFormShowParameter.FormId = "WF_OpinionInfo";
            listFormShowParameter.MultiSelect = false;
            listFormShowParameter.IsLookUp = true;
            var tempFilter = GetOpinionFilter(row);
            listFormShowParameter.ListFilterParameter.Filter = tempFilter; // 过滤当前节点的意见模板
            View.ShowForm(listFormShowParameter, new Action<FormResult>(result =>
            {
                // A closed dialog gives a null result, and an empty selection is ignored too. In
                // both cases the field keeps its current value.
                if (result == null)
                {
                    return;
                }
                if (!(result.ReturnData is ListSelectedRowCollection listSelectedRows) || listSelectedRows.Count == 0)
                    return;
                // Only the Name of the first selected row is stored, as plain text, in the field
                // at that row.
                var selData = listSelectedRows[0];
                var data = selData.Name;
                Model.SetValue(fieldKey, data, row);
                View.UpdateView(fieldKey, row);
            }));
        }

        /// <summary>
        /// Builds the list filter from three parts joined with AND through JoinFilterString. For
        /// form "X", user 100 and approval type "1", it combines the form clause for ' ' or 'X',
        /// the clause for public opinions or private ones created by 100, and FApprovalType = '1'.
        /// </summary>
        private string GetOpinionFilter(int row)
        {
            // 节点对应表单类型
            string filter = $" (FObjectTypeId = ' ' OR FObjectTypeId = '{_wfElement.FormId}') ";
            // 是否过滤个人私有意见
            filter = StringUtils.JoinFilterString(filter, $" (FIsPrivate = '0' OR (FIsPrivate = '1' AND FCreatorId = {View.Context.UserId})) ", "AND");

            // The type comes from the same action row that opened the lookup. When it is blank,
            // opinions of every approval type are listed.
            var approvalType = ObjectUtils.Object2String(Model.GetValue("FOpApprovalType", row));

            // 过滤对应审批类型意见模板
            if (!string.IsNullOrWhiteSpace(approvalType))
            {
                filter = StringUtils.JoinFilterString(filter, $" FApprovalType = '{approvalType}' ", "AND");
            }
            return filter;
        }

        /// <summary>
        /// Writes the grids back onto the process in a fixed order. Property and timeout rows are
        /// found by the activity id stored in each row, then the selected activity's name and
        /// message text, then the action rows, then the participant replacements.
        /// </summary>
        protected override void GetValue()
        {
            Process process = _wfElement.Process;
            var entCount = this.Model.GetEntryRowCount("FWFPropertyEntity");
            if (entCount != 0)
            {
                for (int i = 0; i < entCount; i++)
                {
                    // FWFId ties the row to its activity, so reordering rows in the grid does not
                    // change which activity they update.
                    var activityId = Convert.ToInt32(this.Model.GetValue("FWFId", i));
                    Activity activity = process.Activities.FirstOrDefault(t => t.ActivityId == activityId);
                    GetPropertyValue(activity, i);
                }
            }
            var mailCount = this.Model.GetEntryRowCount("FWFTimeOutEntity");
            if (mailCount != 0)
            {
                for (int i = 0; i < mailCount; i++)
                {
                    // The timeout grid uses its own id column, FWFIdX, filled in
                    // SetTimeOutPropertyValue.
                    var activityId = Convert.ToInt32(this.Model.GetValue("FWFIdX", i));
                    Activity activity = process.Activities.FirstOrDefault(t => t.ActivityId == activityId);
                    GetTimeOutPropertyValue(activity, i);
                }
            }
            // The single FDisplayName/FDescription/FTitle/FContent fields hold only the selected
            // activity's values. They are saved only when a selection exists.
            if (_editAcitityId != 0)
            {
                Activity orgActivity = _wfElement.Process.Activities.FirstOrDefault(t => t.ActivityId == _editAcitityId);
                GetActivityPropertyValue(orgActivity);
            }
            GetActionValue();
            // Applied last, after all other grid values have been written to the action events.
            GetParticipantInfos();
        }

        protected override void SetValue()
        {
            // Lets the first action-list click load its row even when it lands on the FSelect
            // column.
            _bFirstLoad = true;
            var process = _wfElement.Process;
            // Each activity with an ApprovalAction gets one row in the property grid and one in
            // the timeout grid, in process order.
            foreach (var act in process.Activities)
            {
                SetPropertyValue(act);
                SetTimeOutPropertyValue(act);
            }
            SetActionValue();
            // Rebuilds the message action list for whatever FRDG_ActType currently holds.
            MsgConfigBindDataByActType();
            SetParticipantInfos();
            // Lists every participant without a "not found" message, since no user has been
            // searched for yet.
            FindParticipant(false);
        }

        /// <summary>
        ///  分录行单击事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            //消息处理方式
            if (StringUtils.EqualsIgnoreCase(e.Key, KEY_ActionList))
            {
                // The row is stored before the early return, so LoadActionList can still restore
                // focus to it.
                curRowIndex = e.Row;
                // After the first load, a click on the FSelect checkbox column only toggles the
                // checkbox and does not reload the editor fields.
                if (!_bFirstLoad && e.ColKey != null && StringUtils.EqualsIgnoreCase(e.ColKey, KEY_Select))
                {
                    return;
                }
                // Ids are compared as strings against the hidden id columns. If the activity or
                // action is missing, nothing is loaded.
                string activityId = Convert.ToString(View.Model.GetValue(KEY_ActivityId, e.Row));
                string actionEventId = Convert.ToString(View.Model.GetValue(KEY_ActionEventId, e.Row));
                var activity = _wfElement.Process.Activities.ToList().Find(a => a.ActivityId.ToString() == activityId);
                if (activity == null) return;
                var actionEvent = activity.ActionEvents.ToList().Find(a => a.ActionEventId.ToString() == actionEventId);
                if (actionEvent == null) return;
                // Both kinds fill the same four fields. For message actions the text comes from
                // Title/Content, and for approval actions from MessageTitle/MessageContent.
                if (actionEvent is MessageAction messageAction)
                {
                    View.Model.SetValue(KEY_ActionDisplayName, messageAction.DisplayName);
                    View.Model.SetValue(KEY_ActionDescription, messageAction.Description);
                    SetDynamicFieldForDynamicText(KEY_MessageTitle, messageAction.Title);
                    SetDynamicFieldForDynamicText(KEY_MessageContent, messageAction.Content);
                }
                else if (actionEvent is ApprovalAction approvalAction)
                {
                    View.Model.SetValue(KEY_ActionDisplayName, approvalAction.DisplayName);
                    View.Model.SetValue(KEY_ActionDescription, approvalAction.Description);
                    SetDynamicFieldForDynamicText(KEY_MessageTitle, approvalAction.MessageTitle);
                    SetDynamicFieldForDynamicText(KEY_MessageContent, approvalAction.MessageContent);
                }

                _bFirstLoad = false;
            }
        }

        /// <summary>
        /// Checks the title first, then the content, through CheckDynamicText with localized
        /// labels. The first failure returns false.
        /// </summary>
        private bool MessageBatchSetCheckData()
        {
            var messageTitle = ObjectUtils.Object2String(View.Model.GetValue(KEY_MessageTitle));
            var messageContent = ObjectUtils.Object2String(View.Model.GetValue(KEY_MessageContent));
            if (!CheckDynamicText(messageTitle, ResManager.LoadKDString("标题", "002523030015937", SubSystemType.WF))) return false;
            if (!CheckDynamicText(messageContent, ResManager.LoadKDString("内容", "002523030015940", SubSystemType.WF))) return false;

            return true;
        }

        /// <summary>
        /// Applies the editor fields to the focused action-list row only. A name is required here,
        /// because single apply also copies the name and description.
        /// </summary>
        private void MsgUse()
        {
            var index = View.Model.GetEntryCurrentRowIndex(KEY_ActionList);
            // -1 means no row is focused, and then nothing is applied.
            if (index == -1) return;
            var actionName = this.Model.GetValue(KEY_ActionDisplayName) as LocaleValue;
            if (actionName == null || StringUtils.IsEmpty(actionName.ToString()))
            {
                View.ShowErrMessage(ResManager.LoadKDString("[节点名称]是必填项，不能为空！", "00215573000008769", SubSystemType.WF));
                return;
            }
            if (!MessageBatchSetCheckData()) return;
            var actionEventId = ObjectUtils.Object2Int(View.Model.GetValue(KEY_ActionEventId, index), 0);
            var activityId = ObjectUtils.Object2Int(View.Model.GetValue(KEY_ActivityId, index), 0);
            // batch is false, so ChangeData also copies the display name and description.
            ChangeData(activityId, actionEventId, false);
            // Refreshes the action column so the row shows the new name right away.
            View.Model.SetValue(KEY_Action, actionName.ToString(), index);
            View.ShowMessage(ResManager.LoadKDString("应用成功！", "00215573030049602", SubSystemType.WF));
        }

        /// <summary>
        /// The grid must hold at least one row and the title and content must pass validation. The
        /// name is not checked here, because batch apply copies only the title and content.
        /// </summary>
        private void MsgBatchUse()
        {
            var index = View.Model.GetEntryRowCount(KEY_ActionList);
            if (index == 0) return;
            if (!MessageBatchSetCheckData()) return;
            var formShowParams = new DynamicFormShowParameter()
            {
                FormId = "WF_D_MulSelectActionList",
                PageId = Guid.NewGuid().ToString(),
                ParentPageId = View.PageId
            };
            formShowParams.OpenStyle.ShowType = ShowType.Modal;
            // Passes this grid's column keys, so the modal selection form can read this page's
            // action rows by those keys.
            formShowParams.CustomParams.Add("ActionList", KEY_ActionList);
            formShowParams.CustomParams.Add("Action", KEY_Action);
            formShowParams.CustomParams.Add("ActionType", KEY_ActionType);
            formShowParams.CustomParams.Add("Activity", KEY_Activity);
            formShowParams.CustomParams.Add("ActivityId", KEY_ActivityId);
            formShowParams.CustomParams.Add("ActionEventId", KEY_ActionEventId);
            // Changes are applied only when the modal closes, in AfterCloseMulSelectActionList.
            var act = new Action<FormResult>(AfterCloseMulSelectActionList);
            View.ShowForm(formShowParams, act);
        }

        private void AfterCloseMulSelectActionList(FormResult result)
        {
            // Only a non-empty List<Tuple<string,string>> of (activity id, action event id) is
            // applied. Any other return data is ignored without a message.
            if (result == null || result.ReturnData == null) return;
            if (!(result.ReturnData is List<Tuple<string, string>> changeActionList) || changeActionList.Count == 0) return;
            foreach (var item in changeActionList)
            {
                // Ids that do not parse become 0.
                var activityId = ObjectUtils.Object2Int(item.Item1, 0);
                var actionEventId = ObjectUtils.Object2Int(item.Item2, 0);
                ChangeData(activityId, actionEventId, true);
            }
            View.ShowMessage(ResManager.LoadKDString("应用成功！", "00215573030049602", SubSystemType.WF));
        }

        /// <summary>
        /// Copies the editor fields onto one action event, found by activity id and then action
        /// event id. If either is missing, nothing changes. With batch true, only the title and
        /// content are copied.
        /// </summary>
        private void ChangeData(int activityId, int actionEventId, bool batch)
        {
            var activity = _wfElement.Process.Activities.ToList().Find(a => a.ActivityId == activityId);
            if (activity == null) return;
            var actionEvent = activity.ActionEvents.ToList().Find(a => a.ActionEventId == actionEventId);
            if (actionEvent == null) return;
            if (!batch)
            {
                // In an ApprovalProcess, the activity itself also takes the name and description,
                // so the activity and its action carry the same text.
                if (_wfElement.Process is Kingdee.BOS.ApprovalFlow.Elements.ApprovalProcess)
                {
                    activity.DisplayName = GetLocaleValue(KEY_ActionDisplayName).Clone() as LocaleValue;
                    activity.Description = GetLocaleValue(KEY_ActionDescription).Clone() as LocaleValue;
                }
                actionEvent.DisplayName = GetLocaleValue(KEY_ActionDisplayName).Clone() as LocaleValue;
                actionEvent.Description = GetLocaleValue(KEY_ActionDescription).Clone() as LocaleValue;
            }
            // MessageAction and ApprovalAction store the same dynamic text under different
            // properties. Other action types keep their text.
            if (actionEvent is MessageAction)
            {
                var messageAction = actionEvent as MessageAction;
                messageAction.Title = GetConstArgumentForDynamicText<InArgument<string>>(KEY_MessageTitle);
                messageAction.Content = GetConstArgumentForDynamicText<InArgument<string>>(KEY_MessageContent);
            }
            else if (actionEvent is ApprovalAction)
            {
                var approvalAction = actionEvent as ApprovalAction;
                approvalAction.MessageTitle = GetConstArgumentForDynamicText<InArgument<string>>(KEY_MessageTitle);
                approvalAction.MessageContent = GetConstArgumentForDynamicText<InArgument<string>>(KEY_MessageContent);
            }
        }

        #region TreeNode Event

        private void _treeNodeEvent_OnTreeNodeChange(object sender, TreeNodeEventArgs e)
        {
            // 1 = activity tree, 2 = line tree, 3 = participant tree, matching the values set in
            // TreeNodeClick. Any other value is ignored.
            if (e.ArgType == 1)
            {
                AcitityTreeNodeChange(e);
                return;
            }

            if (e.ArgType == 2)
            {
                LineTreeNodeChange(e);
                return;
            }

            if (e.ArgType == 3)
            {
                ParticipantTreeNodeChange(e);
                return;
            }
        }

        private void AcitityTreeNodeChange(TreeNodeEventArgs e)
        {
            // The old activity is saved before the fields are overwritten with the new one's
            // values; the reverse order would lose the edits.
            if (e.OrgArgId != 0)
            {
                Activity orgActivity = _wfElement.Process.Activities.FirstOrDefault(t => t.ActivityId == e.OrgArgId);
                if (orgActivity != null)
                {
                    GetActivityPropertyValue(orgActivity);
                }
            }

            // If the new id matches no activity, the fields keep the old activity's values.
            Activity currActivity = _wfElement.Process.Activities.FirstOrDefault(t => t.ActivityId == e.NewArgId);
            if (currActivity != null)
            {
                SetActivityPropertyValue(currActivity);
            }
        }

        //获取属性值保存
        private void GetActivityPropertyValue(Activity orgActivity)
        {
            // Name and description are copied from the shared editor fields onto the activity.
            LocaleValue displayName = this.Model.GetValue("FDisplayName") as LocaleValue;
            orgActivity.DisplayName = displayName.Clone() as LocaleValue;
            LocaleValue description = this.Model.GetValue("FDescription") as LocaleValue;
            orgActivity.Description = description.Clone() as LocaleValue;

            // Only the first ApprovalAction takes the message text and approval level. Activities
            // without one keep only the name and description.
            ApprovalAction approvalAction = orgActivity.ActionEvents.FirstOrDefault(t => t is ApprovalAction) as ApprovalAction;
            if (approvalAction != null)
            {
                approvalAction.MessageTitle = GetConstArgumentForDynamicText<InArgument<string>>("FTitle");
                approvalAction.MessageContent = GetConstArgumentForDynamicText<InArgument<string>>("FContent");
                var isAutoLevel = View.Model.GetValue("FApprovalLevel");
                // A blank or null field maps to InvalidApprovalLevel. Otherwise the value is read
                // as an integer and cast, so "2" becomes (EnumApprovalLevel)2.
                if (isAutoLevel != null && !string.IsNullOrWhiteSpace(Convert.ToString(isAutoLevel)))
                {
                    approvalAction.ApprovalLevel = (EnumApprovalLevel)Convert.ToInt32(isAutoLevel);
                }
                else
                {
                    approvalAction.ApprovalLevel = EnumApprovalLevel.InvalidApprovalLevel;
                }
            }
        }

        //将数据设到相应的属性
        private void SetActivityPropertyValue(Activity currActivity)
        {
            this.Model.SetValue("FDisplayName", currActivity.DisplayName);
            this.Model.SetValue("FDescription", currActivity.Description);

            // Activity id 1 gets no approval level field. The same id also skips the extra
            // switches in GetPropertyValue and SetPropertyValue.
            if (currActivity.ActivityId == 1)
            {
                View.GetControl("FApprovalLevel").Visible = false;
            }
            else
            {
                View.GetControl("FApprovalLevel").Visible = true;
            }

            ApprovalAction approvalAction = currActivity.ActionEvents.FirstOrDefault(t => t is ApprovalAction) as ApprovalAction;
            if (approvalAction != null)
            {
                SetConstArgumentForDynamicText("FTitle", approvalAction.MessageTitle);
                SetConstArgumentForDynamicText("FContent", approvalAction.MessageContent);
                // The level is written as its integer value, the same form
                // GetActivityPropertyValue reads back.
                if (!string.IsNullOrWhiteSpace(Convert.ToString(approvalAction.ApprovalLevel)))
                {
                    View.Model.SetValue("FApprovalLevel", Convert.ToInt32(approvalAction.ApprovalLevel));
                }
                else
                {
                    View.Model.SetValue("FApprovalLevel", "");
                }
            }

        }

        //线条配置节点切换
        private void LineTreeNodeChange(TreeNodeEventArgs e)
        {
            //先将输入的数据保存
            if (e.OrgArgId != 0)
            {
                // The old line's name, and its condition when a condition page exists, are saved
                // before the new line is loaded into the same fields.
                Line orgLine = _wfElement.Process.Lines.FirstOrDefault(t => t.LineId == e.OrgArgId);
                if (orgLine != null)
                {
                    LocaleValue displayName = this.Model.GetValue("FLineDisplayName") as LocaleValue;
                    orgLine.DisplayName = displayName.Clone() as LocaleValue;

                    if (_conditionPageId != null)
                    {
                        // The condition is read from the expression form hosted under
                        // _conditionPageId.
                        orgLine.TransitionCondition = ExpressionUtils.GetRuleExpression(this.View, _conditionPageId);
                    }
                }
            }

            Line currLine = _wfElement.Process.Lines.FirstOrDefault(t => t.LineId == e.NewArgId);
            if (currLine != null)
            {
                //设置显示字段
                this.Model.SetValue("FLineDisplayName", currLine.DisplayName);
                // Also shows the line's CanHide flag, though this handler writes only the name and
                // condition back.
                this.Model.SetValue("FCanHide", currLine.CanHide);
                // Replaces the hosted condition form with one that holds the new line's condition.
                ShowConditionalExpressionForm(currLine);
            }
        }

        //节点配置节点切换
        private void ParticipantTreeNodeChange(TreeNodeEventArgs e)
        {
            //先将输入的数据保存
            if (e.OrgArgId != 0)
            {
                Activity orgActivity = _wfElement.Process.Activities.FirstOrDefault(t => t.ActivityId == e.OrgArgId);
                if (orgActivity != null)
                {
                    // Saving happens only if a participant form was opened before and the old
                    // activity has an ApprovalAction.
                    if (!string.IsNullOrWhiteSpace(_participantPageId))
                    {
                        var view = View.GetView(_participantPageId);
                        var approvalAction = orgActivity.ActionEvents.FirstOrDefault(t => t is ApprovalAction) as ApprovalAction;
                        if (approvalAction != null && view != null)
                        {
                            // The participant view is asked to save before _participants is copied
                            // into the action.
                            view.CustomEvents(View.PageId, "Save", "");
                            if (approvalAction.Participants == null)
                            {
                                // A missing Participants argument is created first, so
                                // SetConstValue has a target.
                                approvalAction.Participants = new InArgument<IEnumerable<ActionParticipant>>();
                            }
                            WorkflowElementExtend.SetConstValue(approvalAction.Participants, _participants);
                        }
                    }
                }
            }

            //显示最新的节点配置
            Activity currActivity = _wfElement.Process.Activities.FirstOrDefault(t => t.ActivityId == e.NewArgId && t.ActionEvents.Any(o => o is ApprovalAction));
            // Only an activity that has an ApprovalAction loads its participants. For any other
            // id, _participants keeps the previous list and that list is shown.
            if (currActivity != null)
            {
                var approvalAction = currActivity.ActionEvents.FirstOrDefault(t => t is ApprovalAction) as ApprovalAction;
                _participants = WorkflowElementExtend.GetConstValue(approvalAction.Participants).ToList();
            }

            if (_participants != null)
            {
                if (!string.IsNullOrWhiteSpace(_participantPageId))
                {
                    // The previous participant form is closed first, then the thread pauses 500 ms
                    // before the new form is shown in FParticipantPanel.
                    TryCloseView(_participantPageId, 0);
                }
                Thread.Sleep(500);
                // The returned page id is kept, so the next switch can save through and close this
                // form.
                _participantPageId = PlugInHelper.ParticipantHelper.ShowParticipantWithSchemeForm(View, "FParticipantPanel", _wfElement.FormId, _participants, _flowDesignContextData);
            }
        }

        private void ShowConditionalExpressionForm(Line line)
        {

            // Only one condition form is hosted at a time, so any earlier one is closed first.
            if (!string.IsNullOrWhiteSpace(_conditionPageId))
            {
                TryCloseView(_conditionPageId, 0);
            }

            DynamicFormShowParameter formShowParameter = new DynamicFormShowParameter();
            formShowParameter.FormId = WFDynamicFormConst.ConditionalExpression;
            formShowParameter.PageId = Guid.NewGuid().ToString();
            // The page id is stored before the form is shown, so LineTreeNodeChange can read the
            // condition from this page later.
            _conditionPageId = formShowParameter.PageId;
            formShowParameter.OpenStyle.ShowType = ShowType.InContainer;
            formShowParameter.OpenStyle.TagetKey = "FExpressionPanel";
            // The condition tree data is passed as JSON, together with the process form id and a
            // flag that enables custom conditions.
            formShowParameter.CustomParams.Add("TreeDataSource", JsonConvert.SerializeObject(ConditionContextData));
            formShowParameter.CustomParams.Add("FFormId", _wfElement.FormId);
            formShowParameter.CustomParams.Add("ShowCustomizeCondition", "true");

            // An existing condition is loaded into the form's parameters. A line without one opens
            // an empty expression.
            if (line.TransitionCondition != null)
            {
                ExpressionUtils.SetExpressionParameter(line.TransitionCondition, formShowParameter);
            }

            View.ShowForm(formShowParameter);
        }

        /// <summary>
        /// Closes the view with this page id and sends the close action to the client. If the view
        /// is not found yet, it waits 100 ms and calls itself again through
        /// RecursionLimitUtils.Run, with the depth passed by ref and a limit of 1000.
        /// </summary>
        private void TryCloseView(string pageId, int depth)
        {
            var orgFormView = View.GetView(pageId);
            if (orgFormView != null)
            {
                orgFormView.Close();
                View.SendDynamicFormAction(orgFormView);
            }
            else
            {
                Thread.Sleep(100);
                RecursionLimitUtils.Run(ref depth, 1000,
                    () => TryCloseView(pageId, depth));
            }
        }
        #endregion

        private void SetDynamicText()
        {
            // Gives the activity title and content fields the same dynamic text source used for
            // message text.
            View.GetControl<WorkflowDynamicText>("FTitle").SetPropertyData(DesignDynamicTextData);
            View.GetControl<WorkflowDynamicText>("FContent").SetPropertyData(DesignDynamicTextData);
        }

        /// <summary>
        /// Reverse of ValueToInArgument. It returns the stored constant of an argument, or null
        /// when the argument or its expression is null. The expression is expected to be a
        /// ConstExpression.
        /// </summary>
        private object ArgumentToValue(Argument argument)
        {
            if (argument == null || argument.Expression == null) return null;
            ConstExpression constExp = argument.Expression as ConstExpression;
            return constExp.ConstStorage.GetValue();
        }

        private List<TreeNode> GetActionNodes(Activity activity)
        {
            // Start activities yield no action nodes, and every other activity gives one node per
            // action event, with the event id as the node id.
            if (activity is StartActivity)
            {
                return null;
            }
            var treeNodes = new List<TreeNode>();
            foreach (var act in activity.ActionEvents)
            {

                var treeNode = new TreeNode
                {
                    id = act.ActionEventId.ToString(),
                    text = act.DisplayName
                };
                treeNodes.Add(treeNode);
            }

            return treeNodes;
        }

        private List<TreeNode> GetActivityNodes()
        {
            var treeNodes = new List<TreeNode>();
            Process process = _wfElement.Process;
            foreach (var activity in process.Activities)
            {
                // Activities without any action events are skipped before the type checks.
                if (activity.ActionEvents.Count == 0)
                {
                    continue;
                }
                // Only activities holding an ApprovalAction are listed, except
                // ApprovalEndActivity.
                if (activity.ActionEvents.Any(t => t is ApprovalAction) 
                    && !(activity is ApprovalEndActivity))  //审批终点环节不显示
                {
                    var treeNode = new TreeNode
                    {
                        id = activity.ActivityId.ToString(),
                        text = activity.DisplayName
                    };
                    treeNodes.Add(treeNode);
                }
            }

            return treeNodes;
        }

        private List<TreeNode> GetLineNode()
        {
            var treeNodes = new List<TreeNode>();

            Process process = _wfElement.Process;

            // Lines are ordered by source activity id, so outgoing lines of the same activity
            // appear together.
            var lines = process.Lines.OrderBy(t => t.SourceId).ToList();

            TreeNode treeNode;

            foreach (var line in lines)
            {
                // First requires both ends of every line to exist among the activities.
                var sourceActivity = process.Activities.First(t => t.ActivityId == line.SourceId);
                var destinationActivity = process.Activities.First(t => t.ActivityId == line.TargetId);

                // The text joins the two ends, for example "Submit --> Review".
                var displayName = string.Format("{0} --> {1}", sourceActivity.DisplayName, destinationActivity.DisplayName);

                treeNode = new TreeNode
                {
                    id = line.LineId.ToString(),
                    text = displayName
                };

                treeNodes.Add(treeNode);
            }

            return treeNodes;
        }

        #region GetValue property

        /// <summary>
        /// Copies one property grid row into the activity's first ApprovalAction as constant
        /// InArguments. Activity id 1 takes only the first six switches, and every other activity
        /// also takes the reject, jump, signature, mobile and auto-execute switches.
        /// </summary>
        private void GetPropertyValue(Activity activity, int row)
        {
            var approvalAction = activity.ActionEvents.FirstOrDefault(t => t is ApprovalAction) as ApprovalAction;
            if (approvalAction != null)
            {
                approvalAction.IsAllowForward = ValueToInArgument<InArgument<bool>>(this.Model.GetValue("FAllowForward", row));
                approvalAction.IsAllowAddsign = ValueToInArgument<InArgument<bool>>(this.Model.GetValue("FAllowAddsign", row));
                approvalAction.IsAllowPassRound = ValueToInArgument<InArgument<bool>>(this.Model.GetValue("FAllowPassRound", row));
                approvalAction.IsAllowBatchDeal = ValueToInArgument<InArgument<bool>>(this.Model.GetValue("FBatchDeal", row));
                approvalAction.CanSpecifyNext = ValueToInArgument<InArgument<bool>>(this.Model.GetValue("FCanSpecifyNext", row));
                approvalAction.CanAddParticipant = ValueToInArgument<InArgument<bool>>(this.Model.GetValue("FCanAddParticipant", row));

                if (activity.ActivityId != 1)
                {
                    approvalAction.JumpNoReceiver = ValueToInArgument<InArgument<bool>>(this.Model.GetValue("FJumpNoReceiver", row));
                    approvalAction.CanReject = ValueToInArgument<InArgument<bool>>(this.Model.GetValue("FCanReject", row));
                    approvalAction.IsRejectStartNode = ValueToInArgument<InArgument<bool>>(this.Model.GetValue("FIsRejectStartNode", row));
                    approvalAction.CanJump = ValueToInArgument<InArgument<bool>>(this.Model.GetValue("FCanJump", row));
                    approvalAction.Esignature = ValueToInArgument<InArgument<bool>>(this.Model.GetValue("FEsignature", row));
                    approvalAction.IsMobileEsignature = ValueToInArgument<InArgument<bool>>(this.Model.GetValue("FIsMobileEsignature", row));
                    approvalAction.ApprovalWithGUI = ValueToInArgument<InArgument<bool>>(this.Model.GetValue("FApprovalWithGUI", row));
                    approvalAction.IsMustMobileApproval = ValueToInArgument<InArgument<bool>>(this.Model.GetValue("FIsMustMobileApproval", row));

                    approvalAction.ForbidAutoExecute = ValueToInArgument<InArgument<bool>>(this.Model.GetValue("FForbidAutoExecute", row));

                    // An ApprovalActivity also keeps eight of these switches as plain booleans on
                    // the activity, so both copies get the same row values.
                    if (activity is ApprovalActivity)
                    {
                        ApprovalActivity approvalActivity = activity as ApprovalActivity;
                        approvalActivity.CanReject = Convert.ToBoolean(this.Model.GetValue("FCanReject", row));
                        approvalActivity.IsRejectStartNode = Convert.ToBoolean(this.Model.GetValue("FIsRejectStartNode", row));
                        approvalActivity.CanSpecifyNext = Convert.ToBoolean(this.Model.GetValue("FCanSpecifyNext", row));
                        approvalActivity.CanJump = Convert.ToBoolean(this.Model.GetValue("FCanJump", row));
                        approvalActivity.Esignature = Convert.ToBoolean(this.Model.GetValue("FEsignature", row));
                        approvalActivity.IsMobileEsignature = Convert.ToBoolean(this.Model.GetValue("FIsMobileEsignature", row));
                        approvalActivity.ApprovalWithGUI = Convert.ToBoolean(this.Model.GetValue("FApprovalWithGUI", row));
                        approvalActivity.IsMustMobileApproval = Convert.ToBoolean(this.Model.GetValue("FIsMustMobileApproval", row));
                    }
                }
            }
        }
        #endregion

        #region SetValue Property

        private void SetPropertyValue(Activity activity)
        {
            // Activities with no action events get no row.
            if (activity.ActionEvents.Count == 0)
            {
                return;
            }
            var approvalAction = activity.ActionEvents.FirstOrDefault(t => t is ApprovalAction) as ApprovalAction;
            if (approvalAction != null)
            {
                // The row count before CreateNewEntryRow is the index of the new row. With 3
                // existing rows, i is 3 and the values go into the fourth row.
                var i = this.Model.GetEntryRowCount("FWFPropertyEntity");
                this.Model.CreateNewEntryRow("FWFPropertyEntity");
                this.Model.SetValue("FWFId", activity.ActivityId, i);
                this.Model.SetValue("FWFName", activity.DisplayName, i);

                this.Model.SetValue("FAllowForward", ArgumentToValue(approvalAction.IsAllowForward), i);
                this.Model.SetValue("FAllowAddsign", ArgumentToValue(approvalAction.IsAllowAddsign), i);
                this.Model.SetValue("FAllowPassRound", ArgumentToValue(approvalAction.IsAllowPassRound), i);
                this.Model.SetValue("FBatchDeal", ArgumentToValue(approvalAction.IsAllowBatchDeal), i);
                this.Model.SetValue("FCanSpecifyNext", ArgumentToValue(approvalAction.CanSpecifyNext), i);
                this.Model.SetValue("FCanAddParticipant", ArgumentToValue(approvalAction.CanAddParticipant), i);

                // FIsCountersign is display-only. GetPropertyValue does not read it back.
                this.Model.SetValue("FIsCountersign", IsCountersign(approvalAction), i);

                if (activity.ActivityId != 1)
                {
                    this.Model.SetValue("FJumpNoReceiver", ArgumentToValue(approvalAction.JumpNoReceiver), i);
                    this.Model.SetValue("FCanReject", ArgumentToValue(approvalAction.CanReject), i);
                    this.Model.SetValue("FIsRejectStartNode", ArgumentToValue(approvalAction.IsRejectStartNode), i);
                    this.Model.SetValue("FCanJump", ArgumentToValue(approvalAction.CanJump), i);
                    this.Model.SetValue("FEsignature", ArgumentToValue(approvalAction.Esignature), i);
                    this.Model.SetValue("FIsMobileEsignature", ArgumentToValue(approvalAction.IsMobileEsignature), i);
                    this.Model.SetValue("FApprovalWithGUI", ArgumentToValue(approvalAction.ApprovalWithGUI), i);
                    this.Model.SetValue("FIsMustMobileApproval", ArgumentToValue(approvalAction.IsMustMobileApproval), i);
                    this.Model.SetValue("FForbidAutoExecute", ArgumentToValue(approvalAction.ForbidAutoExecute), i);

                    // For an ApprovalActivity, its own boolean properties overwrite the seven
                    // values just read from the action arguments. The grid therefore shows the
                    // activity's flags.
                    if (activity is ApprovalActivity)
                    {
                        ApprovalActivity approvalActivity = activity as ApprovalActivity;
                        this.Model.SetValue("FCanReject", approvalActivity.CanReject, i);
                        this.Model.SetValue("FIsRejectStartNode", approvalActivity.IsRejectStartNode, i);
                        this.Model.SetValue("FCanJump", approvalActivity.CanJump, i);
                        this.Model.SetValue("FEsignature", approvalActivity.Esignature, i);
                        this.Model.SetValue("FIsMobileEsignature", approvalActivity.IsMobileEsignature, i);
                        this.Model.SetValue("FApprovalWithGUI", approvalActivity.ApprovalWithGUI, i);
                        this.Model.SetValue("FIsMustMobileApproval", approvalActivity.IsMustMobileApproval, i);
                    }
                }


            }
        }

        /// <summary>
        /// Checks every row of FActionEntity and gathers all errors, then shows them together. Save
        /// goes ahead only when none was found.
        /// </summary>
        private bool CheckActionValue()
        {
            OperateResultCollection operateResult = new OperateResultCollection();
            var entity = View.BillBusinessInfo.GetEntity("FActionEntity");
            var actionCode = View.BillBusinessInfo.GetField("FOpActionCode");
            var actionName = View.BillBusinessInfo.GetField("FOpActionName");
            var approvalType = View.BillBusinessInfo.GetField("FOpApprovalType");
            var rows = this.Model.GetEntityDataObject(entity);
            int rowIndex = 0;
            Dictionary<string, string> dicId = new Dictionary<string, string>();
            Dictionary<string, string> dicName = new Dictionary<string, string>();

            foreach (DynamicObject rowData in rows)
            {
                // Row numbers in messages start at 1, so the first row is reported as row 1.
                rowIndex += 1;
                string actID = ObjectUtils.Object2String(rowData["FOpActId"]);
                string actName = ObjectUtils.Object2String(rowData["FOpActName"]);
                string actionCodeVal = ObjectUtils.Object2String(rowData[actionCode.Key]);
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(actionCodeVal))
                {
                    operateResult.Add(new OperateResult()
                    {
                        SuccessStatus = false,
                        MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Normal,
                        Name = actName,
                        Message = string.Format(ResManager.LoadKDString("单据体实体【{0}】第【{1}】行分录，【{2}】字段必录。", "00215573030049339", SubSystemType.WF), entity.Name, rowIndex, actionCode.Name)
                    });
                }
                else
                {
                    // Codes must be unique per activity. The key is the activity id joined to the
                    // code, so activity "3" with code "Agree" gives "3Agree", and a second such
                    // row is reported as a duplicate.
                    if (dicId.ContainsKey(actID + actionCodeVal))
                    {
                        operateResult.Add(new OperateResult()
                        {
                            SuccessStatus = false,
                            MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Normal,
                            Name = actName,
                            Message = string.Format(ResManager.LoadKDString("单据体实体【{0}】第【{1}】行分录，【{2}】重复。", "00215573030049341", SubSystemType.WF), entity.Name, rowIndex, actionCode.Name)
                        });
                    }
                    else
                    {
                        dicId[actID + actionCodeVal] = actionCodeVal;
                    }
                }
                LocaleValue actionNameVal = rowData[actionName.Key] as LocaleValue;
                // The name is a LocaleValue. A missing name and a blank one give the same
                // required-field message.
                if (actionNameVal == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(ObjectUtils.Object2String(actionNameVal)))
                {
                    operateResult.Add(new OperateResult()
                    {
                        SuccessStatus = false,
                        MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Normal,
                        Name = actName,
                        Message = string.Format(ResManager.LoadKDString("单据体实体【{0}】第【{1}】行分录，【{2}】字段必录。", "00215573030049339", SubSystemType.WF), entity.Name, rowIndex, actionName.Name)
                    });
                }
                else
                {
                    // A name with a blank entry in some language is reported. The duplicate check
                    // below still runs on the same row.
                    if (actionNameVal.HasEmptyValue(Context))
                    {
                        operateResult.Add(new OperateResult()
                        {
                            SuccessStatus = false,
                            MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Normal,
                            Name = actName,
                            Message = string.Format(ResManager.LoadKDString("单据体实体【{0}】第【{1}】行分录，【{2}】字段是多语言字段，请输入完整名称。", "00215573000010480", SubSystemType.WF), entity.Name, rowIndex, actionName.Name)
                        });
                    }
                    // Names are unique per activity too, keyed by the activity id joined to the
                    // name's string form.
                    if (dicName.ContainsKey(actID + (string)actionNameVal))
                    {
                        operateResult.Add(new OperateResult()
                        {
                            SuccessStatus = false,
                            MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Normal,
                            Name = actName,
                            Message = string.Format(ResManager.LoadKDString("单据体实体【{0}】第【{1}】行分录，【{2}】重复。", "00215573030049341", SubSystemType.WF), entity.Name, rowIndex, actionName.Name)
                        });
                    }
                    else
                    {
                        dicName[actID + (string)actionNameVal] = (string)actionNameVal;
                    }
                }
                // Approval type is required for every row.
                string actionTypeVal = ObjectUtils.Object2String(rowData[approvalType.Key]);
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(actionTypeVal))
                {
                    operateResult.Add(new OperateResult()
                    {
                        SuccessStatus = false,
                        MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Normal,
                        Name = actName,
                        Message = string.Format(ResManager.LoadKDString("单据体实体【{0}】第【{1}】行分录，【{2}】字段必录。", "00215573030049339", SubSystemType.WF), entity.Name, rowIndex, approvalType.Name)
                    });
                }
                // The default of any enum is 0, so a stored "0" is rejected, but only in workflow
                // processes.
                if (actionTypeVal == ((int)default(AssignResultApprovalType)).ToString() && IsWorkflow)
                {
                    operateResult.Add(new OperateResult()
                    {
                        SuccessStatus = false,
                        MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Normal,
                        Name = ObjectUtils.Object2String(rowData["FOpActName"]),
                        Message = string.Format(ResManager.LoadKDString("单据体实体【{0}】第【{1}】行分录，【{2}】不能为空。", "00215573030049342", SubSystemType.WF), entity.Name, rowIndex, approvalType.Name)
                    });
                }
            }

            if (operateResult.Count > 0)
            {
                View.ShowOperateResult(operateResult, "BOS_BatchTips");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 查找动作取值
        /// </summary>
        private void GetActionValue()
        {
            // Writes each grid row into the AssignResult that SetActionValue stored under the same
            // index. Rows without an entry in dicActions are not written back.
            int rowCount = this.Model.GetEntryRowCount("FActionEntity");
            for (int i = 0; i < rowCount; i++)
            {
                if (dicActions.ContainsKey(i))
                {
                    AssignResult orgRow = dicActions[i];
                    orgRow.Id = ObjectUtils.Object2String(this.Model.GetValue("FOpActionCode", i));
                    orgRow.Name = this.Model.GetValue("FOpActionName", i) as LocaleValue;
                    var type = default(AssignResultApprovalType);
                    object objType = View.Model.GetValue("FOpApprovalType", i);
                    if (objType != null && !string.IsNullOrWhiteSpace(objType.ToString()))
                    {
                        // A blank type field keeps the enum default, 0.
                        type = (AssignResultApprovalType)Convert.ToInt32(objType);
                    }
                    orgRow.ApprovalType = type;

                    orgRow.OperationKey = ObjectUtils.Object2String(View.Model.GetValue("FOpOperationName", i));
                    orgRow.OpinionMustInput = ObjectUtils.Object2Bool(this.Model.GetValue("FOpinionMustInput", i), false);
                    orgRow.OpinionDefaultValue = ObjectUtils.Object2String(this.Model.GetValue("FOpinionDefaultValue", i));
                    // The save flag is inverted: a checked FOpChkSave stores 0 and an unchecked
                    // one stores 1, the reverse of the mapping in SetActionValue.
                    orgRow.bSave = ObjectUtils.Object2Bool(this.Model.GetValue("FOpChkSave", i), false) ? 0 : 1;

                }

            }

        }

        /// <summary>
        /// 界面赋值动作
        /// </summary>
        private void SetActionValue()
        {
            // The dictionary and the grid are cleared together, so each row index maps to the
            // result created in this pass.
            dicActions.Clear();
            //删除旧数据
            this.Model.DeleteEntryData("FActionEntity");
            foreach (var activity in _wfElement.Process.Activities)
            {
                if (activity.ActionEvents.Count == 0)
                {
                    continue;
                }

                foreach (var actionEvent in activity.ActionEvents)
                {
                    ApprovalAction approvalAction = actionEvent as ApprovalAction;

                    // Actions with no Actions argument, or with an empty result list, add no rows.
                    if (approvalAction != null && approvalAction.Actions != null)
                    {
                        IEnumerable<AssignResult> assignResults = WorkflowElementExtend.GetConstValue(approvalAction.Actions);
                        if (!ListUtils.IsEmpty(assignResults))
                        {
                            foreach (var assignResult in assignResults)
                            {
                                // The count before CreateNewEntryRow is the new row's index, and
                                // it is also the dicActions key for this result.
                                int i = this.Model.GetEntryRowCount("FActionEntity");

                                this.Model.CreateNewEntryRow("FActionEntity");
                                dicActions[i] = assignResult;
                                this.Model.SetValue("FOpActId", activity.ActivityId, i);
                                this.Model.SetValue("FOpActName", activity.DisplayName, i);
                                this.Model.SetValue("FOpActionCode", assignResult.Id, i);
                                this.Model.SetValue("FOpActionName", assignResult.Name, i);
                                if (IsApprovalflow)
                                {
                                    // In approval flows, the result's approval type is
                                    // recalculated from its Id before being displayed, which
                                    // changes the result itself.
                                    SetApprovalType(assignResult);
                                }
                                this.Model.SetValue("FOpApprovalType", (int)assignResult.ApprovalType, i);
                                // The operation is shown only if it is among the form's valid
                                // operations (compared case-insensitively). Otherwise the combo
                                // stays blank.
                                FormOperation opExisted = this._operations.FirstOrDefault((FormOperation t) => StringUtils.EqualsIgnoreCase(t.Operation, assignResult.OperationKey));
                                if (opExisted != null)
                                {
                                    View.Model.SetValue("FOpOperationName", assignResult.OperationKey, i);
                                }

                                this.Model.SetValue("FOpinionMustInput", assignResult.OpinionMustInput, i);
                                this.Model.SetValue("FOpinionDefaultValue", assignResult.OpinionDefaultValue, i);
                                // bSave 0 shows as checked, mirroring the inversion in
                                // GetActionValue.
                                this.Model.SetValue("FOpChkSave", assignResult.bSave == 0, i);
                            }
                        }
                    }
                }
            }
        }


        private void SetApprovalType(AssignResult assignResult)
        {
            // A null result is ignored.
            if (assignResult == null)
            {
                return;
            }
            // Ids are compared case-sensitively with the enum names: Approved gives Agreeidea,
            // Reject gives Counteridea, and any other id gives All.
            if (ApprovalAssignResult.Approved.ToString().Equals(assignResult.Id))
            {
                assignResult.ApprovalType = AssignResultApprovalType.Agreeidea;
            }
            else if (ApprovalAssignResult.Reject.ToString().Equals(assignResult.Id))
            {
                assignResult.ApprovalType = AssignResultApprovalType.Counteridea;
            }
            else
            {
                assignResult.ApprovalType = AssignResultApprovalType.All;
            }
        }

        /// <summary>
        /// Copies one timeout grid row into the first ApprovalAction. Each of email, SMS and
        /// XunTong gets a switch, a time and a minute value, and repeat notice gets a switch, an
        /// interval and a maximum count.
        /// </summary>
        private void GetTimeOutPropertyValue(Activity activity, int row)
        {
            var approvalAction = activity.ActionEvents.FirstOrDefault(t => t is ApprovalAction) as ApprovalAction;
            if (approvalAction != null)
            {
                approvalAction.IsMailNotice = this.ValueToInArgument<InArgument<bool>>(this.Model.GetValue("FCheckEmail", row));
                approvalAction.SendMailTime = ValueToInArgument<InArgument<int>>(this.Model.GetValue("FSendMailTime", row));
                approvalAction.SendMailMinute = ValueToInArgument<InArgument<int>>(this.Model.GetValue("FSendMailMinute", row));

                approvalAction.IsSMSNotice = this.ValueToInArgument<InArgument<bool>>(this.Model.GetValue("FCheckMobile", row));
                approvalAction.SendSMSTime = ValueToInArgument<InArgument<int>>(this.Model.GetValue("FSendSMSTime", row));
                approvalAction.SendSMSMinute = ValueToInArgument<InArgument<int>>(this.Model.GetValue("FSendSMSMinute", row));

                approvalAction.IsXunTongNotice = this.ValueToInArgument<InArgument<bool>>(this.Model.GetValue("FCheckXunTong", row));
                approvalAction.SendXunTongTime = ValueToInArgument<InArgument<int>>(this.Model.GetValue("FSendXunTongTime", row));
                approvalAction.SendXunTongMinute = ValueToInArgument<InArgument<int>>(this.Model.GetValue("FSendXunTongMinute", row));

                approvalAction.IsRepeatSend = ValueToInArgument<InArgument<bool>>(this.Model.GetValue("FCheckRepeatSend", row));
                approvalAction.RepeatNoticeMinute = ValueToInArgument<InArgument<int>>(this.Model.GetValue("FRepeatNoticeMinute", row));
                approvalAction.RepeatNoticeMax = ValueToInArgument<InArgument<int>>(this.Model.GetValue("FRepeatNoticeMax", row));
            }
        }

        private void SetTimeOutPropertyValue(Activity activity)
        {
            if (activity.ActionEvents.Count == 0)
            {
                return;
            }
            var approvalAction = activity.ActionEvents.FirstOrDefault(t => t is ApprovalAction) as ApprovalAction;
            if (approvalAction != null)
            {
                // As in SetPropertyValue, the count before row creation is the new row's index.
                var i = this.Model.GetEntryRowCount("FWFTimeOutEntity");
                this.Model.CreateNewEntryRow("FWFTimeOutEntity");
                this.Model.SetValue("FWFIdX", activity.ActivityId, i);
                this.Model.SetValue("FWFNameX", activity.DisplayName, i);

                this.Model.SetValue("FCheckEmail", ArgumentToValue(approvalAction.IsMailNotice), i);
                this.Model.SetValue("FSendMailTime", ArgumentToValue(approvalAction.SendMailTime), i);
                this.Model.SetValue("FSendMailMinute", ArgumentToValue(approvalAction.SendMailMinute), i);

                this.Model.SetValue("FCheckMobile", ArgumentToValue(approvalAction.IsSMSNotice), i);
                this.Model.SetValue("FSendSMSTime", ArgumentToValue(approvalAction.SendSMSTime), i);
                this.Model.SetValue("FSendSMSMinute", ArgumentToValue(approvalAction.SendSMSMinute), i);

                this.Model.SetValue("FCheckXunTong", ArgumentToValue(approvalAction.IsXunTongNotice), i);
                this.Model.SetValue("FSendXunTongTime", ArgumentToValue(approvalAction.SendXunTongTime), i);
                this.Model.SetValue("FSendXunTongMinute", ArgumentToValue(approvalAction.SendXunTongMinute), i);

                this.Model.SetValue("FCheckRepeatSend", ArgumentToValue(approvalAction.IsRepeatSend), i);
                this.Model.SetValue("FRepeatNoticeMinute", ArgumentToValue(approvalAction.RepeatNoticeMinute), i);
                this.Model.SetValue("FRepeatNoticeMax", ArgumentToValue(approvalAction.RepeatNoticeMax), i);

                // Shown for reference only; GetTimeOutPropertyValue does not read FIsCountersignX.
                this.Model.SetValue("FIsCountersignX", IsCountersign(approvalAction), i);
            }
        }

        private static bool IsCountersign(ApprovalAction approvalAction)
        {
            bool isCountersign = false;
            // A missing or empty vote rule list means not countersign. Otherwise any single rule
            // flagged as countersign is enough.
            if (approvalAction.VoteRule != null)
            {
                var voteRules = WorkflowElementExtend.GetConstValue(approvalAction.VoteRule);
                if (voteRules != null && voteRules.Count() > 0)
                {
                    isCountersign = voteRules.Any(t => t.IsCountersign);
                }
            }
            return isCountersign;
        }

        private TArg ValueToInArgument<TArg>(object value) where TArg : Argument, new()
        {
            // Wraps the raw grid value as a constant expression. A checked box becomes an
            // InArgument<bool> holding true.
            ConstExpression expression = new ConstExpression(value);
            var arg = new TArg();
            arg.Expression = expression;
            return arg;
        }

        /// <summary>
        /// 设置出来的下拉菜单
        /// </summary>
        private void SetAutoApprovalComboItems()
        {
            // Builds a combo list with a leading blank item. Then each distinct action code of all
            // ApprovalActions is added once, compared case-insensitively, and the first name found
            // for a code wins.
            List<EnumItem> list = new List<EnumItem>();

            list.Add(new EnumItem() { Value = "", Caption = new LocaleValue() });

            foreach (var activity in _wfElement.Process.Activities)
            {
                ApprovalAction approvalAction = activity.ActionEvents.FirstOrDefault(t => t is ApprovalAction) as ApprovalAction;

                if (approvalAction != null)
                {
                    var assignResults = WorkflowElementExtend.GetConstValue(approvalAction.Actions);
                    foreach (var item in assignResults)
                    {
                        string code = item.Id;
                        string name = item.Name.ToString();

                        if (!list.Any(t => StringUtils.EqualsIgnoreCase(t.Value, code)))
                        {
                            DynamicObject dynamicObject = new DynamicObject(EnumItem.EnumItemType);
                            EnumItem enumItem = new EnumItem(dynamicObject);
                            enumItem.Value = code;
                            enumItem.EnumId = code;
                            // Captions use the current user's locale id.
                            enumItem.Caption = new LocaleValue(name, this.Context.UserLocale.LCID);
                            list.Add(enumItem);
                        }
                    }
                }
            }

            // Items go to the FAutoApproval editor fetched with row -1.
            ComboFieldEditor com = View.GetFieldEditor<ComboFieldEditor>("FAutoApproval", -1);
            com.SetComboItems(list);
        }
        #endregion
        #region 处理方式
        private void LoadActionList()
        {
            // i below assumes the grid is empty after this delete, so it matches each new row's
            // index.
            Model.DeleteEntryData(KEY_ActionList);
            var actType = ObjectUtils.Object2String(Model.GetValue("FRDG_ActType"));
            List<Activity> list = _wfElement.Process.Activities.ToList();
            int i = 0;
            var localeId = View.Context.UserLocale.LCID;
            foreach (Activity activity in list)
            {
                // Start activities are never listed.
                if (activity is StartActivity)
                    continue;
                List<ActionEvent> actionList = activity.ActionEvents.ToList();
                foreach (ActionEvent e in actionList)
                {
                    // Approve type lists every ApprovalAction and message type lists every
                    // MessageAction. Each row gets hidden ids plus the action and activity names
                    // in the user's language.
                    if (actType == ((int)ActType.ApproveActType).ToString())
                    {
                        if (!(e is ApprovalAction)) continue;

                        View.Model.CreateNewEntryRow(KEY_ActionList);
                        ApprovalAction Action = e as ApprovalAction;
                        View.Model.SetValue(KEY_ActionEventId, Action.ActionEventId, i);
                        View.Model.SetValue(KEY_ActivityId, activity.ActivityId, i);
                        View.Model.SetValue(KEY_Action, Action.DisplayName.GetString(localeId), i);
                        View.Model.SetValue(KEY_ActionType, ResManager.LoadKDString("审批", "00215573030049604", SubSystemType.WF), i);
                        View.Model.SetValue(KEY_Activity, activity.DisplayName.GetString(localeId), i);
                        i++;
                    }
                    else if (actType == ((int)ActType.MessageActType).ToString() && e is MessageAction)
                    {
                        View.Model.CreateNewEntryRow(KEY_ActionList);
                        MessageAction Action = e as MessageAction;
                        View.Model.SetValue(KEY_ActionEventId, Action.ActionEventId, i);
                        View.Model.SetValue(KEY_ActivityId, activity.ActivityId, i);
                        View.Model.SetValue(KEY_Action, Action.DisplayName.GetString(localeId), i);
                        View.Model.SetValue(KEY_ActionType, ResManager.LoadKDString("消息", "002406030003031", SubSystemType.WF), i);
                        View.Model.SetValue(KEY_Activity, activity.DisplayName.GetString(localeId), i);
                        i++;
                    }
                }
            }
            // Focus returns to the last clicked row, so after an apply the same action stays
            // selected.
            View.UpdateView(KEY_ActionList);
            View.SetEntityFocusRow(KEY_ActionList, curRowIndex);
            // The apply buttons are enabled only when at least one row was added.
            bool enable = i > 0;
            View.GetControl("FUse").Enabled = enable;
            View.GetControl("FBatchUse").Enabled = enable;
        }

        protected void SetDynamicFieldForDynamicText(String dynamicField, Argument val)
        {
            // A non-null argument is expected to hold a ConstExpression. Its value is converted
            // from run-time form to designer form before being shown, and a null argument clears
            // the field.
            if (val != null)
            {
                ConstExpression valExpression = val.Expression as ConstExpression;
                var valStr = DynamicTextRunTimeToDesigner(valExpression.ConstStorage.GetValue().ToString());
                View.Model.SetValue(dynamicField, valStr);
            }
            else
            {
                View.Model.SetValue(dynamicField, "");
            }
        }
        #endregion


        #region 审批人替换
        /// <summary>
        /// 从单据中获取参与人
        /// </summary>
        private void SetParticipantInfos()
        {
            // Rebuilt from scratch, so entries from an earlier load do not remain.
            participantInfoList.Clear();
            foreach (var activity in _wfElement.Process.Activities)
            {
                // Both ApprovalAction and MessageAction participants are collected. Actions whose
                // Participants argument is missing or not a ConstExpression add nothing.
                foreach (var actionEvent in activity.ActionEvents)
                {
                    ConstExpression destinationsConstExp = null;
                    if (actionEvent is ApprovalAction)
                    {
                        if (((ApprovalAction)actionEvent).Participants != null)
                        {
                            destinationsConstExp = ((ApprovalAction)actionEvent).Participants.Expression as ConstExpression;
                        }
                    }
                    else if (actionEvent is MessageAction)
                    {
                        if (((MessageAction)actionEvent).Participants != null)
                        {
                            destinationsConstExp = ((MessageAction)actionEvent).Participants.Expression as ConstExpression;
                        }
                    }

                    if (destinationsConstExp != null)
                    {
                        // Only collection items whose ComplexObject is an ActionParticipant are
                        // kept.
                        List<ActionParticipant> actionParticipantList = destinationsConstExp.ConstStorage.CollectionObject
                            .Where(co => co.ComplexObject is ActionParticipant)
                            .Select(co => co.ComplexObject as ActionParticipant).ToList();
                        if (!ListUtils.IsEmpty(actionParticipantList))
                        {
                            foreach (var actionParticipant in actionParticipantList)
                            {
                                if (actionParticipant.Receivers != null)
                                {
                                    foreach (var receiver in actionParticipant.Receivers)
                                    {
                                        // Only user receivers are listed. Other member kinds
                                        // cannot be found or replaced here.
                                        if (receiver is UserMember)
                                        {
                                            var participantInfo = new ParticipantInfo();
                                            participantInfo.ActivityId = activity.ActivityId.ToString();
                                            participantInfo.ActivityName = activity.DisplayName;
                                            participantInfo.ActionEventId = actionEvent.ActionEventId.ToString();
                                            participantInfo.ActionEventName = actionEvent.DisplayName;
                                            participantInfo.SchemeId = actionParticipant.Id;
                                            participantInfo.SchemeName = actionParticipant.Name;
                                            participantInfo.UserId = receiver.Id;
                                            participantInfo.UserName = receiver.Name;
                                            participantInfoList.Add(participantInfo);
                                        }
                                    }
                                }
                            }
                        }


                    }
                }
            }

        }

        /// <summary>
        /// 将替换后的参与人写回到单据中
        /// </summary>
        private void GetParticipantInfos()
        {
            // With no replacement chosen anywhere, the process stays as it is.
            if (participantInfoList.All(o => StringUtils.IsEmpty(o.ReplaceUserId))) return;

            foreach (var activity in _wfElement.Process.Activities)
            {
                foreach (var actionEvent in activity.ActionEvents)
                {
                    ConstExpression destinationsConstExp = null;
                    if (actionEvent is ApprovalAction)
                    {
                        if (((ApprovalAction)actionEvent).Participants != null)
                        {
                            destinationsConstExp = ((ApprovalAction)actionEvent).Participants.Expression as ConstExpression;
                        }
                    }
                    else if (actionEvent is MessageAction)
                    {
                        if (((MessageAction)actionEvent).Participants != null)
                        {
                            destinationsConstExp = ((MessageAction)actionEvent).Participants.Expression as ConstExpression;
                        }
                    }

                    if (destinationsConstExp != null)
                    {
                        List<ActionParticipant> actionParticipantList = destinationsConstExp.ConstStorage.CollectionObject
                            .Where(co => co.ComplexObject is ActionParticipant)
                            .Select(co => co.ComplexObject as ActionParticipant).ToList();
                        if (!ListUtils.IsEmpty(actionParticipantList))
                        {
                            foreach (var actionParticipant in actionParticipantList)
                            {
                                if (actionParticipant.Receivers != null)
                                {
                                    List<IMember> removeList = new List<IMember>();
                                    foreach (var receiver in actionParticipant.Receivers)
                                    {
                                        if (receiver is UserMember)
                                        {
                                            UserMember user = (UserMember)receiver;
                                            // An entry is matched by activity id, scheme id and
                                            // user id, and must still be flagged Replace with a
                                            // replacement user set. The action event id is not
                                            // part of the match.
                                            var participantInfo = participantInfoList.FirstOrDefault(o => o.ActivityId == activity.ActivityId.ToString() &&
                                                o.SchemeId == actionParticipant.Id &&
                                                o.UserId == user.Id &&
                                                o.Replace &&
                                                !StringUtils.IsEmpty(o.ReplaceUserId));
                                            if (participantInfo != null)
                                            {
                                                //判断替换之后是否重复，如果重复则移除
                                                if (actionParticipant.Receivers.Any(o => o is UserMember && o.Id == participantInfo.ReplaceUserId))
                                                {
                                                    removeList.Add(receiver);
                                                }
                                                else
                                                {
                                                    // The existing receiver object is renamed in place,
                                                    // keeping its position in the list.
                                                    user.Id = participantInfo.ReplaceUserId;
                                                    user.Name = participantInfo.ReplaceUserName;
                                                }

                                            }
                                        }
                                    }
                                    // Removals wait until the loop ends, so the receiver
                                    // collection is not changed while it is being enumerated.
                                    if (removeList.Count > 0)
                                    {
                                        foreach (var item in removeList)
                                        {
                                            actionParticipant.Receivers.Remove(item);
                                        }
                                    }

                                }
                            }
                        }


                    }
                }
            }
        }

        private void FindParticipant(bool showMessage = true)
        {
            var findUserId = "";
            var findUserName = "";
            var findUser = this.Model.GetValue("FFindUser") as DynamicObject;
            if (findUser != null)
            {
                // The value at index 0 of the selected user object is used as the user id, and
                // "Name" as its display name.
                findUserId = findUser[0].ToString();
                findUserName = ObjectUtils.Object2String(findUser["Name"]);
            }

            // Every entry is flagged for replacement again, so each search starts with all listed
            // rows checked.
            foreach (var item in participantInfoList)
            {
                item.Replace = true;
            }
            findParticipantInfoList.Clear();
            //先将原来的数据删除
            this.Model.DeleteEntryData("FFindParticipantEntity");
            // With no user chosen, every participant is listed; otherwise only that user's entries
            // are listed.
            if (!StringUtils.IsEmpty(findUserId))
            {
                findParticipantInfoList = participantInfoList.Where(o => o.UserId == findUserId).ToList();
            }
            else
            {
                findParticipantInfoList = participantInfoList.ToList();
            }

            List<int> replaceIndexList = new List<int>();

            if (!ListUtils.IsEmpty(findParticipantInfoList))
            {
                foreach (var item in findParticipantInfoList)
                {

                    var i = this.Model.GetEntryRowCount("FFindParticipantEntity");
                    this.Model.CreateNewEntryRow("FFindParticipantEntity");
                    this.Model.SetValue("FFRP_ID", item.Id, i);
                    this.Model.SetValue("FFRP_Repace", item.Replace, i);
                    this.Model.SetValue("FFRP_ActId", item.ActivityId, i);
                    // Workflow rows show activity and action names joined by "_", because one
                    // activity can hold several actions. Approval flows show the activity name
                    // only.
                    this.Model.SetValue("FFRP_ActName", IsWorkflow ? $"{item.ActivityName}_{item.ActionEventName}" : item.ActivityName, i);
                    this.Model.SetValue("FFRP_SchemeId", item.SchemeId, i);
                    this.Model.SetValue("FFRP_SchemeName", item.SchemeName, i);
                    this.Model.SetValue("FFRP_UserId", item.UserId, i);
                    this.Model.SetValue("FFRP_UserName", item.UserName, i);
                    this.Model.SetValue("FFRP_ReplaceUserName", item.ReplaceUserName, i);
                    // Rows that already carry a replacement from an earlier run are remembered so
                    // they can be highlighted.
                    if (!StringUtils.IsEmpty(item.ReplaceUserName))
                    {
                        replaceIndexList.Add(i);
                    }
                }
            }
            else
            {
                // When a search finds nothing and showMessage is true, the method returns before
                // refreshing the grid. SetValue passes false, so the grid is refreshed even when
                // it is empty.
                if (showMessage)
                {
                    View.ShowMessage(string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("当前参与人中不存在用户{0}。", "00215573030049838", SubSystemType.WF), findUserName));
                    return;
                }
            }

            View.UpdateView("FFindParticipantEntity");

            if (!ListUtils.IsEmpty(replaceIndexList))
            {
                EntryGrid entryGrid = View.GetControl<EntryGrid>("FFindParticipantEntity");
                foreach (var index in replaceIndexList)
                {
                    // Highlights the original and replacement user names in red (#FF0000) on rows
                    // that have a replacement.
                    entryGrid.SetForecolor("FFRP_UserName", "#FF0000", index);
                    entryGrid.SetForecolor("FFRP_ReplaceUserName", "#FF0000", index);
                }
            }

        }

        /// <summary>
        /// Records replacement choices only. The process itself changes later, when GetValue calls
        /// GetParticipantInfos.
        /// </summary>
        private void ReplaceParticipant()
        {
            if (ListUtils.IsEmpty(participantInfoList))
            {
                View.ShowMessage(ResManager.LoadKDString("当前参与人中不存在用户数据，无需替换。", "00215573030049839", SubSystemType.WF));
                return;
            }

            var findUser = this.Model.GetValue("FFindUser") as DynamicObject;
            if (findUser == null)
            {
                View.ShowErrMessage(ResManager.LoadKDString("查找用户不能为空！", "00215573030049840", SubSystemType.WF));
                return;
            }

            var replaceUser = this.Model.GetValue("FReplaceUser") as DynamicObject;
            if (replaceUser == null)
            {
                View.ShowErrMessage(ResManager.LoadKDString("替换用户不能为空！", "00215573030049841", SubSystemType.WF));
                return;
            }

            var findUserId = findUser[0].ToString();
            var replaceUserId = replaceUser[0].ToString();
            var replaceUserName = ObjectUtils.Object2String(replaceUser["Name"]);
            // Replacing a user with the same user is refused.
            if (findUserId == replaceUserId)
            {
                View.ShowErrMessage(ResManager.LoadKDString("查找用户和替换用户不能相同！", "00215573030049842", SubSystemType.WF));
                return;
            }

            // The searched user must appear in both the listed rows and the full participant list.
            // Otherwise a search for another user may still be shown.
            if (ListUtils.IsEmpty(findParticipantInfoList)
                || findParticipantInfoList.All(o => o.UserId != findUserId)
                || participantInfoList.All(o => o.UserId != findUserId))
            {
                View.ShowMessage(string.Format(ResManager.LoadKDString("当前参与人中不存在用户{0}，无需替换。", "00215573030049843", SubSystemType.WF), findUser["Name"]));
                return;
            }

            List<int> replaceIndexList = new List<int>();
            int index = -1;
            DynamicObjectCollection rows = this.Model.GetEntityDataObject(View.BillBusinessInfo.GetEntity("FFindParticipantEntity"));
            foreach (var rowData in rows)
            {
                index += 1;
                // Grid rows are tied to list entries by FFRP_ID, not by position.
                var id = ObjectUtils.Object2String(rowData["FFRP_ID"]);
                var participantInfo = participantInfoList.FirstOrDefault(o => o.Id == id);
                if (participantInfo != null)
                {
                    // The checkbox of every listed row is copied back, so unchecked rows are
                    // dropped from replacement in GetParticipantInfos.
                    participantInfo.Replace = ObjectUtils.Object2Bool(rowData["FFRP_Repace"], false);
                    // Only checked rows of the searched user take the replacement. For example,
                    // with three checked rows of that user, all three get it and the count shown
                    // is 3.
                    if (participantInfo.Replace && participantInfo.UserId == findUserId)
                    {
                        participantInfo.ReplaceUserId = replaceUserId;
                        participantInfo.ReplaceUserName = replaceUserName;
                        this.Model.SetValue("FFRP_ReplaceUserName", replaceUserName, index);

                        replaceIndexList.Add(index);
                    }
                }
            }

            // If nothing was checked, nothing is recorded and only a warning is shown.
            if (replaceIndexList.Count == 0)
            {
                View.ShowWarnningMessage(ResManager.LoadKDString("请勾选需要进行替换的数据行！", "00215573030049844", SubSystemType.WF));
                return;
            }

            View.UpdateView("FFindParticipantEntity");
            if (!ListUtils.IsEmpty(replaceIndexList))
            {
                EntryGrid entryGrid = View.GetControl<EntryGrid>("FFindParticipantEntity");
                foreach (var item in replaceIndexList)
                {
                    entryGrid.SetForecolor("FFRP_UserName", "#FF0000", item);
                    entryGrid.SetForecolor("FFRP_ReplaceUserName", "#FF0000", item);
                }
            }

            // The reported count is the number of grid rows changed in this call.
            View.ShowMessage(string.Format(ResManager.LoadKDString("替换成功，共替换了{0}处。", "00215573030049845", SubSystemType.WF), replaceIndexList.Count));

        }
        #endregion

    }
}
