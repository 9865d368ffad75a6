/*
 * Drives a dialog where the user picks the step or steps a rejected workflow returns to, the
 * policy for choosing handlers there, and the handlers themselves. The result goes back to the
 * opening window as comma-separated hex bytes. OnInitialize reads an earlier selection and flags
 * from custom parameters, and AfterCreateNewData uses them to preselect a step and a policy; step
 * 0 means several parallel steps at once. InitComboFieldEditor builds the step list, and
 * DataChanged saves the grid into the model before loading another step or policy. The fromEnable
 * flag keeps a policy forced for countersign steps from re-running that save; on OK the selection
 * is validated or filtered, then serialized.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;
using Kingdee.BOS.WorkflowMember;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.Assignment
{
    /// <summary>
    /// 退回选择节点插件
    /// </summary>
    [HotUpdate]
    public class ApprovalAssignWFRejectNextHandler : AssignNextHandlerBase
    {
        /// <summary>
        /// Policy to preselect; read from the RejectPolicy parameter and replaced by PersonSelect
        /// for countersign steps or steps without actual handlers.
        /// </summary>
        private RejectPolicy policy;
        /// <summary>
        /// When set, OK sends a list built from the grid's chosen models rather than the whole
        /// candidate list.
        /// </summary>
        private NextPersonModelList _selectedNextPersonModel = null; // 已经选中的退回节点模型
        /// <summary>
        /// When true, AfterCreateNewData keeps the earlier step even if it is one of several
        /// parallel steps.
        /// </summary>
        bool _isRejectStartNode = false; // 是否退回了提交节点
        /// <summary>
        /// True only while SetRejectPolicy runs, so the FRadioGroup change it makes is skipped by
        /// DataChanged.
        /// </summary>
        private bool fromEnable = false;

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            var selectedNextPersonModel = Convert.ToString(e.Paramter.GetCustomParameter("SelectedNextPersonModel"));
            if (!string.IsNullOrWhiteSpace(selectedNextPersonModel))
            {
                this._selectedNextPersonModel = WorkflowSerializer.Default.Deserialize<NextPersonModelList>(selectedNextPersonModel);
            }
            var canReject = Convert.ToString(e.Paramter.GetCustomParameter("WfCanReject"));
            if (!string.IsNullOrWhiteSpace(canReject))
            {
                this._wfCanReject = Convert.ToBoolean(canReject);
            }
            policy = (RejectPolicy)Convert.ToInt32(e.Paramter.GetCustomParameter("RejectPolicy"));
            var isRejectSubmitNode = Convert.ToString(e.Paramter.GetCustomParameter("IsRejectStartNode"));
            if (!string.IsNullOrWhiteSpace(isRejectSubmitNode))
            {
                this._isRejectStartNode = Convert.ToBoolean(isRejectSubmitNode);
            }
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            NextPersonModel nextPersonModel;
            int activityId = 0;

            // An earlier selection takes priority over the candidate list, and its first model
            // decides the step.
            if (this._selectedNextPersonModel != null && this._selectedNextPersonModel.ModelList.Count > 0)
            {
                nextPersonModel = this._selectedNextPersonModel.ModelList[0];

                // Example: earlier models for steps 5 and 7 give two distinct ids and step 0, the
                // multi-step entry; models all for step 5 give step 5.
                if (!this._isRejectStartNode)
                {
                    // 多个节点驳回，驳回节点都选择了人，则锁定节点
                    // 如果驳回的节点包含提交节点，也不锁定节点
                    // 如果是驳回其它节点和提交节点都有，再次打开也应该是可选的
                    activityId = this._selectedNextPersonModel.ModelList.Select(m => m.ActivityId).Distinct().Count() > 1 ? 0 : nextPersonModel.ActivityId;
                }
                else
                {
                    // 已选中驳回提交节点则锁定节点
                    activityId = nextPersonModel.ActivityId;
                }
            }
            else
            {
                // Without an earlier selection the first candidate step is preselected.
                nextPersonModel = m_NextPersonModelList.ModelList[0];
                activityId = nextPersonModel.ActivityId;
            }

            // Because && binds tighter than ||, a nonzero step is forced to PersonSelect when it
            // is a countersign step or when its model has no actual handlers. Countersign ids are
            // strings, hence ToString.
            if (nextPersonModel != null)
            {
                //若人都是系统，则设置为处理人策略
                if (activityId != 0 && (!ListUtils.IsEmpty(this.countersignActivityIds) && this.countersignActivityIds.Contains(activityId.ToString()) || ListUtils.IsEmpty(nextPersonModel.ActHandlerList)))
                {
                    policy = RejectPolicy.PersonSelect;
                }
                View.Model.SetValue("FRadioGroup", (int)policy);
                //并行中选中某一个节点并提交，退回时，处理节点应该即有并行节点又有指定节点
                if (!this._isRejectStartNode && !ListUtils.IsEmpty(ParallelActivityIds) && ParallelActivityIds.Length > 1 && ParallelActivityIds.Contains(activityId))
                {
                    // A preselected step that is one of several parallel steps becomes 0, the
                    // multi-step entry, unless the earlier selection was the start step.
                    activityId = 0;
                }
                View.Model.SetValue("FNextNode", activityId);
                InitEntryData(activityId, policy);
                // When the multi-step entry came from a single earlier model, only the rows of
                // that model's step stay checked.
                if (activityId == 0 && this._selectedNextPersonModel != null && this._selectedNextPersonModel.ModelList.Count == 1)
                {
                    var entryCount = View.Model.GetEntryRowCount("Fentity");
                    var entryEntity = View.BusinessInfo.GetEntity("Fentity");
                    for (int i = 0; i < entryCount; i++)
                    {
                        DynamicObject entryData = View.Model.GetEntityDataObject(entryEntity, i);
                        var actId = ObjectUtils.Object2Int(entryData["ActivityId"], 0);
                        if (actId != nextPersonModel.ActivityId)
                        {
                            View.Model.SetValue("FCheckBox", false, i);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Defaults to true, so the step list stays editable unless WfCanReject says otherwise.
        /// </summary>
        private bool _wfCanReject = true;

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            View.StyleManager.SetEnabled("FNextNode", "canReject", this._wfCanReject);
            SetEnabled();

            int activityId = Convert.ToInt32(View.Model.GetValue("FNextNode"));
            // Locks the policy radio group when the bound step is a countersign step.
            RejectPolicyEnabled(activityId);
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            switch (e.Field.Key)
            {
                // 节点
                case "FNextNode":
                    // 处理人处理
                    int oldActId = Convert.ToInt32(e.OldValue);
                    int newActId = Convert.ToInt32(e.NewValue);

                    RejectPolicy oldPolicy = (RejectPolicy)Convert.ToInt32(View.Model.GetValue("FRadioGroup"));

                    // 保存当前的数据到模型中
                    GetEntryData(oldActId, oldPolicy);

                    // The old step's rows are saved under the policy they were entered with; only
                    // then may a countersign step force PersonSelect before the grid is reloaded.
                    SetRejectPolicy();

                    // 设置分录数据
                    SetEntryData(newActId, (RejectPolicy)Convert.ToInt32(View.Model.GetValue("FRadioGroup")));
                    SetEnabled();
                    break;
                case "FRadioGroup":
                    // Skips the change made by SetRejectPolicy: the FNextNode branch has already
                    // saved the rows and reloads them itself with the forced policy.
                    if (fromEnable)
                    {
                        return;
                    }
                    // 处理人处理
                    int activityId = GetActivityId();

                    // The grid still holds rows entered under the old policy, so they are saved
                    // under e.OldValue before the reload for e.NewValue.
                    RejectPolicy oldrejectPolicy = (RejectPolicy)Convert.ToInt32(e.OldValue);

                    // 保存当前的数据到模型中
                    GetEntryData(activityId, oldrejectPolicy);

                    // 新的策略
                    RejectPolicy newrejectPolicy = (RejectPolicy)Convert.ToInt32(e.NewValue);

                    // 设置分录数据
                    SetEntryData(activityId, newrejectPolicy);
                    SetEnabled();
                    break;
                default:
                    return;
            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            if (e.FieldKey == "FBasePost")
            {
                e.ListFilterParameter.Filter = InitPostFilter();
            }
        }

        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            if (e.BarItemKey == "tbOK")
            {
                int activityId = Convert.ToInt32(View.Model.GetValue("FNextNode"));
                RejectPolicy rejectPolicy = (RejectPolicy)Convert.ToInt32(View.Model.GetValue("FRadioGroup"));

                // The grid is saved into the candidate models first, so each branch below sees the
                // latest rows.
                GetEntryData(activityId, rejectPolicy);
                string activityInfoPara = string.Empty;
                byte[] s = null;

                if (this._selectedNextPersonModel != null)
                {
                    // 驳回至前节点或其他并行退回指定节点时，先选择处理人再选择节点
                    if (activityId != 0)
                    {
                        // nextPersonModel starts null and is read only after Validate succeeds. It
                        // is wrapped in a one-model list, the same shape the multi-step branch
                        // sends.
                        NextPersonModel nextPersonModel = null;
                        if (!Validate(activityId, ref nextPersonModel, rejectPolicy))
                        {
                            return;
                        }

                        nextPersonModel.RejectPolicy = rejectPolicy;
                        s = SerializationHelper.SerializeObject(new NextPersonModelList() { ModelList = { nextPersonModel } });
                    }
                    else
                    {
                        NextPersonModelList nextPersonModelList = new NextPersonModelList();
                        // Only parallel steps are collected here; other candidates are dropped.
                        foreach (NextPersonModel nextPersonModel in m_NextPersonModelList.ModelList)
                        {
                            // 如果预设节点不是并行节点，则先选择节点后，再选择处理人
                            // 并行驳回时，策略选择处理人时，至少选择一个人
                            if (ParallelActivityIds.Contains(nextPersonModel.ActivityId))
                            {
                                // A parallel step counts only if it has someone under the chosen
                                // policy: actual handlers for ProcInst, selected users for
                                // PersonSelect. For example, under ProcInst, step 3 with two
                                // handlers and step 4 with none send only step 3.
                                if (rejectPolicy == RejectPolicy.ProcInst && nextPersonModel.ActHandlerList.Count == 0)
                                {
                                    continue;
                                }
                                if (rejectPolicy == RejectPolicy.PersonSelect && nextPersonModel.SelectUserList.Count == 0)
                                {
                                    continue;
                                }

                                nextPersonModel.RejectPolicy = rejectPolicy;
                                nextPersonModelList.ModelList.Add(nextPersonModel);
                            }
                        }

                        // Nothing qualified, so a message is shown and the dialog stays open.
                        if (nextPersonModelList.ModelList.Count == 0)
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("请选择处理人!", "00215573030042043", SubSystemType.WF), Kingdee.BOS.Core.DynamicForm.MessageBoxType.Notice);
                            return;
                        }

                        s = SerializationHelper.SerializeObject(nextPersonModelList);
                    }
                }
                else
                {
                    // 存在第一节点驳回至提交
                    if (m_NextPersonModelList.ModelList.Any(r => r.ActivityId == 1))
                    {
                        // When a candidate has step id 1 and the chosen step is among the
                        // candidates, the list is narrowed to that step's models; otherwise all
                        // candidates are sent.
                        if (m_NextPersonModelList.ModelList.Any(r => r.ActivityId == activityId))
                        {
                            m_NextPersonModelList.ModelList = m_NextPersonModelList.ModelList.Where(r => r.ActivityId == activityId).ToList();
                        }
                    }
                    // Only the first model of the list being sent gets the chosen policy.
                    m_NextPersonModelList.ModelList.First().RejectPolicy = rejectPolicy;
                    s = SerializationHelper.SerializeObject(this.m_NextPersonModelList);
                }

                // Each byte becomes two lowercase hex digits joined by commas, so bytes 1 and 171
                // give "01,ab".
                activityInfoPara = string.Join(",", s.Select(x => x.ToString("x").PadLeft(2, '0')));

                View.ReturnToParentWindow(activityInfoPara);
                View.Close();
            }
        }

        public override void AfterEntryBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterEntryBarItemClick(e);
            if (e.BarItemKey == "tbAddParticipant")
            {
                View.Model.CreateNewEntryRow("FEntity");
            }
        }

        /// <summary>
        /// True only for ProcInst; every other policy is treated as person selection.
        /// </summary>
        protected override bool IsActualHandler()
        {
            RejectPolicy rejectPolicy = (RejectPolicy)Convert.ToInt32(View.Model.GetValue("FRadioGroup"));
            if (rejectPolicy == RejectPolicy.ProcInst)
                return true;
            return false;
        }

        protected override void UpdateActivityNextPersonCollection(int activityId)
        {
            // Only the first candidate with this step id is used, and only its full user list is
            // loaded into the step's member collection.
            foreach (NextPersonModel nextPerson in m_NextPersonModelList.ModelList)
            {
                var existUserParticipantType = GetUserParticipantType(nextPerson);
                if (activityId == nextPerson.ActivityId)
                {
                    var userList = nextPerson.UserList;
                    dictNextPerson[activityId].InitUserMembers(existUserParticipantType, userList);
                    break;
                }
            }
        }

        private void SetEnabled()
        {
            var nextNodeValue = Convert.ToString(View.Model.GetValue("FNextNode"));
            bool ActualHandler = IsActualHandler();
            View.GetBarItem("Fentity", "tbAddParticipant").Enabled = !ActualHandler && this.canAddParticipant;
            // FNextNode is read as a number here, where 0 stands for the multi-step entry.
            var currentUserIdList = GetCurrentActivityUserIds(Convert.ToInt32(nextNodeValue));
            var entryCount = View.Model.GetEntryRowCount("Fentity");
            var entryObject = View.BusinessInfo.GetEntity("Fentity");
            for (int i = 0; i < entryCount; i++)
            {
                var entryRow = View.Model.GetEntityDataObject(entryObject, i);
                var nextHandlerUserId = Convert.ToString(entryRow["FNextHandler_Id"]);
                // True only when the policy isn't ProcInst and the row's handler is not among the
                // step's current users; the same value goes to both fields under the ActualHandler
                // key.
                var disable = !ActualHandler && !currentUserIdList.Contains(nextHandlerUserId);
                View.StyleManager.SetEnabled("FActivityName", entryRow, "ActualHandler", disable);
                View.StyleManager.SetEnabled("FNextHandler", entryRow, "ActualHandler", disable);
            }
        }

        private void SetRejectPolicy()
        {
            int activityId = Convert.ToInt32(View.Model.GetValue("FNextNode"));
            // The flag surrounds the SetValue below, so the FRadioGroup branch of DataChanged
            // returns without saving or reloading rows.
            fromEnable = true;
            // 如果是驳回至会签节点，则驳回策略只能选择处理人选择
            if (!ListUtils.IsEmpty(this.countersignActivityIds) && this.countersignActivityIds.Contains(activityId.ToString()))
            {
                // Countersign steps force PersonSelect in both the field and the radio group;
                // other steps keep the current policy.
                policy = RejectPolicy.PersonSelect;
                View.Model.SetValue("FRadioGroup", (int)policy);
            }
            // This runs on every step change, so leaving a countersign step unlocks the radio
            // group again.
            RejectPolicyEnabled(activityId);
            fromEnable = false;
        }

        private void RejectPolicyEnabled(int activityId)
        {

            if (!ListUtils.IsEmpty(this.countersignActivityIds) && this.countersignActivityIds.Contains(activityId.ToString()))
            {
                View.GetControl("FRadioGroup").Enabled = false;
                return;
            }
            View.GetControl("FRadioGroup").Enabled = true;
        }

        /// <summary>
        /// 设置下拉框下拉项
        /// </summary>
        protected override void InitComboFieldEditor()
        {
            List<EnumItem> items = new List<EnumItem>();
            // 提交节点不是并行节点
            if (!ListUtils.IsEmpty(ParallelActivityIds) && ParallelActivityIds.Length > 1)
            {
                // The 0 entry, standing for all parallel steps at once, exists only when there is
                // more than one parallel step id.
                items.Add(new EnumItem()
                {
                    EnumId = "0",
                    Value = "0",
                    Caption = new LocaleValue(ResManager.LoadKDString("并行节点多选", "00215573030042073", SubSystemType.WF))
                });
            }
            foreach (NextPersonModel next in m_NextPersonModelList.ModelList)
            {
                //去除并行节点
                if (ListUtils.IsEmpty(ParallelActivityIds) || ParallelActivityIds.Length <= 1 || !ParallelActivityIds.Contains(next.ActivityId))
                {
                    // Parallel steps get no entry of their own when the 0 entry exists. For
                    // example, parallel ids 3 and 4 with candidates 2, 3 and 4 give entries 0 and
                    // 2, while a single parallel id 3 lists 2, 3 and 4.
                    var item = new EnumItem()
                    {
                        Caption = next.ActivityName,
                        Value = next.ActivityId.ToString(),
                        EnumId = next.ActivityId.ToString()
                    };
                    items.Add(item);
                }
            }

            Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.ComboFieldEditor comboField;
            comboField = View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.ComboFieldEditor>("FNextNode");
            comboField.SetComboItems(items);
        }
    }
}
