/*
 * Lets an approver pick the handlers for the next workflow step or, when rejecting, for the step
 * to return to, and writes that choice back to the parent approval form. OnInitialize reads the
 * candidate step models and flags from custom parameters and builds one collection per activity id
 * in _dictNextPerson. AfterCreateNewData picks the starting step and fills the FHandlerEntity list
 * through SetEntryData. When FNode changes, the old step's checked rows are first saved into the
 * shared models by GetEntryData, and then the list is refilled for the new step. _userMemberList
 * mirrors the list rows by index, so every refill or appended participant must keep the two in
 * step. On FOK the models are serialized into the parent's FHandlerStr and FHandler fields before
 * the view closes.
 */
using Kingdee.BOS;
using static Kingdee.BOS.Context;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile.PlugIn.ControlModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Workflow;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.WorkflowMember;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Web.Utils;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// Keeps per-step candidate state across UI events: the fields below are filled in OnInitialize
    /// and then changed as the user switches steps, checks rows or adds participants.
    /// </summary>
    [Description("工作流指定下一步处理人界面插件")]
    public class NextHandlerEdit : AbstractMobilePlugin
    {
        /// <summary>
        /// 过滤过的用户对象
        /// </summary>
        private List<DynamicObject> _filterUserObjects = new List<DynamicObject>();

        /// <summary>
        /// 人列表
        /// </summary>
        private DynamicObjectCollection _userObjects;

        /// <summary>
        /// 下一步候选人对象
        /// </summary>
        private NextPersonModelList _NextPersonModelList;

        
        /// <summary>
        /// 各节点的处理人类别
        /// </summary>
        private Dictionary<int, AssignNextHandlerBase.ActivityNextPersonCollection> _dictNextPerson;
        /// <summary>
        /// 原候选人对象集合
        /// </summary>
        private Dictionary<int, List<string>> _dictOriginalActivityUserIds = new Dictionary<int, List<string>>();

        /// <summary>
        /// 当前节点原来指定的候选人对象
        /// </summary>
        private NextPersonModelList _selectedNextPersonModel;

        /// <summary>
        /// 会签节点的Id
        /// </summary>
        private string[] _countersignActivityIds;

        /// <summary>
        /// 是否允许追加参与人
        /// </summary>
        private bool _canAddParticipant;

        /// <summary>
        /// 是否下一步处理人有调整
        /// </summary>
        private bool _nextHandlerControl;

        /// <summary>
        /// Handler rows that were selected when the add-participant panel opened. AddParticipant
        /// starts from these, so earlier checks survive the list refresh.
        /// </summary>
        private int[] _prevSelectedRows;

        /// <summary>
        /// Runs parallel to the FHandlerEntity rows: index i holds the member shown on row i.
        /// AddHandlerRow rebuilds it, AddParticipant appends to it, and ReadEntryUserMembers and
        /// EntityRowDoubleClick read it by row index.
        /// </summary>
        private List<UserMember> _userMemberList = new List<UserMember>();

        /// <summary>
        /// When true, ReturnToApproval serializes only the current step's single model instead of a
        /// model list.
        /// </summary>
        private Boolean _canJump = false;

        private NextPersonModel _jumpActivityModel = null;

        /// <summary>
        /// 是否允许驳回
        /// </summary>
        private bool _canReject = true;

        /// <summary>
        /// Reject target: first read from "backAct", then replaced in ReturnToApprovalForReject by
        /// the matching model from _NextPersonModelList once that model has handlers.
        /// </summary>
        private NextPersonModel _rejectActivityModel;

        /// <summary>
        /// Only "Reject", compared case-insensitively, changes behavior. It enables the
        /// handler/participant switch and the reject return path.
        /// </summary>
        private string _actionResult = "Consent";

        /// <summary>
        /// Reads every launch parameter before the editors are built. InitComboFieldEditor and
        /// InitNextPersonCollection both iterate _NextPersonModelList, so the NextPersonModel
        /// parameter is expected to be present.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {

            if (e.Paramter.GetCustomParameter("ActionResult") != null)
            {
                _actionResult = e.Paramter.GetCustomParameter("ActionResult").ToString();
            }

            string nextPersonModel = e.Paramter.GetCustomParameter("NextPersonModel") as string;
            if (nextPersonModel != null)
            {
                _NextPersonModelList = WorkflowSerializer.Default.Deserialize<NextPersonModelList>(nextPersonModel);
            }

            string selectedNextPersonModel = Convert.ToString(e.Paramter.GetCustomParameter("SelectedNextPersonModel"));
            if (!string.IsNullOrWhiteSpace(selectedNextPersonModel))
            {
                _selectedNextPersonModel = WorkflowSerializer.Default.Deserialize<NextPersonModelList>(selectedNextPersonModel);
            }

            // A Base64-serialized dictionary from activity id to user ids. If it is absent, the
            // empty dictionary stays, and GetOriginalActivityUserIds returns empty lists.
            string originalUserIdsString = e.Paramter.GetCustomParameter("OriginalUserIds") as string;
            if (originalUserIdsString != null)
            {
                _dictOriginalActivityUserIds = Kingdee.BOS.SerializatonUtil.DeserializeFromBase64<Dictionary<int, List<string>>>(originalUserIdsString);
            }
            string countersignActivityIds = Convert.ToString(e.Paramter.GetCustomParameter("CountersignActivityIds"));
            // Ids stay strings and are tested with activityId.ToString(), so "3,7" marks
            // activities 3 and 7 as countersign steps. An absent parameter becomes "" and splits
            // into one empty entry that matches no id.
            _countersignActivityIds = countersignActivityIds.Split(',');
            _canAddParticipant = Convert.ToBoolean(e.Paramter.GetCustomParameter("CanAddParticipant"));
            // When true, InitNextPersonCollection clears each step's preselected users, so nothing
            // starts checked.
            _nextHandlerControl = Convert.ToBoolean(e.Paramter.GetCustomParameter("NextHandlerControl"));
            if (e.Paramter.GetCustomParameter("JumpAct") != null)
            {
                string jumpPersonModel = Convert.ToString(e.Paramter.GetCustomParameter("JumpAct"));
                if (!string.IsNullOrWhiteSpace(jumpPersonModel))
                {
                    _jumpActivityModel = WorkflowSerializer.Default.Deserialize<NextPersonModel>(jumpPersonModel);
                }
            }
            // The value arrives as text. A blank value keeps the default of false.
            if (e.Paramter.GetCustomParameter("canJump") != null)
            {
                string canJump = Convert.ToString(e.Paramter.GetCustomParameter("canJump"));
                if (!string.IsNullOrWhiteSpace(canJump))
                {
                    _canJump = Convert.ToBoolean(canJump);
                }
            }


            if (e.Paramter.GetCustomParameter("backAct") != null)
            {
                string backPersonModel = Convert.ToString(e.Paramter.GetCustomParameter("backAct"));
                if (!string.IsNullOrWhiteSpace(backPersonModel))
                {
                    _rejectActivityModel = WorkflowSerializer.Default.Deserialize<NextPersonModel>(backPersonModel);
                }
            }

            // Defaults to true when the parameter is absent.
            if (e.Paramter.GetCustomParameter("canReject") != null)
            {
                _canReject = Convert.ToBoolean(e.Paramter.GetCustomParameter("canReject"));
            }

            // Overrides the policy on the model deserialized from "backAct", so that parameter is
            // expected to be present whenever RejectPolicy is passed.
            if (e.Paramter.GetCustomParameter("RejectPolicy") != null)
            {
                _rejectActivityModel.RejectPolicy = (RejectPolicy)Convert.ToInt32(e.Paramter.GetCustomParameter("RejectPolicy"));
            }

            // The combo items must exist before AfterCreateNewData sets FNode. The per-step
            // collections must exist before SetEntryData looks them up by activity id.
            InitComboFieldEditor();
            InitNextPersonCollection();
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            // The starting step is chosen in this order: a previously selected model, then the
            // reject target when rejecting, otherwise the first candidate step.
            NextPersonModel nextPersonModel = null;
            if (_selectedNextPersonModel != null && _selectedNextPersonModel.ModelList.Count > 0)
            {
                nextPersonModel = _selectedNextPersonModel.ModelList[0];
            }
            else if (StringUtils.EqualsIgnoreCase(_actionResult, "Reject") && _rejectActivityModel != null)
            {
                nextPersonModel = this._rejectActivityModel;
            }
            else
            {
                nextPersonModel = _NextPersonModelList.ModelList[0];
            }
            if (nextPersonModel != null)
            {
                int activityId = nextPersonModel.ActivityId;
                this.View.Model.SetValue("FNode", activityId);
                // The first fill always uses PolicyOne, listing the candidate users with the
                // step's selected ones checked. This matches FFromHandler being set to "1" below.
                SetEntryData(activityId, RejectPolicy.PolicyOne);
            }
            this.View.Model.SetValue("FFromHandler", "1");
        }

        /// <summary>
        /// Hides the add panel. Hides the top layout when participants cannot be added. Shows the
        /// handler/participant switch only on reject, and disables FNode there when rejecting is
        /// not allowed.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            ShowAddLayout(false);
            if (!_canAddParticipant)
            {
                this.View.GetControl("FTopLayout").SetCustomPropertyValue("visible", false);
            }

            if (!StringUtils.EqualsIgnoreCase(_actionResult, "Reject"))
            {
                this.View.GetControl("FFromHandlerLayout").SetCustomPropertyValue("visible", false);
            }
            else if (!_canReject)
            {
                this.View.GetControl("FNode").SetCustomPropertyValue("disabled", true);
            }
            // Applied for every action result, although the layout is only visible on reject.
            this.View.GetControl("FFromHandlerLayout").SetCustomPropertyValue("disabled", !_canReject);
            this.View.GetControl("FSearchField").SetCustomPropertyValue("Placeholder", ResManager.LoadKDString("编码/名称", "002406000001754", SubSystemType.WF));
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.Key, "FNode"))
            {
                // Requiring an old value skips the first assignment made in AfterCreateNewData,
                // where there is no previous step whose checks could be saved.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.NewValue) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.OldValue))
                {
                    int oldActivityId = Convert.ToInt32(e.OldValue);
                    // Must run before the refill: SetEntryData clears the rows and
                    // _userMemberList, so the old step's checked rows have to be read first or its
                    // selection is lost.
                    GetEntryData(oldActivityId, RejectPolicy.PolicyOne);
                    int newActivityId = Convert.ToInt32(e.NewValue);
                    SetEntryData(newActivityId, RejectPolicy.PolicyOne);
                    // Switching steps resets the switch to participants, matching the PolicyOne
                    // fill just made.
                    this.View.Model.SetValue("FFromHandler", "1");
                    this.View.UpdateView("FFromHandler");
                }
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FFromHandler"))
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.Model.GetValue("FNode")))
                {
                    int activityId = Convert.ToInt32(this.Model.GetValue("FNode"));
                    string strPolicy = Convert.ToString(this.View.Model.GetValue("FFromHandler"));
                    // "0" means the step's actual handlers (PolicyZero) and any other value means
                    // its candidate participants (PolicyOne), matching the combo items built in
                    // InitComboFieldEditor.
                    if (strPolicy == "0")
                    {
                        SetEntryData(activityId, RejectPolicy.PolicyZero);
                    }
                    else
                    {
                        SetEntryData(activityId, RejectPolicy.PolicyOne);
                    }
                }
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FCheckAll"))
            {
                //全选按钮
                List<int> selectedRows = new List<int>();
                // Checked selects rows 0 to count-1. Unchecked passes an empty array, which clears
                // every selection.
                if ((bool)this.Model.GetValue("FCheckAll"))
                {
                    for (int i = 0; i < this.Model.GetEntryRowCount("FHandlerEntity"); i++)
                    {
                        selectedRows.Add(i);
                    }
                }
                this.View.GetControl<MobileListViewControl>("FHandlerEntity").SetSelectRows(selectedRows.ToArray());
                this.View.UpdateView("FHandlerEntity");
            }
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // Keys are upper-cased, so matching ignores case. FTOADD opens the add panel and lists
            // users, FADD closes it and appends the checked users, and FSEARCHFIELD re-filters the
            // add list.
            switch (e.Key.ToUpper())
            {
                case "FTOADD":
                    ShowAddLayout(true);
                    AddBindHandlerEntity();
                    break;

                case "FOK":
                    ReturnToApproval();
                    break;

                case "FADD":
                    ShowAddLayout(false);
                    AddParticipant();
                    break;

                case "FSEARCHFIELD":
                    AddBindHandlerEntity(true);
                    break;
            }
        }

        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            // On countersign steps the original handlers stay selected: double-clicking such a row
            // puts it back into the selection and shows a message.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FHandlerEntity")
                && this.View.Model.GetValue("FNode") != null)
            {
                int[] selectedRows = this.View.GetControl<MobileListViewControl>("FHandlerEntity").GetSelectedRows();
                int activityId = Convert.ToInt32(this.View.Model.GetValue("FNode"));
                List<string> originalUserIds = GetOriginalActivityUserIds(activityId);
                // e.Row is treated as one-based here, so 1 is subtracted to index _userMemberList.
                string memberId = _userMemberList[e.Row - 1].Id;
                if (_countersignActivityIds.Contains(activityId.ToString()) && originalUserIds.Contains(memberId))
                {
                    List<int> lst = selectedRows.ToList();
                    lst.Add(e.Row - 1);
                    this.View.GetControl<MobileListViewControl>("FHandlerEntity").SetSelectRows(lst.ToArray());
                    this.View.UpdateView("FHandlerEntity");
                    this.View.ShowErrMessage(ResManager.LoadKDString("会签节点只能追加参与人。", "002406000001728", SubSystemType.WF));
                }
            }
        }

        private void ReturnToApproval()
        {
            if (StringUtils.EqualsIgnoreCase(_actionResult, "Reject"))
            {
                ReturnToApprovalForReject();
                return;
            }

            int activityId = Convert.ToInt32(this.View.Model.GetValue("FNode"));
            // Stores the current checks into the model of the step being shown before validating.
            // Other steps keep what was saved when the user left them.
            GetEntryData(activityId, RejectPolicy.PolicyOne);
            NextPersonModel nextPersonModel = null;
            string activityName = "";
            // Finds the model of the shown step. activityName is set only when that step has no
            // selected users, which blocks the return with a message.
            foreach (var personModel in _NextPersonModelList.ModelList)
            {
                if (activityId == personModel.ActivityId)
                {
                    nextPersonModel = personModel;
                    if (personModel.SelectUserList.Count == 0)
                    {
                        activityName = (string)personModel.ActivityName;
                        break;
                    }
                }
            }
            if (!string.IsNullOrWhiteSpace(activityName))
            {
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("请选择节点{0}的处理人!", "002406030024403", SubSystemType.WF), activityName));
                return;
            }
            string modelListSr = "";
            string strHandler = string.Empty;
            // There are three output shapes. Jump sends the single NextPersonModel. A previously
            // selected model sends a list holding only the current step. Otherwise the whole list
            // is sent, and the text covers every step that has users.
            if (_canJump)
            {
                modelListSr = WorkflowSerializer.Default.Serialize(nextPersonModel);
                Dictionary<string, string> userList = new Dictionary<string, string>();
                // Display text takes the form "[Step]A,B;", with names deduplicated by user id.
                string userMemberStrList = DistinctUserMember(userList, nextPersonModel.SelectUserList);
                if (!string.IsNullOrWhiteSpace(userMemberStrList))
                {
                    strHandler = string.Format("{0}[{1}]{2};", strHandler, nextPersonModel.ActivityName, userMemberStrList);
                }
            }
            else if (_selectedNextPersonModel != null)
            {
                NextPersonModelList nextModelList = new NextPersonModelList();
                nextModelList.ModelList.Add(nextPersonModel);
                modelListSr = WorkflowSerializer.Default.Serialize(nextModelList);
                Dictionary<string, string> userList = new Dictionary<string, string>();
                string userMemberStrList = DistinctUserMember(userList, nextPersonModel.SelectUserList);
                if (!string.IsNullOrWhiteSpace(userMemberStrList))
                {
                    strHandler = string.Format("{0}[{1}]{2};", strHandler, nextPersonModel.ActivityName, userMemberStrList);
                }
            }
            else
            {
                modelListSr = WorkflowSerializer.Default.Serialize(_NextPersonModelList);
                strHandler = GetHandlerString(_NextPersonModelList);
            }
            // The parent gets the serialized models in FHandlerStr and the display text in
            // FHandler. The same string is also returned as the window result.
            this.View.ParentFormView.Model.SetValue("FHandlerStr", modelListSr);
            this.View.ParentFormView.UpdateView("FHandlerStr");
            this.View.ParentFormView.Model.SetValue("FHandler", strHandler);
            this.View.ParentFormView.UpdateView("FHandler");
            this.View.ReturnToParentWindow(modelListSr);
            this.View.Close();
        }

        private void ReturnToApprovalForReject()
        {
            int rejectActivityId = Convert.ToInt32(this.View.Model.GetValue("FNode"));
            // Casts the FFromHandler value directly. This relies on the combo values 0 and 1
            // lining up with PolicyZero and PolicyOne, as DataChanged treats them.
            RejectPolicy policy = (RejectPolicy)Convert.ToInt32(this.View.Model.GetValue("FFromHandler"));
            GetEntryData(rejectActivityId, policy);
            string activityName = "";
            foreach (var personModel in _NextPersonModelList.ModelList)
            {
                if (rejectActivityId == personModel.ActivityId)
                {
                    // PolicyZero checks the actual-handler list and PolicyOne checks the selected
                    // users. An empty list blocks the return; otherwise the matching model becomes
                    // the reject target.
                    if ((policy == RejectPolicy.PolicyZero && personModel.ActHandlerList.Count == 0)
                        || (policy == RejectPolicy.PolicyOne && personModel.SelectUserList.Count == 0))
                    {
                        activityName = (string)personModel.ActivityName;
                        break;
                    }
                    else
                    {
                        this._rejectActivityModel = personModel;
                    }
                }
            }
            if (!string.IsNullOrWhiteSpace(activityName))
            {
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("请选择节点{0}的处理人!", "002406030024403", SubSystemType.WF), activityName));
                return;
            }

            this._rejectActivityModel.RejectPolicy = policy;
            // The handler policy carries no chosen participants, so SelectUserList is emptied
            // before serializing.
            if (policy == RejectPolicy.PolicyZero)
            {
                this._rejectActivityModel.SelectUserList.Clear();
            }
            var modelByte = SerializationHelper.SerializeObject(this._rejectActivityModel);
            // Serialized bytes become comma-separated two-digit lowercase hex, e.g. bytes 10 and
            // 255 give "0a,ff". Unlike the consent path, nothing is passed through
            // ReturnToParentWindow.
            string modelListStr = string.Join(",", modelByte.Select(x => x.ToString("x").PadLeft(2, '0')));
            string strHandler = GetRejectNextActHandler(this._rejectActivityModel);
            this.View.ParentFormView.Model.SetValue("FHandlerStr", modelListStr);
            this.View.ParentFormView.UpdateView("FHandlerStr");
            this.View.ParentFormView.Model.SetValue("FHandler", strHandler);
            this.View.ParentFormView.UpdateView("FHandler");
            this.View.Close();
        }

        /// <summary>
        /// Builds one "[step]names;" segment per step that has at least one selected user. Steps
        /// without users are skipped, so the result is empty when no step has any.
        /// </summary>
        private string GetHandlerString(NextPersonModelList modelList)
        {
            string strHandler = "";
            foreach (var pPersonModel in modelList.ModelList)
            {
                Dictionary<string, string> userList = new Dictionary<string, string>();
                string userMemberStrList = DistinctUserMember(userList, pPersonModel.SelectUserList);
                if (!string.IsNullOrWhiteSpace(userMemberStrList))
                {
                    strHandler = string.Format("{0}[{1}]{2};", strHandler, pPersonModel.ActivityName, userMemberStrList);
                }
            }
            return strHandler;
        }

        /// <summary>
        /// Produces "[name]users" with no trailing semicolon, listing actual handlers under
        /// PolicyZero and selected users otherwise. The result is empty when there are no users.
        /// </summary>
        private string GetRejectNextActHandler(NextPersonModel rejectActivityModel)
        {
            string strHandler = "";
            Dictionary<string, string> userList = new Dictionary<string, string>();
            string userMemberStrList = "";
            if (rejectActivityModel.RejectPolicy == RejectPolicy.PolicyZero)
            {
                userMemberStrList = DistinctUserMember(userList, rejectActivityModel.ActHandlerList);
            }
            else
            {
                userMemberStrList = DistinctUserMember(userList, rejectActivityModel.SelectUserList);
            }

            if (!string.IsNullOrWhiteSpace(userMemberStrList))
            {
                // ActivityName is indexed by the current user's locale LCID to get the localized
                // caption.
                var activityName = rejectActivityModel.ActivityName[this.Context.UserLocale.LCID];
                strHandler = string.Format("[{0}]{1}", activityName, userMemberStrList);
            }

            return strHandler;
        }

        /// <summary>
        /// Appends the names of members whose Id is not yet in the dictionary and records each Id,
        /// so duplicates by Id are dropped. Ids A1, B2, A1 named A, B, A give "A,B". An empty list
        /// gives "".
        /// </summary>
        private string DistinctUserMember(Dictionary<string, string> dictUserMemberName, IList<UserMember> listUserMember)
        {
            string strUserMemberName = "";
            foreach (var item in listUserMember)
            {
                if (!dictUserMemberName.ContainsKey(item.Id))
                {
                    strUserMemberName = string.Format("{0}{1},", strUserMemberName, item.Name);
                    dictUserMemberName.Add(item.Id, item.Id);
                }
            }
            strUserMemberName = strUserMemberName.TrimEnd(',');
            return strUserMemberName;
        }

        /// <summary>
        /// Writes the list's rows back into the step's model. PolicyZero replaces only
        /// ActHandlerList with the checked members. PolicyOne replaces UserList with all rows and
        /// SelectUserList with the checked rows.
        /// </summary>
        private void GetEntryData(int activityId, RejectPolicy policy)
        {
            List<UserMember> userMemberList = new List<UserMember>();
            List<UserMember> selectMemberList = new List<UserMember>();
            if (policy == RejectPolicy.PolicyZero)
            {
                this.ReadEntryUserMembers(activityId, userMemberList, selectMemberList);
                foreach (var personModel in _NextPersonModelList.ModelList)
                {
                    if (activityId == personModel.ActivityId)
                    {
                        personModel.ActHandlerList = selectMemberList;
                        break;
                    }
                }
            }
            else
            {
                this.ReadEntryUserMembers(activityId, userMemberList, selectMemberList);
                SetNextPersonModelUserMembers(activityId, userMemberList, selectMemberList);
            }
        }

        private void ReadEntryUserMembers(int activityId, List<UserMember> userMemberList, List<UserMember> selectMemberList)
        {
            // Selected indexes outside _userMemberList are ignored. The loop below copies every
            // row by index, relying on _userMemberList having an entry for each row.
            int[] selectedRows = this.View.GetControl<MobileListViewControl>("FHandlerEntity").GetSelectedRows();
            foreach (var selectedRow in selectedRows)
            {
                if (selectedRow >= 0 && selectedRow < this._userMemberList.Count)
                {
                    selectMemberList.Add(this._userMemberList[selectedRow]);
                }
            }
            for (int i = 0; i < this.Model.GetEntryRowCount("FHandlerEntity"); i++)
            {
                userMemberList.Add(this._userMemberList[i]);
            }
        }

        /// <summary>
        /// Only the first model with a matching activity id is updated. If none matches, nothing
        /// changes.
        /// </summary>
        private void SetNextPersonModelUserMembers(int activityId, List<UserMember> userMemberList, List<UserMember> selectMemberList)
        {
            foreach (var personModel in _NextPersonModelList.ModelList)
            {
                if (activityId == personModel.ActivityId)
                {
                    personModel.UserList = userMemberList;
                    personModel.SelectUserList = selectMemberList;
                    break;
                }
            }
        }

        /// <summary>
        /// The FNode combo gets one item per step, valued by the activity id as a string, which
        /// DataChanged converts back with Convert.ToInt32. FFromHandler always offers "0" for node
        /// handlers and "1" for node participants.
        /// </summary>
        private void InitComboFieldEditor()
        {
            List<EnumItem> enumItemList = new List<EnumItem>();
            foreach (var personModel in _NextPersonModelList.ModelList)
            {
                EnumItem enumItem = new EnumItem()
                {
                    Caption = personModel.ActivityName,
                    Value = personModel.ActivityId.ToString(),
                    EnumId = personModel.ActivityId.ToString()
                };
                enumItemList.Add(enumItem);
            }
            ComboFieldEditor comboFiledEditor = this.View.GetControl<ComboFieldEditor>("FNode");
            comboFiledEditor.SetComboItems(enumItemList);
            List<EnumItem> comboItemsData = new List<EnumItem>();
            comboItemsData.Add(new EnumItem()
            {
                Caption = new LocaleValue(ResManager.LoadKDString("节点处理人", "002406000001732", SubSystemType.WF)),
                Value = "0",
                EnumId = "0"
            });
            comboItemsData.Add(new EnumItem()
            {
                Caption = new LocaleValue(ResManager.LoadKDString("节点参与人", "002406000001733", SubSystemType.WF)),
                Value = "1",
                EnumId = "1"
            });
            ComboFieldEditor fromHandleComboFieldEditor = this.View.GetControl<ComboFieldEditor>("FFromHandler");
            fromHandleComboFieldEditor.SetComboItems(comboItemsData);
        }

        private void InitNextPersonCollection()
        {
            // One collection per activity id holds the scheme name of the first actual participant
            // (empty if there are none), the participant-type map, handler and user lists, and
            // seeded selected ids. Dictionary.Add throws if two models share an activity id.
            _dictNextPerson = new Dictionary<int, AssignNextHandlerBase.ActivityNextPersonCollection>();
            foreach (var personModel in _NextPersonModelList.ModelList)
            {
                List<string> selectedUserIds = new List<string>();
                var userParticipantType = GetUserParticipantType(personModel);

                var workflowThemeName = "";
                if (personModel.ActualParticipantsList.Count > 0)
                {
                    workflowThemeName = personModel.ActualParticipantsList[0].SchemeName;
                }
                var actHandlerList = personModel.ActHandlerList;
                var userList = personModel.UserList;
                AssignNextHandlerBase.ActivityNextPersonCollection nextPersonCollection = new
                    AssignNextHandlerBase.ActivityNextPersonCollection(workflowThemeName, personModel.ActivityId, userParticipantType, actHandlerList, userList);
                if (_nextHandlerControl)
                {
                    // Clears the model itself, so later serialization also sees no preselected
                    // users.
                    personModel.SelectUserList.Clear();
                }
                foreach (var userMember in personModel.SelectUserList)
                {
                    selectedUserIds.Add(userMember.Id);
                    nextPersonCollection.SelectUserMemberIdsList.Add(userMember.Id);
                }
                _dictNextPerson.Add(personModel.ActivityId, nextPersonCollection);
            }
        }

        /// <summary>
        /// Maps each user id to the distinct participant definitions that reached it. A user
        /// reached through two definitions gets both, and repeats of the same definition are stored
        /// once.
        /// </summary>
        private Dictionary<string, List<IMember>> GetUserParticipantType(NextPersonModel nextPersonModel)
        {
            Dictionary<string, List<IMember>> dictUserParticipantTypeName = new Dictionary<string, List<IMember>>();
            foreach (var actualParticipants in nextPersonModel.ActualParticipantsList)
            {
                var participantTypeName = actualParticipants.ParticipantsDefinition.MemberTypeName(null);
                foreach (var userMember in actualParticipants.ActualUserMember)
                {
                    List<IMember> imemberList;
                    if (!dictUserParticipantTypeName.TryGetValue(userMember.Id, out imemberList))
                    {
                        imemberList = new List<IMember>();
                        dictUserParticipantTypeName.Add(userMember.Id, imemberList);
                    }
                    if (!imemberList.Contains(actualParticipants.ParticipantsDefinition))
                    {
                        imemberList.Add(actualParticipants.ParticipantsDefinition);
                    }
                }
            }
            return dictUserParticipantTypeName;
        }

        /// <summary>
        /// Rebuilds the type map from the current model and passes the step's current UserList,
        /// which GetEntryData may have replaced with all listed rows including added participants,
        /// to the step's collection.
        /// </summary>
        void UpdateActivityNextPersonCollection(int activityId)
        {
            foreach (var nextPerson in _NextPersonModelList.ModelList)
            {
                Dictionary<string, List<IMember>> dictUserParticipantTypeName = GetUserParticipantType(nextPerson);
                if (activityId == nextPerson.ActivityId)
                {
                    List<UserMember> otherUserMemberList = nextPerson.UserList;
                    this._dictNextPerson[activityId].InitUserMembers(dictUserParticipantTypeName, otherUserMemberList);
                    break;
                }
            }
        }

        /// <summary>
        /// Clears the list and refills it by joining the cached user query with the step's members.
        /// PolicyZero uses ActualHandlerList and preselects nothing. PolicyOne uses AllUserMembers
        /// and preselects rows. Members missing from the SEC_User result drop out of the join.
        /// </summary>
        private void SetEntryData(int activityId, RejectPolicy policy)
        {
            this.UpdateActivityNextPersonCollection(activityId);
            var nextHandler = this._dictNextPerson[activityId];
            this.View.Model.DeleteEntryData("FHandlerEntity");
            this.View.UpdateView("FHandlerEntity");
            //过滤用户对象
            DynamicObjectCollection allUserList = GetUserList();
            List<int> selectUserRowIndex = new List<int>();
            if(policy == RejectPolicy.PolicyZero)
            {
                var lstUsers = from u in allUserList
                               join h in nextHandler.ActualHandlerList
                               on u["FUserId"].ToString() equals h.Member.Id
                               select new UserInfo
                               {
                                   Id = u["FUserId"].ToString(),
                                   Account = u["FUserAccount"],
                                   Name = u["FName"]
                               };
                AddHandlerRow(lstUsers);
            }
            else
            {
                var ids = nextHandler.SelectUserMemberIdsList;
                // Only the keys matter: the dictionary collapses repeated selected ids into one
                // entry each.
                var selectUserMembers = new Dictionary<String, Int32>();
                foreach(var id in ids)
                {
                    if (!selectUserMembers.TryGetValue(id, out Int32 rowIndex))
                    {
                        selectUserMembers.Add(id, 1);
                    }
                }
                var isCountersignActivity = _countersignActivityIds.Contains(activityId.ToString());
                var originalUserIds = GetOriginalActivityUserIds(Convert.ToInt32(activityId));
                var lstUsers = from u in allUserList
                               join h in nextHandler.AllUserMembers.Values
                               on u["FUserId"].ToString() equals h.Member.Id
                               select new UserInfo
                               {
                                   Id = u["FUserId"].ToString(),
                                   Account = u["FUserAccount"],
                                   Name = u["FName"]
                               };
                // The rows of the step's selected users, and on a countersign step its original
                // handlers, come pre-selected after a refill.
                selectUserRowIndex = AddHandlerRow(lstUsers, isCountersignActivity ? selectUserMembers.Keys.Union(originalUserIds).ToList() : selectUserMembers.Keys.ToList());
            }

            // The selection is applied after the view update, so the indexes refer to the newly
            // created rows.
            this.View.UpdateView("FHandlerEntity");
            this.View.GetControl<MobileListViewControl>("FHandlerEntity").SetSelectRows(selectUserRowIndex.ToArray());
        }

        /// <summary>
        /// Appends one row per user and rebuilds _userMemberList in the same order. Returns the
        /// indexes of rows whose id is in listUserIds, or of every row when it is null. It does not
        /// delete existing rows, so callers clear the entity first.
        /// </summary>
        List<int> AddHandlerRow(IEnumerable<UserInfo> users, List<string> listUserIds = null)
        {
            var rowIndexs = new List<int>();
            int rowIndex;
            _userMemberList.Clear();
            foreach (var item in users)
            {
                // Read before CreateNewEntryRow, so this is the zero-based index of the row about
                // to be created: with 3 rows it is 3.
                rowIndex = this.Model.GetEntryRowCount("FHandlerEntity");
                this.Model.CreateNewEntryRow("FHandlerEntity");
                this.Model.SetValue("FUserAccount", item.Account, rowIndex);
                this.Model.SetValue("FName", item.Name, rowIndex);
                if (listUserIds == null || listUserIds.Contains(item.Id))
                {
                    rowIndexs.Add(rowIndex);
                }
                _userMemberList.Add(new UserMember() { Id = item.Id, Name = item.Name.ToString(), ParticipantType = "User" });
            }
            return rowIndexs;
        }

        /// <summary>
        /// Starts from the selection captured when the panel opened. It adds each checked add-panel
        /// user who is not yet listed as a new, selected row. Users already listed are neither
        /// duplicated nor newly selected.
        /// </summary>
        private void AddParticipant()
        {
            List<int> selectedRowIndexList = new List<int>();
            if (_prevSelectedRows != null)
            {
                selectedRowIndexList = _prevSelectedRows.ToList();
            }
            foreach (var row in this.View.GetControl<MobileListViewControl>("FAddHandlerEntity").GetSelectedRows())
            {
                // The row index matches _filterUserObjects because AddBindHandlerEntity fills that
                // list and FAddHandlerEntity in the same order.
                DynamicObject userObject = this._filterUserObjects[row];
                string userId = userObject["FUserId"].ToString();
                bool isExist = _userMemberList.Any(t => t.Id == userId);
                if (!isExist)
                {
                    _userMemberList.Add(new UserMember
                    {
                        Id = userObject["FUserId"].ToString(),
                        Name = userObject["FName"].ToString(),
                        ParticipantType = "User"
                    });
                    int rowIndex = this.Model.GetEntryRowCount("FHandlerEntity");
                    this.Model.CreateNewEntryRow("FHandlerEntity");
                    this.Model.SetValue("FUserAccount", userObject["FUserAccount"], rowIndex);
                    this.Model.SetValue("FName", userObject["FName"], rowIndex);
                    selectedRowIndexList.Add(rowIndex);
                }
            }
            this.View.UpdateView("FHandlerEntity");
            this.View.GetControl<MobileListViewControl>("FHandlerEntity").SetSelectRows(selectedRowIndexList.ToArray());
        }

        /// <summary>
        /// Refills the add panel with users whose account or name contains the search text, using
        /// case-sensitive String.Contains. Blank text lists every user. The handler selection is
        /// captured first for AddParticipant.
        /// </summary>
        private void AddBindHandlerEntity(bool research = false)
        {
            DynamicObjectCollection userList = GetUserList();
            _filterUserObjects.Clear();
            string userAccount = string.Empty;
            if (research || this.Model.GetEntryRowCount("FAddHandlerEntity") > 0)
            {
                this.Model.DeleteEntryData("FAddHandlerEntity");
                this.View.UpdateView("FAddHandlerEntity");
            }
            if (this.Model.GetValue("FSearchField") != null)
            {
                userAccount = this.Model.GetValue("FSearchField").ToString();
            }
            _prevSelectedRows = this.View.GetControl<MobileListViewControl>("FHandlerEntity").GetSelectedRows();
            foreach (var item in userList)
            {
                // && binds tighter than ||, so the name is still tested when the account is null.
                if (string.IsNullOrWhiteSpace(userAccount) || (item["FUserAccount"] != null && item["FUserAccount"].ToString().Contains(userAccount) || item["FName"].ToString().Contains(userAccount)))
                {
                    int rowIndex = this.Model.GetEntryRowCount("FAddHandlerEntity");
                    this.Model.CreateNewEntryRow("FAddHandlerEntity");
                    this.Model.SetValue("FAddUserAccount", item["FUserAccount"], rowIndex);
                    this.Model.SetValue("FAddName", item["FName"], rowIndex);
                    this._filterUserObjects.Add(item);
                }
            }
            this.View.UpdateView("FAddHandlerEntity");
        }

        /// <summary>
        /// Queries SEC_User once, through the fixed status and type filter below, and caches the
        /// result. Later fills and searches reuse the same collection for the life of the form.
        /// </summary>
        private DynamicObjectCollection GetUserList()
        {
            if (_userObjects == null)
            {
                QueryBuilderParemeter queryParam = new QueryBuilderParemeter();
                queryParam.FormId = "SEC_User";
                queryParam.SelectItems.Add(new SelectorItemInfo("FUserId"));
                queryParam.SelectItems.Add(new SelectorItemInfo("FUserAccount"));
                queryParam.SelectItems.Add(new SelectorItemInfo("FName"));
                queryParam.FilterClauseWihtKey = "FUserID <> 16394  AND FFORBIDSTATUS = 'A'  AND FUserType = '1'";
                _userObjects = QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryParam);
            }
            return _userObjects;
        }

        /// <summary>
        /// Swaps panels: showing the add panel hides the top, handler and bottom layouts, and
        /// hiding it shows them again.
        /// </summary>
        private void ShowAddLayout(bool visible)
        {
            this.View.GetControl("FAddHandlerLayout").SetCustomPropertyValue("visible", visible);
            this.View.GetControl("FTopLayout").SetCustomPropertyValue("visible", !visible);
            this.View.GetControl("FHandlerLayout").SetCustomPropertyValue("visible", !visible);
            this.View.GetControl("FBottomLayout").SetCustomPropertyValue("visible", !visible);
        }

        /// <summary>
        /// Returns the stored list itself, or a new empty list when the activity id has no entry.
        /// </summary>
        protected List<string> GetOriginalActivityUserIds(int activityId)
        {
            List<string> userIdList = new List<string>();
            if (_dictOriginalActivityUserIds.ContainsKey(activityId))
            {
                userIdList = _dictOriginalActivityUserIds[activityId];
            }
            return userIdList;
        }

        /// <summary>
        /// A row projection for AddHandlerRow. Account and Name stay object because they come
        /// straight from the query columns and are written to the model as they are.
        /// </summary>
        class UserInfo
        {
            public string Id { get; set; }
            public object Account { get; set; }
            public object Name { get; set; }
        }
    }
}
