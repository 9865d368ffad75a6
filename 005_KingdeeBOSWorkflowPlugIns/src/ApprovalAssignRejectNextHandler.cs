/*
 * Backs a dialog for choosing the step a rejected workflow returns to and who handles it there. It
 * returns the choice to the opening window as comma-separated hex bytes. OnInitialize reads an
 * earlier choice and two flags from the form's custom parameters, and AfterCreateNewData
 * preselects a step and policy and fills the handler grid. DataChanged saves the grid into the
 * model under the old step or policy before loading it for the new one. RejectActivityModel is
 * shared by these handlers, by SetPersonModelData and by the OK path, which validates, serializes
 * and closes the dialog.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;
using System;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm.PlugIn;

namespace Kingdee.BOS.Workflow.PlugIns
{
    public class ApprovalAssignRejectNextHandler : AssignNextHandlerBase
    {
        /// <summary>
        /// Step and handlers chosen for the rejection. It is filled from the "backAct" parameter,
        /// replaced by SetPersonModelData and by Validate through ref, and null while nothing is
        /// chosen.
        /// </summary>
        NextPersonModel RejectActivityModel;
        /// <summary>
        /// Whether the step selector FNextNode may be edited; AfterCreateNewData also uses it to
        /// decide whether an empty selection is left as is.
        /// </summary>
        private bool m_canReject;

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            var rejectActModel = Convert.ToString(e.Paramter.GetCustomParameter("backAct"));
            if (!string.IsNullOrWhiteSpace(rejectActModel))
            {
                this.RejectActivityModel = WorkflowSerializer.Default.Deserialize<NextPersonModel>(rejectActModel);
            }
            m_canReject = Convert.ToBoolean(e.Paramter.GetCustomParameter("canReject"));
            if (this.RejectActivityModel != null)
            {
                // The policy comes from its own parameter and overrides whatever the deserialized
                // model carried; without a model there is nothing to hold it, so it is dropped.
                this.RejectActivityModel.RejectPolicy = (RejectPolicy)Convert.ToInt32(e.Paramter.GetCustomParameter("RejectPolicy"));
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            View.StyleManager.SetEnabled("FNextNode", "canReject", m_canReject);
            // SetEnabled runs next and sets this button again, also requiring a policy other than
            // ProcInst, so its value is the one that stays.
            View.GetBarItem("Fentity", "tbAddParticipant").Enabled = this.canAddParticipant;
            SetEnabled();
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);

            var rejectPolicy = RejectPolicy.PersonSelect; 

            // With no earlier choice and an editable step list, the form opens with no step and an
            // empty grid, leaving the choice to the user.
            if (RejectActivityModel == null && m_canReject)
            {
                return;
            }

            NextPersonModel rjectPersonModel = RejectActivityModel;
            if (rjectPersonModel != null)
            {
                rejectPolicy = rjectPersonModel.RejectPolicy;
                View.Model.SetValue("FRadioGroup", (int)rjectPersonModel.RejectPolicy);
            }
            else
            {
                // No earlier choice and a locked step list: the last candidate step is preselected
                // under ProcInst, the policy that loads actual handlers.
                rjectPersonModel = m_NextPersonModelList.ModelList.Last();
                View.Model.SetValue("FRadioGroup", 0);
                rejectPolicy = RejectPolicy.ProcInst;
            }

            var activityId = rjectPersonModel.ActivityId.ToString();
            View.Model.SetValue("FNextNode", activityId);
            if (string.IsNullOrWhiteSpace(activityId))
            {
                return;
            }
            var actId = Convert.ToInt32(activityId);

            // Builds the grid for the preselected step under the chosen policy.
            InitEntryData(actId, rejectPolicy);
        }

        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterBarItemClick(e);
            if (e.BarItemKey == "tbOK")
            {
                var actId = Convert.ToInt32(View.Model.GetValue("FNextNode"));
                var rejectPolicy = (RejectPolicy)Convert.ToInt32(View.Model.GetValue("FRadioGroup"));

                // Writes the grid's current rows back into the model for this step, so Validate
                // and the serializer see what the user entered.
                GetEntryData(actId, rejectPolicy);

                // Validate may replace RejectActivityModel through ref; when it fails the dialog
                // stays open.
                if (!this.Validate(actId, ref this.RejectActivityModel, rejectPolicy)) return;
                if (this.RejectActivityModel == null)
                {
                    View.ShowMessage(ResManager.LoadKDString("请选择处理人!", "00215573030042043", SubSystemType.WF));
                    return;
                }

                this.RejectActivityModel.RejectPolicy = rejectPolicy;
                if (rejectPolicy == RejectPolicy.ProcInst)
                {
                    // Under ProcInst the actual handlers are used, so any person picked under
                    // PersonSelect is dropped before sending.
                    this.RejectActivityModel.SelectUserList.Clear();
                }

                byte[] s = SerializationHelper.SerializeObject(this.RejectActivityModel);
                // Each byte becomes two lowercase hex digits and the pairs are joined by commas,
                // so bytes 10 and 255 give "0a,ff".
                var activityInfoPara = string.Join(",", s.Select(x => x.ToString("x").PadLeft(2, '0')));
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

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);

            switch (e.Field.Key)
            {
                // 节点
                case "FNextNode":
                    // 处理人处理
                    int oldActId = Convert.ToInt32(e.OldValue);
                    int newActId = Convert.ToInt32(e.NewValue);

                    RejectPolicy oldPolicy = (RejectPolicy)Convert.ToInt32(View.Model.GetValue("FRadioGroup"));

                    // Only the step changed, so the old step's rows are saved and the new step's
                    // rows loaded under the same policy.
                    RejectPolicy newPolicy = oldPolicy;

                    // 保存当前的数据到模型中
                    GetEntryData(oldActId, oldPolicy);

                    // 设置分录数据
                    SetEntryData(newActId, newPolicy);
                    SetEnabled();
                    break;
                case "FRadioGroup":
                    // Only the policy changed: rows are saved for this step under the old policy
                    // taken from e.OldValue, then reloaded under the new one.
                    int activityId = GetActivityId();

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
            if (e.FieldKey== "FBasePost")
            {
                e.ListFilterParameter.Filter = InitPostFilter();
            }
        }

        /// <summary>
        /// True only when the radio group holds ProcInst; every other policy counts as person
        /// selection.
        /// </summary>
        protected override bool IsActualHandler()
        {
            RejectPolicy rejectPolicy = (RejectPolicy)Convert.ToInt32(View.Model.GetValue("FRadioGroup"));
            if (rejectPolicy == RejectPolicy.ProcInst)
                return true;
            return false;
        }

        protected override void SetPersonModelData(NextPersonModel nextPersonModel)
        {
            base.SetPersonModelData(nextPersonModel);
            // Keeps RejectActivityModel the same object the base class was given, so the OK path
            // sends what the grid last wrote.
            this.RejectActivityModel = nextPersonModel;
        }

        protected override void UpdateActivityNextPersonCollection(int activityId)
        {
            // Under ProcInst the first candidate with this step id supplies its actual handler
            // list; later matches are ignored.
            if (IsActualHandler())
            {
                foreach (NextPersonModel nextPerson in m_NextPersonModelList.ModelList)
                {
                    var existUserParticipantType = GetUserParticipantType(nextPerson);
                    if (activityId == nextPerson.ActivityId)
                    {
                        var userList = nextPerson.ActHandlerList;
                        dictNextPerson[activityId].UpdateActualHandlerList(existUserParticipantType, userList);
                        break;
                    }
                }
            }
            else
            {
                // Under person selection the chosen rejection model wins for its own step, loading
                // both its full user list and its already selected users.
                if(RejectActivityModel != null && activityId == RejectActivityModel.ActivityId)
                {
                    var existUserParticipantType = GetUserParticipantType(RejectActivityModel);
                    dictNextPerson[activityId].InitUserMembers(existUserParticipantType, RejectActivityModel.UserList);
                    dictNextPerson[activityId].UpdateSelectUserMembers(RejectActivityModel.SelectUserList);
                    return;
                }
                // Any other step falls back to the first candidate with the same id.
                foreach (NextPersonModel nextPerson in m_NextPersonModelList.ModelList)
                {
                    var existUserParticipantType = GetUserParticipantType(nextPerson);
                    if (activityId == nextPerson.ActivityId)
                    {
                        var userList = nextPerson.UserList;
                        dictNextPerson[activityId].InitUserMembers(existUserParticipantType, userList);
                        dictNextPerson[activityId].UpdateSelectUserMembers(nextPerson.SelectUserList);
                        break;
                    }
                }
            }
            
        }

        private void SetEnabled()
        {
            var nextNodeValue = Convert.ToString(View.Model.GetValue("FNextNode"));
            bool ActualHandler = IsActualHandler();
            // The add button needs both the base permission and a policy other than ProcInst.
            View.GetBarItem("Fentity", "tbAddParticipant").Enabled = !ActualHandler && this.canAddParticipant;
            // With no step chosen the rows keep their current enabled state.
            if (string.IsNullOrWhiteSpace(nextNodeValue))
            {
                return;
            }
            var currentUserIdList = GetCurrentActivityUserIds(Convert.ToInt32(nextNodeValue));
            var entryCount = View.Model.GetEntryRowCount("Fentity");
            var entryObject = View.BusinessInfo.GetEntity("Fentity");
            for (int i = 0; i < entryCount; i++)
            {
                var entryRow = View.Model.GetEntityDataObject(entryObject, i);
                var nextHandlerUserId = Convert.ToString(entryRow["FNextHandler_Id"]);
                // True only when the policy isn't ProcInst and the row's handler id is not among
                // the step's current user ids; the same value goes to both fields under the
                // ActualHandler key.
                var disable = !ActualHandler && !currentUserIdList.Contains(nextHandlerUserId);
                View.StyleManager.SetEnabled("FActivityName", entryRow, "ActualHandler", disable);
                View.StyleManager.SetEnabled("FNextHandler", entryRow, "ActualHandler", disable);
            }
        }
    }
}
