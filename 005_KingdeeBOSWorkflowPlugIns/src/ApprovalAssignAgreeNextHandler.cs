/*
 * Drives the "agree" dialog where the user picks the handlers for the next workflow step.
 * Initialization reads the launch parameters to decide whether the dialog serves one jump target,
 * a preselected list or the full next-activity list, and whether several parallel activities merge
 * into one combo entry valued 0. The FNextNode combo chooses which activity's handlers the FEntity
 * grid shows, and each switch saves the grid into the old activity's model before loading the new
 * one. On OK the grid is saved again, the selections are checked, and a serialized model is
 * returned to the parent window before the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.WorkflowMember;

using Kingdee.BOS.Workflow.Models.ApprovalAssignment;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 同意类
    /// </summary>
    [System.ComponentModel.Description("指定下一步处理人(同意)")]
    [HotUpdate]
    public class ApprovalAssignAgreeNextHandler : AssignNextHandlerBase
    {
        /// <summary>
        /// When true, OK returns only the chosen activity's model rather than a list; set from the
        /// "canJump" parameter.
        /// </summary>
        private bool _canJump = false;
        /// <summary>
        /// Deserialized from "JumpAct"; when present it is the activity preselected on new data,
        /// and it stops the parallel combo setup.
        /// </summary>
        private NextPersonModel _jumpActivityModel;
        /// <summary>
        /// Set from "SelectedNextPersonModel"; when set and not jumping, OK returns a new list
        /// holding only the chosen activity.
        /// </summary>
        protected NextPersonModelList _selectedNextPersonModel;
        /// <summary>
        /// Row index captured before adding a participant or handling a data change; its activity
        /// id and name are copied into another row.
        /// </summary>
        private int _oldRowIndex;
        /// <summary>
        /// Starts as true, so the reject option stays enabled unless "WfCanReject" says otherwise.
        /// </summary>
        private bool _wfCanReject = true;

        #region 系统事件
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Every parameter is optional; a blank or whitespace value leaves the matching field
            // at its default.
            var jumpActivityModelStr = Convert.ToString(e.Paramter.GetCustomParameter("JumpAct"));
            if (!string.IsNullOrWhiteSpace(jumpActivityModelStr))
            {
                _jumpActivityModel = WorkflowSerializer.Default.Deserialize<NextPersonModel>(jumpActivityModelStr);
            }
            var isWorkflow = Convert.ToString(e.Paramter.GetCustomParameter("IsWorkflow"));
            var selectedNextPersonModelStr = Convert.ToString(e.Paramter.GetCustomParameter("SelectedNextPersonModel"));
            if (!string.IsNullOrWhiteSpace(selectedNextPersonModelStr))
            {
                _selectedNextPersonModel = WorkflowSerializer.Default.Deserialize<NextPersonModelList>(selectedNextPersonModelStr);
            }
            else if (isWorkflow == "1" && _jumpActivityModel == null && m_NextPersonModelList.ModelList.Count > 1)
            {
                // Reached only without a preselected list, for a workflow launch with no jump
                // target and more than one candidate; every candidate id is treated as parallel
                // and the combo is rebuilt so they merge into one item.
                this.ParallelActivityIds = m_NextPersonModelList.ModelList.Select(x => x.ActivityId).ToArray();
                this.InitComboFieldEditor();
            }
            var canJumpStr = Convert.ToString(e.Paramter.GetCustomParameter("canJump"));
            if (!string.IsNullOrWhiteSpace(canJumpStr))
            {
                // Convert.ToBoolean accepts "True" or "False" in any case and throws
                // FormatException on other text.
                _canJump = Convert.ToBoolean(canJumpStr);
            }
            var wfCanReject = Convert.ToString(e.Paramter.GetCustomParameter("WfCanReject"));
            if (!string.IsNullOrWhiteSpace(wfCanReject))
            {
                this._wfCanReject = Convert.ToBoolean(wfCanReject);
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            this.View.StyleManager.SetEnabled("FNextNode", "canReject", this._wfCanReject);
            this.View.GetBarItem("Fentity", "tbAddParticipant").Enabled = this.canAddParticipant;
            // Runs after binding so the rows loaded for the initial node are locked or unlocked at
            // once.
            this.SetEnabled();
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            var activity = this._jumpActivityModel;
            // Fallback order: jump target, then the first preselected model, then the first
            // candidate.
            if (activity == null)
            {
                if (this._selectedNextPersonModel != null && this._selectedNextPersonModel.ModelList.Count > 0)
                {
                    activity = this._selectedNextPersonModel.ModelList[0];
                }
                else
                {
                    activity = this.m_NextPersonModelList.ModelList[0];
                }
            }
            if (activity != null)
            {
                int distinctActivityId = activity.ActivityId;
                // For example, with ParallelActivityIds {10, 20} and activity 10, FNextNode is set
                // to 0, the merged parallel item.
                if (!ListUtils.IsEmpty(this.ParallelActivityIds) && this.ParallelActivityIds.Length > 1 && this.ParallelActivityIds.Contains(distinctActivityId))
                {
                    distinctActivityId = 0;
                }
                this.View.Model.SetValue("FNextNode", distinctActivityId);
                this.InitEntryData(distinctActivityId, RejectPolicy.RejectBackward);
            }
            
        }

        public override void AfterEntryBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterEntryBarItemClick(e);
            if (e.BarItemKey == "tbAddParticipant")
            {
                this._oldRowIndex = this.Model.GetEntryCurrentRowIndex("FEntity");
                var updateActiviyId = this.Model.GetValue("FActivityId", this._oldRowIndex);
                var updateActiviyName = this.Model.GetValue("FActivityName", this._oldRowIndex);
                // The row count read before the new row is created equals the appended row's
                // index, e.g. three rows give index 3.
                var rowIndex = this.Model.GetEntryRowCount("FEntity");
                // The new row inherits the current row's activity, so the added participant
                // belongs to the same node.
                this.Model.CreateNewEntryRow("FEntity");
                this.Model.SetValue("FActivityId", updateActiviyId, rowIndex);
                this.Model.SetValue("FActivityName", updateActiviyName, rowIndex);
            }
        }

        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterBarItemClick(e);
            if (e.BarItemKey == "tbOK")
            {
                var selectedActivityId = Convert.ToInt32(this.View.Model.GetValue("FNextNode"));
                // Writes the grid edits back into the models first, since the checks below read
                // SelectUserList.
                this.GetEntryData(selectedActivityId, RejectPolicy.RejectBackward);
                NextPersonModel jumpUserActivi = null;
                // For the merged parallel item, at least one parallel activity must have a
                // selected user.
                if (selectedActivityId == 0)
                {
                    var sumUser = this.m_NextPersonModelList.ModelList.Count(x => x.SelectUserList.Count > 0);
                    if (sumUser == 0)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请选择处理人!", "00215573030042043", SubSystemType.WF), MessageBoxType.Notice);
                        return;
                    }
                }
                var selectUserActivityName = string.Empty;
                // Finds the model for the chosen node; if none matches, jumpUserActivi stays null
                // and is what gets returned in the jump and preselected cases.
                foreach (var activity in this.m_NextPersonModelList.ModelList)
                {
                    if (selectedActivityId == activity.ActivityId)
                    {
                        jumpUserActivi = activity;
                        if (activity.SelectUserList.Count == 0)
                        {
                            selectUserActivityName = activity.ActivityName;
                            break;
                        }
                    }
                }
                if (!string.IsNullOrWhiteSpace(selectUserActivityName))
                {
                    this.View.ShowMessage(String.Format(ResManager.LoadKDString("请选择节点{0}的处理人!", "002406030024403", SubSystemType.WF), selectUserActivityName), MessageBoxType.Notice);
                    return;
                }
                var retValue = "";
                // The return shape follows the launch mode: a single model, a one-item list, or
                // the full list with every activity's selections.
                if (this._canJump)
                {
                    retValue = WorkflowSerializer.Default.Serialize(jumpUserActivi);
                }
                else if (this._selectedNextPersonModel != null)
                {
                    var selectedNextPersonModel = new NextPersonModelList();
                    selectedNextPersonModel.ModelList.Add(jumpUserActivi);
                    retValue = WorkflowSerializer.Default.Serialize(selectedNextPersonModel);
                }
                else
                {
                    retValue = WorkflowSerializer.Default.Serialize(m_NextPersonModelList);
                }
                // The parent receives the serialized string and the dialog closes right after.
                this.View.ReturnToParentWindow(retValue);
                this.View.Close();
            }
        }
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            if (e.FieldKey == "FBasePost")
            {
                // Restricts the post lookup to the filter built by InitPostFilter.
                e.ListFilterParameter.Filter = this.InitPostFilter();
            }
        }
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Recorded on every change so a later FNextHandler change knows which row to copy the
            // activity from.
            this._oldRowIndex = this.Model.GetEntryCurrentRowIndex("FEntity");
            if (e.Field.Key == "FNextNode")
            {
                // The old node's rows are saved into its model before the new node's rows are
                // loaded; reversing the order would lose the edits made for the old node.
                var activityId = Convert.ToInt32(e.OldValue);
                this.GetEntryData(activityId, RejectPolicy.RejectBackward);
                activityId = Convert.ToInt32(e.NewValue);
                this.SetEntryData(activityId, RejectPolicy.RejectBackward);
                // The new node has its own preset handlers, so row locking must be worked out
                // again.
                SetEnabled();
            }
            if (e.Field.Key == "FNextHandler" && this._oldRowIndex>=0)
            {
                // Copies the activity id and name from the current row into the changed row so the
                // handler stays tied to a node.
                var updateActiviyId = this.Model.GetValue("FActivityId", this._oldRowIndex);
                var updateActiviyName = this.Model.GetValue("FActivityName", this._oldRowIndex);
                this.Model.SetValue("FActivityId", updateActiviyId, e.Row);
                this.Model.SetValue("FActivityName", updateActiviyName, e.Row);
            }
        }

        #endregion
        
        protected override void UpdateActivityNextPersonCollection(int activityId)
        {
            foreach (var nextPersonModel in this.m_NextPersonModelList.ModelList)
            {
                // Computed per model, but used only for the model whose id matches.
                var userParticipantType = this.GetUserParticipantType(nextPersonModel);
                if (activityId == nextPersonModel.ActivityId)
                {
                    var userMembers = nextPersonModel.UserList;
                    // Resets the stored member collection for this activity from the model's
                    // UserList; the loop stops at the first match.
                    this.dictNextPerson[activityId].InitUserMembers(userParticipantType, userMembers);
                    break;
                }
            }
        }

        protected void SetEnabled()
        {
            var selectedNextNodeStr = Convert.ToString(this.View.Model.GetValue("FNextNode"));
            // Preset handler ids of the selected node; rows whose handler is among them are
            // locked.
            var userIds=this.GetCurrentActivityUserIds(Convert.ToInt32(selectedNextNodeStr));
            var entryCount = this.View.Model.GetEntryRowCount("Fentity");
            var entryEntity = this.View.BusinessInfo.GetEntity("Fentity");
            for (var i = 0; i < entryCount; i++)
            {
                var entryRowData = this.View.Model.GetEntityDataObject(entryEntity, i);
                var userId = Convert.ToString(entryRowData["FNextHandler_Id"]);
                // A row is editable only when its handler is not a preset one, e.g. a participant
                // added through tbAddParticipant.
                var isActua= !userIds.Contains(userId);
                this.View.StyleManager.SetEnabled("FActivityName", entryRowData, "ActualHandler", isActua);
                this.View.StyleManager.SetEnabled("FParticipantType", entryRowData, "ActualHandler", isActua);
                this.View.StyleManager.SetEnabled("FNextHandler", entryRowData, "ActualHandler", isActua);
            }
        }

        ///<summary>
        /// 初始化环节选择列表
        ///</summary>
        protected override void InitComboFieldEditor()
        {
            var items = new List<EnumItem>();
            // With at least two parallel ids, a "0" item is placed first to stand for all of them
            // together.
            if (!ListUtils.IsEmpty(this.ParallelActivityIds) && this.ParallelActivityIds.Length > 1)
            {
                items.Add(new EnumItem() 
                { 
                    EnumId = "0", 
                    Value = "0", 
                    Caption = new LocaleValue(ResManager.LoadKDString("并行节点多选", "00215573030042073", SubSystemType.WF)) 
                });
            }
            foreach (var model in this.m_NextPersonModelList.ModelList)
            {
                // Activities in the parallel set get no own item; with ids {10, 20} and candidates
                // 10, 20 and 30, the combo shows "0" and 30. With one or no parallel ids every
                // candidate is listed.
                if (ListUtils.IsEmpty(this.ParallelActivityIds) || this.ParallelActivityIds.Length <= 1 || !this.ParallelActivityIds.Contains(model.ActivityId))
                {
                    var item = new EnumItem()
                    {
                        Caption = model.ActivityName,
                        Value = model.ActivityId.ToString(),
                        EnumId = model.ActivityId.ToString()
                    };
                    items.Add(item);
                }
            }
            var comboEditor = this.View.GetControl<ComboFieldEditor>("FNextNode");
            // Replaces the combo's items, so calling this again rebuilds the list from scratch.
            comboEditor.SetComboItems(items);
        }
    }
}
