/*
 * Drives the dialog where a user picks the next handlers of a workflow or approval-flow node,
 * whether agreeing or rejecting. OnInitialize reads the serialized next-person models and flags
 * sent by the parent form, fills the node combo and builds one ActivityNextPersonCollection per
 * activity; AfterCreateNewData then picks the first node and policy and fills the FEntity grid. On
 * every node or policy change, GetEntryData first saves the grid into the models and only then
 * does SetEntryData rebuild it. Activity id 0 stands for the whole parallel set. On tbOK the
 * chosen models go back to the parent window, as a serializer string on agree and as
 * comma-separated hex bytes on reject.
 */
using Kingdee.BOS.Workflow.PlugIns.Participant;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Enums;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Business.PlugIn;

namespace Kingdee.BOS.Workflow.PlugIns
{
    [HotUpdate]
    public class AssignNextHandlerPlugIn : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Keys of the dialog's controls; FEntity is the handler grid, and each of its rows carries
        /// FCheckBox, FParticipantType, FNextHandler, FBasePost, FActivityId and FActivityName.
        /// </summary>
        protected const string CtrlKey_FNextNode = "FNextNode";
        protected const string CtrlKey_FRadioGroup = "FRadioGroup";
        protected const string CtrlKey_FEntity = "FEntity";
        protected const string CtrlKey_tbAddParticipant = "tbAddParticipant";
        protected const string CtrlKey_FCheckBox = "FCheckBox";
        protected const string CtrlKey_FParticipantType = "FParticipantType";
        protected const string CtrlKey_FNextHandler = "FNextHandler";
        protected const string CtrlKey_FBasePost = "FBasePost";
        /// <summary>
        /// Names of the custom parameters that the parent form passes in; OnInitialize reads each
        /// one, and most arrive as strings that are parsed or deserialized there.
        /// </summary>
        protected const string Custom_IsConsent = "WfIsConsent";
        protected const string Custom_ProcessType = "WfProcessType";
        protected const string Custom_NextHandlerControl = "NextHandlerControl";
        protected const string Custom_CanAddParticipant = "CanAddParticipant";
        protected const string Custom_NextPersonModel = "NextPersonModel";
        protected const string Custom_NextPersonModelSource = "AvailableModelSource";
        protected const string Custom_OriginalUserIds = "OriginalUserIds";
        protected const string Custom_CountersignActivityIds = "CountersignActivityIds";
        private const string Custom_SelectedNextPersonModel = "SelectedNextPersonModel";
        private const string Custom_RejectPolicy = "RejectPolicy";
        private const string Custom_WfCanReject = "WfCanReject";
        /// <summary>
        /// Entry row that had focus when the last DataChanged or add-row click ran; its activity id
        /// and name are copied onto the edited or appended row.
        /// </summary>
        private int _oldRowIndex;
        /// <summary>
        /// True when the user is agreeing; false selects the reject branches throughout, including
        /// the policy radio group and the reject return format.
        /// </summary>
        protected bool isConsent;
        protected ProcessType processType;
        /// <summary>
        /// When set, OnInitialize clears every model's SelectUserList and SetEntryData writes every
        /// row unchecked.
        /// </summary>
        protected bool nextHandlerControl;
        /// <summary>
        /// Enables the add-participant toolbar button in SetEnabled, but only while the current
        /// policy is not Random.
        /// </summary>
        protected bool canAddParticipant;
        /// <summary>
        /// Candidate next activities deserialized from NextPersonModel; GetEntryData writes the
        /// grid back into these same objects and the tbOK handlers serialize them.
        /// </summary>
        protected NextPersonModelList m_NextPersonModelList;
        /// <summary>
        /// Alternative source of actual-handler lists, loaded only for a Random approval-flow
        /// reject; InitNextPersonCollection prefers its ActHandlerList for an activity it contains.
        /// </summary>
        protected NextPersonModelList m_NextPersonModelListSource;
        /// <summary>
        /// Activity ids split from a comma list and compared as text in IsCountersign; an absent
        /// parameter leaves one empty entry, which no activity id matches.
        /// </summary>
        protected string[] countersignActivityIds;
        /// <summary>
        /// Nodes the parent preselected, read only for approval flows; when non-null,
        /// AfterCreateNewData and both tbOK handlers take their selected-node branches.
        /// </summary>
        protected NextPersonModelList _selectedNextPersonModel;
        /// <summary>
        /// Starting policy only: Random on a reject whose RejectPolicy parameter is zero or
        /// missing, Recalc otherwise. GetRejectPolicy reads the live value from FRadioGroup.
        /// </summary>
        protected RejectPolicy rejectPolicy;
        /// <summary>
        /// Only ever true on reject; it makes the FNextNode combo editable, and in a workflow
        /// reject with no BackAct model it makes AfterCreateNewData leave the grid empty.
        /// </summary>
        protected bool wfCanReject;
        /// <summary>
        /// When set, AfterCreateNewData opens on the preselected model's own activity instead of
        /// falling back to the parallel entry 0.
        /// </summary>
        private bool _isRejectStartNode = false;
        /// <summary>
        /// Read only on a workflow agree: a JumpAct model becomes the first node shown, and with
        /// CanJump set ReturnDataAgree returns just the chosen model.
        /// </summary>
        protected bool _canJump;
        protected NextPersonModel _jumpActivityModel = null;
        /// <summary>
        /// Workflow reject target: loaded from BackAct, replaced by SetPersonModelData whenever the
        /// grid is saved under Recalc, and then serialized alone by ReturnDataReject.
        /// </summary>
        protected NextPersonModel RejectActivityModel = null;
        /// <summary>
        /// Per-activity user ids from OriginalUserIds; under Recalc, a non-parallel countersign
        /// activity checks these users by default. It becomes null when the parameter is blank.
        /// </summary>
        protected Dictionary<int, List<string>> dictOriginalActivityUserIds = new Dictionary<int, List<string>>();
        /// <summary>
        /// Cache of GetUserPosts keyed by user id, so the post service is called at most once per
        /// user while the dialog is open.
        /// </summary>
        private Dictionary<string, List<KeyValuePair<int, string>>> dictUserPost = new Dictionary<string, List<KeyValuePair<int, string>>>();
        /// <summary>
        /// Built once by InitNextPersonCollection; SetEntryData and GetEntryData log and skip any
        /// activity id missing from it.
        /// </summary>
        private Dictionary<int, ActivityNextPersonCollection> dictNextPerson = null;
        /// <summary>
        /// Activity the flow currently stands at; ParallelActivityIds looks it up in the process
        /// definition.
        /// </summary>
        private int currentActivityId = 0;
        /// <summary>
        /// Lazily filled by ParallelActivityIds: null means not yet computed, and an empty array
        /// means there is no parallel set.
        /// </summary>
        private int[] _parallelActivityIds;

        /// <summary>
        /// Process definition taken once from the parent view's session by ProcessDefine and kept
        /// here.
        /// </summary>
        private Process _processDefine;

        /// <summary>
        /// Loads every parameter into fields before any data is bound. Order matters: the combo is
        /// filled, ParallelActivityIds may then be replaced on an approval agree and the combo is
        /// refilled, and the source list is loaded before InitNextPersonCollection reads it.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            currentActivityId = ObjectUtils.Object2Int(e.Paramter.GetCustomParameter("CurrentActivityId"));
            this.isConsent = ObjectUtils.Object2Bool(e.Paramter.GetCustomParameter(Custom_IsConsent), false);
            this.processType = ObjectUtils.Object2Int(e.Paramter.GetCustomParameter(Custom_ProcessType)) == (int)ProcessType.Workflow ? ProcessType.Workflow : ProcessType.Approvalflow;
            string strOriginalActivityUserIds = ObjectUtils.Object2String(e.Paramter.GetCustomParameter(Custom_OriginalUserIds));
            // OriginalUserIds holds a Base64-serialized Dictionary<int, List<string>>; a blank
            // value gives null, which GetOriginalActivityUserIds treats as no users.
            dictOriginalActivityUserIds = ObjectUtils.IsNullOrEmptyOrWhiteSpace(strOriginalActivityUserIds) ? null : SerializatonUtil.DeserializeFromBase64<Dictionary<int, List<string>>>(strOriginalActivityUserIds);
            // GetDeserialize yields null for a blank value; otherwise WorkflowSerializer reads a
            // NextPersonModelList.
            this.m_NextPersonModelList = GetDeserialize<NextPersonModelList>(ObjectUtils.Object2String(e.Paramter.GetCustomParameter(Custom_NextPersonModel)));
            // A missing parameter becomes an empty string, and splitting it yields a one-element
            // array holding an empty string.
            this.countersignActivityIds = (ObjectUtils.Object2String(e.Paramter.GetCustomParameter(Custom_CountersignActivityIds)) ?? "").Split(new char[] { ',' });
            canAddParticipant = ObjectUtils.Object2Bool(e.Paramter.GetCustomParameter(Custom_CanAddParticipant), false);
            this.nextHandlerControl = ObjectUtils.Object2Bool(e.Paramter.GetCustomParameter(Custom_NextHandlerControl), false);
            //如果人员控制，设计时配置的人员无效，同意驳回都不显示指定人员
            //驳回移步时也是空的，并且原驳回逻辑就是未显示 2020/5/25
            if (nextHandlerControl)
            {
                foreach (var nextPersonModel in m_NextPersonModelList.ModelList)
                {
                    nextPersonModel.SelectUserList.Clear();
                }
            }
            // Convert.ToInt32 turns a missing parameter (null) into 0, so a reject without
            // RejectPolicy starts as Random; agree always starts as Recalc.
            this.rejectPolicy = (!this.isConsent && Convert.ToInt32(e.Paramter.GetCustomParameter(Custom_RejectPolicy)) == 0) ? RejectPolicy.Random : RejectPolicy.Recalc;
            this.wfCanReject = !this.isConsent && ObjectUtils.Object2Bool(e.Paramter.GetCustomParameter(Custom_WfCanReject), false);
            // The flag is parsed only from a non-blank string; otherwise _isRejectStartNode keeps
            // its false default.
            var strStartNode = Convert.ToString(e.Paramter.GetCustomParameter("IsRejectStartNode"));
            if (!string.IsNullOrWhiteSpace(strStartNode))
            {
                _isRejectStartNode = Convert.ToBoolean(strStartNode);
            }
            // The predefined source list matters only for an approval-flow reject under Random,
            // where InitNextPersonCollection takes actual handlers from it.
            if (processType == ProcessType.Approvalflow)
            {
                //审批过程驳回预设模型集合
                if (!isConsent && rejectPolicy == RejectPolicy.Random)
                {
                    string strModelPrereject = ObjectUtils.Object2String(e.Paramter.GetCustomParameter(Custom_NextPersonModelSource));
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(strModelPrereject))
                    {
                        m_NextPersonModelListSource = null;
                    }
                    else
                    {
                        m_NextPersonModelListSource = GetDeserialize<NextPersonModelList>(strModelPrereject);
                    }
                }
            }

            // At this point ParallelActivityIds comes from the process definition in the parent's
            // session.
            InitComboFieldEditor();
            // Runs after the source list is loaded because it reads m_NextPersonModelListSource.
            InitNextPersonCollection();
            if (processType == ProcessType.Approvalflow)
            {
                //审批过程
                string strResult = ObjectUtils.Object2String(e.Paramter.GetCustomParameter(Custom_SelectedNextPersonModel));
                // A non-blank value is a serialized NextPersonModelList of nodes chosen earlier.
                if (!string.IsNullOrWhiteSpace(strResult))
                {
                    // 当加签时 _selectedNextPersonModel 不为空
                    _selectedNextPersonModel = GetDeserialize<NextPersonModelList>(strResult);
                }
                else
                {
                    // On an approval agree with more than one candidate, all of their activities
                    // are treated as the parallel set, and the combo is rebuilt so they collapse
                    // into the single 0 entry.
                    if (isConsent && m_NextPersonModelList.ModelList.Count > 1)
                    {
                        // 审批选择器图标模式
                        ParallelActivityIds = m_NextPersonModelList.ModelList.Select(x => x.ActivityId).ToArray();
                        InitComboFieldEditor();
                    }
                }
                // On a Random reject whose preselection spans more than one activity with
                // handlers, each actual handler's Selected flag is reset to whether its id was
                // preselected for that activity. For example, activity 5 preselected with u1 marks
                // u1 selected and its other handlers unselected. SetEntryData later turns Selected
                // into the row check for parallel rows.
                if (this.rejectPolicy == RejectPolicy.Random && _selectedNextPersonModel != null && !ListUtils.IsEmpty(ParallelActivityIds))
                {
                    if (_selectedNextPersonModel.ModelList.Where(m => !ListUtils.IsEmpty(m.ActHandlerList)).Select(m => m.ActivityId).Distinct().Count() > 1)
                    {
                        // 人员选择方式 选中节点
                        foreach (var dic in this.dictNextPerson)
                        {
                            var pList = _selectedNextPersonModel.ModelList.FirstOrDefault(m => m.ActivityId == dic.Key);
                            var preHandlerIds = (pList == null || ListUtils.IsEmpty(pList.ActHandlerList)) ? new List<string>() : pList.ActHandlerList.Select(m => m.Id).ToList();
                            // The collection's own handler objects are changed here, so the flags
                            // persist until SetEntryData reads them.
                            var pChecks = dic.Value.ActualHandlerList;
                            foreach (var nhm in pChecks)
                            {
                                nhm.Selected = preHandlerIds.Contains(nhm.Member.Id);
                            }
                        }
                    }
                }
            }
            else
            {
                if (this.isConsent)
                {
                    this._canJump = ObjectUtils.Object2Bool(e.Paramter.GetCustomParameter("CanJump"), false);
                    this._jumpActivityModel = GetDeserialize<NextPersonModel>(ObjectUtils.Object2String(e.Paramter.GetCustomParameter("JumpAct")));
                }
                else
                {
                    this.RejectActivityModel = GetDeserialize<NextPersonModel>(ObjectUtils.Object2String(e.Paramter.GetCustomParameter("BackAct")));
                }
            }
        }

        /// <summary>
        /// 绑定数据完成时触发<br></br>
        /// 1.DoubleClick双击行打开表单时触发<br></br>
        /// 2.UI模型加载后触发
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            ParticipantDesignManager manager = new ParticipantDesignManager(View);  //参与者
            // The post column is hidden when the participant designer offers no type whose id is
            // Post.
            var hasPostCtrlTypeList = manager.GetTypeInfos().Any(t => t.Id.Equals("Post"));
            if (!hasPostCtrlTypeList)
            {
                View.GetControl(CtrlKey_FBasePost).Visible = false;
            }
            // On agree the policy radio group and its tip are hidden and FNextNode is recaptioned;
            // on reject the combo is editable only when wfCanReject is set.
            if (this.isConsent)
            {
                //如果是审批，范围按钮可编辑状态有bug，暂时通过XML修改无法达到想要的效果
                View.StyleManager.SetEnabled(CtrlKey_FRadioGroup, "canReject", false);
                View.GetControl(CtrlKey_FRadioGroup).Visible = false;
                View.GetControl("FLabelTip").Visible = false;
                Appearance appearance = this.View.LayoutInfo.GetAppearance("FNextNode");
                if (appearance != null)
                {
                    appearance.Caption = new LocaleValue(ResManager.LoadKDString("下一节点", "00215573030041966", SubSystemType.BOS));
                }
            }
            else
            {
                View.StyleManager.SetEnabled(CtrlKey_FNextNode, "canReject", wfCanReject);
            }

            // Applies row locks and toolbar state to the rows now in the grid.
            SetEnabled();
        }

        /// <summary>
        /// 当界面的数据发生改变时触发<br></br>
        /// 
        /// 注：<br></br>
        /// 1.DoubleClick双击行打开的表单加载时不触发此事件<br></br>
        /// 2.当解析模型完成后暂时不触发模型事件，则此事件将会在AfterBindData事件之后触发
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Captured on every change; the FNextHandler branch below takes this row's activity as
            // the one to copy.
            this._oldRowIndex = this.Model.GetEntryCurrentRowIndex(CtrlKey_FEntity);
            // Switching node saves the grid into the old activity under the current policy, then
            // rebuilds it for the new one; SetEntryData deletes all rows first, so calling it
            // before GetEntryData would lose the old activity's edits.
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, CtrlKey_FNextNode))
            {
                int oldActivityId = Convert.ToInt32(e.OldValue);
                int newActivityId = Convert.ToInt32(e.NewValue);
                RejectPolicy rejectPolicy = GetRejectPolicy();
                GetEntryData(oldActivityId, rejectPolicy);
                SetEntryData(newActivityId, rejectPolicy);
                this.SetEnabled();
            }
            else if (e.Field.Key == CtrlKey_FNextHandler)
            {
                // Gives the edited row the focused row's activity id and name, so
                // ReadEntryUserMembers attributes its handler to that activity.
                if (_oldRowIndex >= 0)
                {
                    var activityId = this.Model.GetValue("FActivityId", _oldRowIndex);
                    var activityName = this.Model.GetValue("FActivityName", _oldRowIndex);
                    this.Model.SetValue("FActivityId", activityId, e.Row);
                    this.Model.SetValue("FActivityName", activityName, e.Row);
                }
            }
            else if (StringUtils.EqualsIgnoreCase(e.Field.Key, CtrlKey_FRadioGroup))
            {
                // Agree has no policy choice, so only a reject reacts to the radio group.
                if (this.isConsent)
                {
                    return;
                }
                // Same save-then-rebuild order as for the node, keyed by the old and new policy.
                // For example, switching Random to Recalc stores the checked rows as the
                // activity's ActHandlerList and then refills the grid from all configured members.
                int activityId = this.GetActivityId();
                RejectPolicy oldPolicy = (RejectPolicy)Convert.ToInt32(e.OldValue);
                GetEntryData(activityId, oldPolicy);
                RejectPolicy newPolicy = (RejectPolicy)Convert.ToInt32(e.NewValue);
                SetEntryData(activityId, newPolicy);
                SetEnabled();
            }
        }

        /// <summary>
        /// 单据体新增行按钮被点击后触发
        /// </summary>
        public override void AfterEntryBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterEntryBarItemClick(e);
            // A new row is appended after the last one and given the focused row's activity id and
            // name.
            if (e.BarItemKey == CtrlKey_tbAddParticipant)
            {
                //若当前定位行不为新增行，则完全复制当前行,否则新增无活动编码和活动名称的行
                //找到当前焦点行
                this._oldRowIndex = this.Model.GetEntryCurrentRowIndex(CtrlKey_FEntity);
                var activityId = this.Model.GetValue("FActivityId", _oldRowIndex);
                var activityName = this.Model.GetValue("FActivityName", _oldRowIndex);
                //在最后一行新增
                int row = this.Model.GetEntryRowCount(CtrlKey_FEntity);
                this.Model.CreateNewEntryRow(CtrlKey_FEntity);
                this.Model.SetValue("FActivityId", activityId, row);
                this.Model.SetValue("FActivityName", activityName, row);
            }
        }

        /// <summary>
        /// 在进行F7/关联查询动态表单查询之前被触发
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // Restricts the post lookup to the posts that InitPostFilter allows for the focused
            // row's handler.
            if (e.FieldKey == CtrlKey_FBasePost)
            {
                e.ListFilterParameter.Filter = InitPostFilter(); // FRE-48248岗位F7过滤
            }
        }

        /// <summary>
        /// 当界面上点击新建按钮后触发
        /// </summary>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);

            // Chooses the node and policy the grid opens with, writes both into the form, then
            // builds the rows. Activity id 0 opens the parallel multi-select entry.
            var rejectPolicy = this.rejectPolicy;
            int activityId = 0;
            NextPersonModel nextPersonModel = null;
            // Agree: a jump target wins, then the first preselected model, then the first
            // candidate model.
            if (isConsent)
            {
                // 加载第一个活动
                if (_jumpActivityModel != null)
                {
                    //可跳转,用跳转的配置
                    nextPersonModel = _jumpActivityModel;
                }
                else if (_selectedNextPersonModel != null && _selectedNextPersonModel.ModelList.Count > 0)
                {
                    nextPersonModel = _selectedNextPersonModel.ModelList[0];
                }
                else
                {
                    nextPersonModel = m_NextPersonModelList.ModelList[0];
                }
                if (nextPersonModel != null)
                {
                    activityId = nextPersonModel.ActivityId;
                    // A node that belongs to the parallel set is shown through the combined entry
                    // 0.
                    if (!ListUtils.IsEmpty(ParallelActivityIds) && ParallelActivityIds.Contains(activityId))
                    {
                        activityId = 0;
                    }
                }
            }
            else if (processType == ProcessType.Approvalflow)
            {
                // 选中节点时
                if (_selectedNextPersonModel != null && _selectedNextPersonModel.ModelList.Count > 0)
                {
                    nextPersonModel = _selectedNextPersonModel.ModelList[0];
                    if (!_isRejectStartNode)
                    {
                        activityId = _selectedNextPersonModel.ModelList.Select(m => m.ActivityId).Distinct().Count() > 1 ? 0 : nextPersonModel.ActivityId;
                    }
                    else
                    {
                        activityId = nextPersonModel.ActivityId;
                    }
                }
                else
                {
                    // 加载第一个活动
                    nextPersonModel = m_NextPersonModelList.ModelList[0];
                    activityId = nextPersonModel.ActivityId;
                }
                if (nextPersonModel != null)
                {
                    // Countersign activities and models with an empty ActHandlerList open under
                    // Recalc instead of the starting policy.
                    if (IsCountersign(activityId) ||
                        ListUtils.IsEmpty(nextPersonModel.ActHandlerList))
                    {
                        // 加签情况下，默认选中作为后续处理人选项
                        rejectPolicy = RejectPolicy.Recalc;
                    }
                    // Only a parallel set of two or more activities falls back to 0, and never for
                    // a rejected start node.
                    if (!_isRejectStartNode && !ListUtils.IsEmpty(ParallelActivityIds) && ParallelActivityIds.Length > 1)
                    {
                        if (ParallelActivityIds.Contains(activityId))
                        {
                            activityId = 0;
                        }
                    }
                }
            }
            else
            {
                // 加载最后一个活动
                nextPersonModel = RejectActivityModel;
                if (nextPersonModel == null && wfCanReject)
                {
                    return;
                }
                if (nextPersonModel != null)
                {
                    rejectPolicy = nextPersonModel.RejectPolicy;
                    activityId = nextPersonModel.ActivityId;
                }
                else
                {
                    nextPersonModel = m_NextPersonModelList.ModelList.Last();
                    rejectPolicy = RejectPolicy.Random;
                }
            }
            // The policy and node are written into the form before the rows are built, because
            // SetEntryData and SetEnabled read them back through GetRejectPolicy and
            // GetActivityId.
            if (nextPersonModel != null)
            {
                View.Model.SetValue(CtrlKey_FRadioGroup, (int)rejectPolicy);
                View.Model.SetValue(CtrlKey_FNextNode, activityId);
                InitEntryData(activityId, rejectPolicy);
            }
            //驳回且只选中一个节点时,清除其他节点行的勾选
            if (!this.isConsent && activityId == 0 && _selectedNextPersonModel != null && _selectedNextPersonModel.ModelList.Count == 1)
            {
                int rowCount = this.View.Model.GetEntryRowCount(CtrlKey_FEntity);
                var entity = this.View.BusinessInfo.GetEntity(CtrlKey_FEntity);
                for (int i = 0; i < rowCount; i++)
                {
                    DynamicObject row = this.View.Model.GetEntityDataObject(entity, i);
                    int rowActivityId = ObjectUtils.Object2Int(row["ActivityId"]);
                    if (rowActivityId != nextPersonModel.ActivityId)
                    {
                        this.View.Model.SetValue(CtrlKey_FCheckBox, false, i);
                    }
                }
            }
        }

        /// <summary>
        /// 单击某个工具条按钮之后时触发
        /// </summary>
        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterBarItemClick(e);
            // tbOK is the only toolbar item handled, and agree and reject build different result
            // formats.
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbOK"))
            {
                if (this.isConsent)
                {
                    this.ReturnDataAgree();
                }
                else
                {
                    this.ReturnDataReject();
                }
            }
        }

        /// <summary>
        /// 返回基础类型的当前界面选中的活动编码
        /// </summary>
        protected int GetActivityId()
        {
            // A null value falls back to 0, the same id that the parallel entry uses.
            return ObjectUtils.Object2Int(View.Model.GetValue(CtrlKey_FNextNode), 0);
        }

        /// <summary>
        /// 返回基础类型的当前界面选中的审批策略
        /// </summary>
        protected RejectPolicy GetRejectPolicy()
        {
            // Agree always works under Recalc; reject reads the radio group's integer value as a
            // RejectPolicy.
            if (this.isConsent)
            {
                return RejectPolicy.Recalc;
            }
            else
            {
                return (RejectPolicy)Convert.ToInt32(View.Model.GetValue(CtrlKey_FRadioGroup));
            }
        }

        /// <summary>
        /// Saves the grid under Recalc, checks that handlers were chosen, and returns a
        /// WorkflowSerializer string to the parent before closing.
        /// </summary>
        private void ReturnDataAgree()
        {
            var activityId = GetActivityId();
            GetEntryData(activityId, RejectPolicy.Recalc);

            NextPersonModel selectModel = null;
            // For the parallel entry it is enough that at least one model has a selected user.
            if (activityId == 0)
            {
                int count = m_NextPersonModelList.ModelList.Count(x => x.SelectUserList.Count > 0);
                if (count == 0)
                {
                    View.ShowMessage(ResManager.LoadKDString("请选择处理人!", "00215573030042043", SubSystemType.BOS));
                    return;
                }
            }
            string strActivityName = "";
            // For a single node, the matching model becomes the result, and an empty
            // SelectUserList stops the return with that node's name in the message.
            foreach (var m in m_NextPersonModelList.ModelList)
            {
                if (activityId == m.ActivityId)
                {
                    selectModel = m;
                    if (m.SelectUserList.Count == 0)
                    {
                        strActivityName = m.ActivityName;
                        break;
                    }
                }
            }
            if (!string.IsNullOrWhiteSpace(strActivityName))
            {
                View.ShowMessage(string.Format(ResManager.LoadKDString("请选择节点{0}的处理人!", "002406030024403", SubSystemType.BOS), strActivityName));
                return;
            }
            // With jumping only the chosen model is serialized, with a preselection it is wrapped
            // in a one-model list, and otherwise the whole candidate list goes back, unchosen
            // models included.
            string result = "";
            if (_canJump)
            {
                result = WorkflowSerializer.Default.Serialize(selectModel);
            }
            else if (_selectedNextPersonModel != null)
            {
                //判断多个节点的情况
                var nextPersonList = new NextPersonModelList();
                nextPersonList.ModelList.Add(selectModel);
                result = WorkflowSerializer.Default.Serialize(nextPersonList);
            }
            else
            {
                result = WorkflowSerializer.Default.Serialize(m_NextPersonModelList);
            }
            View.ReturnToParentWindow(result);
            View.Close();
        }

        /// <summary>
        /// Saves the grid under the current policy, builds the reject result, and returns it as
        /// comma-separated hex bytes of SerializationHelper output.
        /// </summary>
        private void ReturnDataReject()
        {
            var activityId = GetActivityId();
            var rejectPolicy = GetRejectPolicy();
            GetEntryData(activityId, rejectPolicy);
            byte[] outputData = null;
            // Workflow: exactly one target model is returned, and under Random its SelectUserList
            // is cleared so only ActHandlerList carries the chosen users.
            if (this.processType == ProcessType.Workflow)
            {
                NextPersonModel rejectActivityModel = null;
                if (!Validate(activityId, ref rejectActivityModel, rejectPolicy))
                {
                    return;
                }
                if (rejectActivityModel == null)
                {
                    View.ShowMessage(ResManager.LoadKDString("请选择处理人!", "00215573030042043", SubSystemType.BOS));
                    return;
                }
                this.RejectActivityModel = rejectActivityModel;
                this.RejectActivityModel.RejectPolicy = rejectPolicy;
                if (rejectPolicy == RejectPolicy.Random)
                {
                    // Clearing here mutates the model object shared with m_NextPersonModelList.
                    this.RejectActivityModel.SelectUserList.Clear();
                }
                outputData = SerializationHelper.SerializeObject(this.RejectActivityModel);
            }
            else
            {
                // Approval with a preselection: a single node is validated and wrapped in a list,
                // while entry 0 gathers the parallel models, skipping under Random those without
                // actual handlers.
                if (_selectedNextPersonModel != null)
                {
                    // 非驳回移步时的审批
                    if (activityId != 0)
                    {
                        NextPersonModel rejectActivityModel = null;
                        if (!Validate(activityId, ref rejectActivityModel, rejectPolicy))
                        {
                            return;
                        }
                        if (rejectActivityModel == null)
                        {
                            View.ShowMessage(ResManager.LoadKDString("请选择处理人!", "00215573030042043", SubSystemType.BOS));
                            return;
                        }
                        rejectActivityModel.RejectPolicy = rejectPolicy;
                        outputData = SerializationHelper.SerializeObject(new NextPersonModelList() { ModelList = { rejectActivityModel } });
                    }
                    else
                    {
                        // 并行节点时要进行多选
                        var list = new NextPersonModelList();
                        foreach (var m in m_NextPersonModelList.ModelList)
                        {
                            if (ParallelActivityIds.Contains(m.ActivityId))
                            {
                                if (rejectPolicy != RejectPolicy.Random || m.ActHandlerList.Count != 0)
                                {
                                    m.RejectPolicy = rejectPolicy;
                                    list.ModelList.Add(m);
                                }
                            }
                        }
                        if (list.ModelList.Count == 0)
                        {
                            View.ShowMessage(ResManager.LoadKDString("请选择处理人!", "00215573030042043", SubSystemType.BOS));
                            return;
                        }
                        outputData = SerializationHelper.SerializeObject(list);
                    }
                }
                else
                {
                    // Approval without a preselection: when the list contains activity id 1, it is
                    // narrowed to the chosen node if that node is present. Only the first
                    // remaining model receives the policy.
                    if (m_NextPersonModelList.ModelList.Any(r => r.ActivityId == 1))
                    {
                        //存在开始节点，只保留选中的节点
                        if (m_NextPersonModelList.ModelList.Any(r => r.ActivityId == activityId))
                        {
                            m_NextPersonModelList.ModelList = m_NextPersonModelList.ModelList.Where(r => r.ActivityId == activityId).ToList();
                        }
                    }
                    this.m_NextPersonModelList.ModelList.First().RejectPolicy = rejectPolicy;
                    outputData = SerializationHelper.SerializeObject(this.m_NextPersonModelList);
                }
            }
            // Each byte becomes lowercase hex padded to two digits; for example, bytes 10 and 255
            // give "0a,ff".
            string strResult = string.Join(",", outputData.Select(x => x.ToString("x").PadLeft(2, '0')));
            View.ReturnToParentWindow(strResult);
            View.Close();
        }

        /// <summary>
        /// Returns the list stored for the activity itself, not a copy, or a new empty list when
        /// the dictionary is null or has no entry.
        /// </summary>
        protected List<string> GetOriginalActivityUserIds(int activityId)
        {
            var list = new List<string>();
            if (this.dictOriginalActivityUserIds != null && this.dictOriginalActivityUserIds.ContainsKey(activityId))
            {
                list = this.dictOriginalActivityUserIds[activityId];
            }
            return list;
        }

        /// <summary>
        /// Collects distinct ids of named members that have participant definitions, over one
        /// activity or, for 0, the whole parallel set; SetEnabled locks rows whose handler appears
        /// here.
        /// </summary>
        protected List<string> GetCurrentActivityUserIds(int activityId)
        {
            var list = new List<string>();
            int[] activityIds = activityId == 0 ? ParallelActivityIds : new int[] { activityId };
            foreach (var aId in activityIds)
            {
                if (!ListUtils.IsEmpty(dictNextPerson) && dictNextPerson.ContainsKey(aId))
                {
                    var model = dictNextPerson[aId];
                    if (model != null)
                    {
                        foreach (var umm in model.AllUserMembers)
                        {
                            if (!string.IsNullOrEmpty(umm.Member.Name) && !ListUtils.IsEmpty(umm.ParticipantsDefinition) && !list.Contains(umm.Member.Id))
                            {
                                list.Add(umm.Member.Id);
                            }
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Rebuilds the whole grid: all rows are deleted, each activity's collection is refreshed
        /// from its model and written with a shared running row index, and then posts are resolved
        /// in one pass. postDct maps a row to a known post id, and needPostUserDct maps a row to a
        /// user whose post must still be queried.
        /// </summary>
        protected void SetEntryData(int activityId, RejectPolicy policy)
        {
            this.Model.DeleteEntryData(CtrlKey_FEntity);
            Entity entity = this.View.BillBusinessInfo.GetEntity(CtrlKey_FEntity);
            BaseDataField nextHandlerField = this.View.BillBusinessInfo.GetField(CtrlKey_FNextHandler) as BaseDataField;
            Dictionary<int, int> postDct = new Dictionary<int, int>();
            Dictionary<int, long> needPostUserDct = new Dictionary<int, long>();
            int row = 0;
            int[] activityIds = activityId == 0 ? ParallelActivityIds : new int[] { activityId };
            foreach (var aId in activityIds)
            {
                if (!dictNextPerson.ContainsKey(aId))
                {
                    LoggerWithContext.Error(Context, "WF.SetEntryData", string.Format("AcitivityId={0} not exists", aId));
                    continue;
                }
                // Refreshes the collection from the model so the rows reflect what GetEntryData
                // last saved.
                UpdateActivityNextPersonCollection(aId);
                // The shared row index keeps each activity's rows consecutive; for example, three
                // rows for activity 5 and then two for 6 fill rows 0-2 and 3-4.
                this.SetEntryData(aId, policy, entity, nextHandlerField, postDct, needPostUserDct, activityId == 0, ref row);
            }
            this.UpdatePostInfo(entity, postDct, needPostUserDct);
        }

        /// <summary>
        /// Writes one activity's rows starting at row and advances it. Random lists the named
        /// actual handlers; Recalc lists the named configured members and adds one row holding only
        /// the activity when there are none.
        /// </summary>
        private void SetEntryData(int activityId, RejectPolicy policy, Entity entity, BaseDataField nextHandlerField, Dictionary<int, int> postDct, Dictionary<int, long> needPostUserDct, bool isParallelActivity, ref int row)
        {
            var model = dictNextPerson[activityId];
            if (policy == RejectPolicy.Random)
            {
                List<NextPersonUserMember> randomUserMembers = model.ActualHandlerList.Where(r => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(r.Member.Name)).ToList();
                if (randomUserMembers.Count > 0)
                {
                    this.Model.BatchCreateNewEntryRow(CtrlKey_FEntity, randomUserMembers.Count);
                    //人员控制时审批全部不选中
                    int isCheck = nextHandlerControl ? 0 : 1;
                    //随机并行节点，选中行&有人员
                    foreach (var normalPerson in randomUserMembers)
                    {
                        // For entry 0 a row is checked only when its handler is marked Selected,
                        // replacing the check-all default.
                        if (isParallelActivity)
                        {
                            isCheck = normalPerson.Selected ? 1 : 0;
                        }
                        SetActivityName(activityId, row);
                        SetEntryRowValue(entity, row, nextHandlerField, postDct, needPostUserDct, normalPerson.ParticipantTypeText, normalPerson.Member, normalPerson.UserPost, isCheck);
                        row++;
                    }
                }
            }
            else
            {
                //只为有名称的人员创建行
                this.Model.BatchCreateNewEntryRow(CtrlKey_FEntity, model.AllUserMembers.Where(r => !string.IsNullOrEmpty(r.Member.Name)).Count());
                // Under Recalc a row starts from its member's Selected flag; for a non-parallel
                // countersign activity, users from OriginalUserIds are checked as well.
                List<NextPersonUserMember> normalUserMembers = model.AllUserMembers.Where(r => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(r.Member.Name)).ToList();
                if (normalUserMembers.Count > 0)
                {
                    List<string> originalActivityUserIds = GetOriginalActivityUserIds(Convert.ToInt32(activityId));
                    bool isCountersign = IsCountersign(activityId);
                    foreach (var normalPerson in normalUserMembers)
                    {
                        int isCheck = 0;
                        if (!nextHandlerControl) //人工审批时都不能打勾（T4101：订单从退回节点审批时，阶梯审批情况下，包含登录人员及前几审批节点中所有已选人员）
                        {
                            isCheck = normalPerson.Selected ? 1 : 0;
                            //如果不是并行节点,且是重新计算策略时,未选中的打开勾
                            if (!isParallelActivity)
                            {
                                if (isCountersign && originalActivityUserIds.Contains(normalPerson.Member.Id))
                                {
                                    isCheck = 1;
                                }
                            }
                        }

                        SetActivityName(activityId, row);
                        SetEntryRowValue(entity, row, nextHandlerField, postDct, needPostUserDct, normalPerson.ParticipantTypeText, normalPerson.Member, normalPerson.UserPost, isCheck);

                        row++;
                    }
                }
                // An activity without members still gets one row carrying its id and name, so the
                // node stays visible in the grid.
                if (model.AllUserMembers.Count == 0)
                {
                    this.Model.CreateNewEntryRow(CtrlKey_FEntity);
                    SetActivityName(activityId, row);
                    row++;
                }
            }
        }

        /// <summary>
        /// Fills FBasePost for the rows that SetEntryData queued, and refreshes the FEntity view on
        /// every exit path, early returns included.
        /// </summary>
        private void UpdatePostInfo(Entity entity, Dictionary<int, int> postDct, Dictionary<int, long> needPostUserDct)
        {
            var postControl = this.View.BillBusinessInfo.GetField(CtrlKey_FBasePost) as BaseDataField;
            int needPostUserCnt = needPostUserDct.Keys.Count;
            if (postDct.Keys.Count == 0 && needPostUserCnt == 0)
            {
                View.UpdateView(CtrlKey_FEntity);
                return;
            }
            // Users without a known post are resolved in one service call; after de-duplication by
            // UserIdComparer, the first row kept for each user gives the FPOSTID for every queued
            // row of that user.
            if (needPostUserCnt > 0)
            {
                //调用ConfigIntegration接口取得所有用户的主要岗位
                var queryResutls = Kingdee.BOS.Workflow.ServiceHelper.WorkflowParticipantServiceHelper.GetUserPostList(this.View.Context, needPostUserDct.Values.ToList());
                if (queryResutls != null && queryResutls.Count > 0)
                {
                    //组装结果
                    var dctResult = queryResutls.Distinct(new UserIdComparer()).ToDictionary(t => ((object)t["FUSERID"]).ToString());
                    foreach (var rowId in needPostUserDct.Keys)
                    {
                        var kv = needPostUserDct[rowId].ToString();
                        if (dctResult.Keys.Contains(kv))
                        {
                            postDct[rowId] = Convert.ToInt32(dctResult[kv]["FPOSTID"]);
                        }
                    }
                }
            }
            if (postDct.Keys.Count == 0)
            {
                View.UpdateView(CtrlKey_FEntity);
                return;
            }
            // Post records are loaded from WF_D_ParticipantPost with a filter chosen by the number
            // of distinct ids: one id as a parameter, up to 50 inlined in IN, and more through a
            // joined table-valued parameter. For example, rows mapped to 101, 101 and 205 query
            // FPOSTID in(101,205).
            var queryParemeter = new QueryBuilderParemeter();
            queryParemeter.FormId = "WF_D_ParticipantPost";
            var arrPostId = postDct.Values.Distinct().ToArray();
            if (arrPostId.Length == 1)
            {
                queryParemeter.FilterClauseWihtKey = "FPOSTID=@FPOSTID";
                queryParemeter.SqlParams.Add(new SqlParam("@FPOSTID", KDDbType.Int64,
                    arrPostId[0]));
            }
            else if (arrPostId.Length <= 50)
            {
                queryParemeter.FilterClauseWihtKey = "FPOSTID in(" + string.Join(",", arrPostId) + ")";
            }
            else
            {
                //若需要查询的人员较多时，优化处理参数过长的情况
                string sql = StringUtils.GetSqlWithCardinality(arrPostId.Length, "@PKValue", 1);
                var join = new ExtJoinTableDescription()
                {
                    TableName = sql,
                    TableNameAs = "sp",
                    FieldName = "FId",
                    ScourceKey = "FPOSTID"
                };
                queryParemeter.ExtJoinTables.Add(join);
                queryParemeter.SqlParams.Add(new SqlParam("@PKValue", KDDbType.udt_inttable,
                    arrPostId));
            }
            DynamicObject[] staDyns = BusinessDataServiceHelper.LoadFromCache(this.Context, postControl.RefFormDynamicObjectType, queryParemeter);
            if (staDyns == null)
            {
                View.UpdateView(CtrlKey_FEntity);
                return;
            }
            // Rows whose post id has no loaded record keep their post empty.
            var dctPost = staDyns.ToDictionary(p => (long)p["Id"]);
            foreach (var kvp in postDct)
            {
                if (dctPost.Keys.Contains(kvp.Value))
                {
                    var row = this.View.Model.GetEntityDataObject(entity, kvp.Key);
                    postControl.DynamicProperty.SetValueFast(row, dctPost[kvp.Value]);
                    postControl.RefIDDynamicProperty.SetValue(row, dctPost[kvp.Value]["Id"]);
                }
            }
            View.UpdateView(CtrlKey_FEntity);
        }

        /// <summary>
        /// Saves the grid into the models before it is rebuilt or returned. Under Random the
        /// checked rows become the model's ActHandlerList; under Recalc all rows become UserList,
        /// the checked rows become SelectUserList, and SetPersonModelData may record the model as
        /// the workflow reject target.
        /// </summary>
        protected void GetEntryData(int activityId, RejectPolicy policy)
        {
            int[] activityIds = activityId == 0 ? ParallelActivityIds : new int[] { activityId };
            foreach (var aId in activityIds)
            {
                // 并行路寻节点情况下如果 dictNextPerson 里面没有对应的节点，则不赋值并记录错误日志
                if (!dictNextPerson.ContainsKey(aId))
                {
                    LoggerWithContext.Error(Context, "WF.GetEntryData", string.Format("AcitivityId={0} not exists", aId));
                    continue;
                }
                List<UserMember> randomUserMembers = new List<UserMember>();
                List<UserMember> normalUserMembers = new List<UserMember>();
                if (policy == RejectPolicy.Random)
                {
                    // Here randomUserMembers receives every row and normalUserMembers only the
                    // checked ones, so ActHandlerList gets the checked handlers.
                    ReadEntryUserMembers(aId, randomUserMembers, normalUserMembers);
                    foreach (var m in m_NextPersonModelList.ModelList)
                    {
                        if (aId == m.ActivityId)
                        {
                            m.ActHandlerList = normalUserMembers;
                            break;
                        }
                    }
                }
                else
                {
                    ReadEntryUserMembers(aId, randomUserMembers, normalUserMembers);
                    SetNextPersonModelUserMembers(aId, randomUserMembers, normalUserMembers);
                }
            }
        }

        /// <summary>
        /// Entry point used by AfterCreateNewData; it builds the grid exactly as a node or policy
        /// change does.
        /// </summary>
        protected void InitEntryData(int activityId, RejectPolicy policy)
        {
            this.SetEntryData(activityId, policy);
        }

        /// <summary>
        /// <para>根据处理人的岗位进行过滤</para>
        /// 1.处理人只是一个，那个就根据那条数据按节点的配置进行过滤，如果只有一条记录则根据其当前节点的配置进行过滤； <br></br>
        /// 2.只有一个处理的时候岗位进行过滤； <br></br>
        /// 3.处理人有多个（并行节点或设置可指定处理人的节点），此时不过滤岗位，直接根据节点进行过滤； <br></br>
        /// 4.如果处理人都没有有岗位，则不限制岗位。
        /// </summary>
        protected string InitPostFilter()
        {
            // Gives an empty filter when the focused row has no handler. Otherwise it takes the
            // handler's posts for the current node from its configured participants, falls back to
            // all of the user's posts, and appends 0 so the list is never empty. For example,
            // posts 12 and 34 give " t0.FPOSTID in (12,34,0)".
            string filter = "";
            int row = View.Model.GetEntryCurrentRowIndex(CtrlKey_FEntity);//记录行备份
            var NextHandlerNode = (DynamicObject)View.Model.GetValue(CtrlKey_FNextHandler, row);
            if (NextHandlerNode != null && NextHandlerNode["Id"] != null)
            {
                var nextHandlerId = Convert.ToString(NextHandlerNode["Id"]);
                int activityId = GetActivityId();
                var postIds = GetReceiverPostIds(activityId);
                if (!postIds.TryGetValue(nextHandlerId, out List<int> postLists))
                {
                    postLists = GetUserPosts(nextHandlerId).Select(t => t.Key).ToList();
                }
                postLists.Add(0);
                filter = string.Format(" t0.FPOSTID in ({0})", string.Join(",", postLists));
            }
            return filter;
        }

        /// <summary>
        /// 校验输入的值
        /// </summary>
        protected bool Validate(int activityId, ref NextPersonModel rejectActivityModel, RejectPolicy policy)
        {
            // Returns false after naming the first matching node that lacks handlers for the
            // policy; otherwise returns true, with rejectActivityModel set to the last matching
            // model.
            string activityName = "";
            foreach (var m in m_NextPersonModelList.ModelList)
            {
                if (activityId == m.ActivityId)
                {
                    // Random needs actual handlers and Recalc needs selected users;
                    // rejectActivityModel stays null when the id matches no model, which the
                    // callers check.
                    if ((policy == RejectPolicy.Random && m.ActHandlerList.Count == 0)
                        || (policy == RejectPolicy.Recalc && m.SelectUserList.Count == 0))
                    {
                        activityName = m.ActivityName;
                        break;
                    }
                    else
                    {
                        rejectActivityModel = m;
                    }
                }
            }
            if (!string.IsNullOrWhiteSpace(activityName))
            {
                View.ShowMessage(string.Format(ResManager.LoadKDString("请选择节点“{0}”的处理人!", "002406030024404", SubSystemType.BOS), activityName));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Pushes a model's saved lists into the activity's collection before its rows are drawn,
        /// and leaves the collection as built on agree. Approval reloads members from UserList.
        /// Workflow under Random refreshes the actual handlers; otherwise it reloads members and
        /// selections, preferring RejectActivityModel when it belongs to this activity.
        /// </summary>
        protected virtual void UpdateActivityNextPersonCollection(int activityId)
        {
            if (this.isConsent)
            {
                return;
            }
            //更新提交模型
            if (processType == ProcessType.Approvalflow)
            {
                foreach (var m in m_NextPersonModelList.ModelList)
                {
                    if (activityId == m.ActivityId)
                    {
                        var userList = m.UserList;
                        dictNextPerson[activityId].InitUserMembers(m, userList);
                        break;
                    }
                }
                return;
            }
            else
            {
                // 不是非选中节点时选处理人
                if (IsActualHandler())
                {
                    foreach (var m in m_NextPersonModelList.ModelList)
                    {
                        if (activityId == m.ActivityId)
                        {
                            var actHandlerList = m.ActHandlerList;
                            dictNextPerson[activityId].UpdateActualHandlerList(m, actHandlerList);
                            break;
                        }
                    }
                }
                else
                {
                    if (RejectActivityModel != null && activityId == RejectActivityModel.ActivityId)
                    {
                        dictNextPerson[activityId].InitUserMembers(RejectActivityModel, RejectActivityModel.UserList);
                        dictNextPerson[activityId].UpdateSelectUserMembers(RejectActivityModel.SelectUserList);
                        return;
                    }
                    foreach (var m in m_NextPersonModelList.ModelList)
                    {
                        if (activityId == m.ActivityId)
                        {
                            var userList = m.UserList;
                            dictNextPerson[activityId].InitUserMembers(m, userList);
                            dictNextPerson[activityId].UpdateSelectUserMembers(m.SelectUserList);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only on a workflow reject does the model being saved become RejectActivityModel, which
        /// UpdateActivityNextPersonCollection then prefers when redrawing that activity.
        /// </summary>
        protected virtual void SetPersonModelData(NextPersonModel nextPersonModel)
        {
            if (!this.isConsent && this.processType == ProcessType.Workflow)
            {
                this.RejectActivityModel = nextPersonModel;
            }
        }

        /// <summary>
        /// True only on reject while FRadioGroup holds Random; it decides whether the grid shows
        /// actual handlers and whether rows are locked.
        /// </summary>
        protected virtual bool IsActualHandler()
        {
            //判断是否是获取实际处理人
            if (this.isConsent)
            {
                return false;
            }
            RejectPolicy rejectPolicy = this.GetRejectPolicy();
            if (rejectPolicy == RejectPolicy.Random)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Blank input returns default(T), which is null for the model types used here, without
        /// calling the serializer.
        /// </summary>
        private T GetDeserialize<T>(string str)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(str))
            {
                return default(T);
            }
            return WorkflowSerializer.Default.Deserialize<T>(str);
        }

        /// <summary>
        /// Builds FNextNode's items: with two or more parallel activities, one 0 entry stands for
        /// all of them and their own entries are left out. For example, models 3, 5 and 6 with
        /// parallel set {5,6} give items 0 and 3.
        /// </summary>
        private void InitComboFieldEditor()
        {
            List<EnumItem> enumItems = new List<EnumItem>();
            if (!ListUtils.IsEmpty(ParallelActivityIds) && ParallelActivityIds.Length > 1)
            {
                enumItems.Add(new EnumItem()
                {
                    EnumId = "0",
                    Value = "0",
                    Caption = new LocaleValue(ResManager.LoadKDString("并行节点多选", "00215573030042073", SubSystemType.BOS))
                });
            }
            foreach (var m in m_NextPersonModelList.ModelList)
            {
                if (ListUtils.IsEmpty(ParallelActivityIds) || ParallelActivityIds.Length <= 1 || !ParallelActivityIds.Contains(m.ActivityId))
                {
                    EnumItem item = new EnumItem()
                    {
                        Caption = m.ActivityName,
                        Value = m.ActivityId.ToString(),
                        EnumId = m.ActivityId.ToString()
                    };
                    enumItems.Add(item);
                }
            }
            ComboFieldEditor cbFNextNode = this.View.GetControl<ComboFieldEditor>(CtrlKey_FNextNode);
            cbFNextNode.SetComboItems(enumItems);
        }

        /// <summary>
        /// Creates one collection per model keyed by activity id, so a duplicate id in the list
        /// makes Dictionary.Add throw. Actual handlers come from the source list whenever it has a
        /// model for the same activity.
        /// </summary>
        private void InitNextPersonCollection()
        {
            this.dictNextPerson = new Dictionary<int, ActivityNextPersonCollection>();
            foreach (var nextPersonModel in m_NextPersonModelList.ModelList)
            {
                var actHandlerList = nextPersonModel.ActHandlerList;
                if (m_NextPersonModelListSource != null && m_NextPersonModelListSource.ModelList != null)
                {
                    var sourceModel = m_NextPersonModelListSource.ModelList.FirstOrDefault(m => m.ActivityId == nextPersonModel.ActivityId);
                    if (sourceModel != null)
                    {
                        actHandlerList = sourceModel.ActHandlerList;
                    }
                }
                var userList = nextPersonModel.UserList;
                var model = new ActivityNextPersonCollection(nextPersonModel, actHandlerList, userList);
                this.dictNextPerson.Add(nextPersonModel.ActivityId, model);
            }
        }

        /// <summary>
        /// 设置控件是否显示或可操作
        /// </summary>
        private void SetEnabled()
        {
            // Under Random every row's activity and handler cells are locked; otherwise only rows
            // whose handler is a configured member of the current node are locked, leaving added
            // handlers editable. On agree the participant type is locked the same way.
            int activityId = this.GetActivityId();
            bool isActHandler = this.IsActualHandler();
            View.GetBarItem(CtrlKey_FEntity, CtrlKey_tbAddParticipant)
                .Enabled = (!isActHandler && this.canAddParticipant);
            List<string> curActivityUserIds = GetCurrentActivityUserIds(activityId);
            int row = View.Model.GetEntryRowCount(CtrlKey_FEntity);
            Entity entity = View.BusinessInfo.GetEntity(CtrlKey_FEntity);
            for (int i = 0; i < row; i++)
            {
                DynamicObject dynan = View.Model.GetEntityDataObject(entity, i);
                string nextHandlerId = Convert.ToString(dynan[CtrlKey_FNextHandler + "_Id"]);
                bool enable = !isActHandler && !curActivityUserIds.Contains(nextHandlerId);
                View.StyleManager.SetEnabled("FActivityName", dynan,
                    "ActualHandler", enable);
                View.StyleManager.SetEnabled(CtrlKey_FNextHandler, dynan,
                    "ActualHandler", enable);
                if (this.isConsent)
                {
                    View.StyleManager.SetEnabled(CtrlKey_FParticipantType, dynan,
                        "ActualHandler", enable);
                }
            }
            // On an approval reject, a countersign node forces Recalc into the radio group and
            // disables it.
            if (!this.isConsent && processType == ProcessType.Approvalflow)
            {
                bool isCountersign = IsCountersign(activityId);
                if (isCountersign)
                {
                    View.Model.SetValue(CtrlKey_FRadioGroup, (int)RejectPolicy.Recalc);
                }
                //加签时不允许选择策略(需求文档）
                View.GetControl(CtrlKey_FRadioGroup).Enabled = !isCountersign;
            }
        }

        /// <summary>
        /// Compares the id's decimal text with the split entries, so an entry with surrounding
        /// spaces does not match.
        /// </summary>
        protected bool IsCountersign(int activityId)
        {
            string id = activityId.ToString();
            return !ListUtils.IsEmpty(this.countersignActivityIds)
                        && this.countersignActivityIds.Contains(id) ? true : false;
        }

        /// <summary>
        /// Maps each configured user of the activity to its allowed post ids. Post, Staff and
        /// ReportLine participants contribute their own non-zero PostId; users present only through
        /// other types get all of their posts. For example, u1 as Post with PostId 7 and also as
        /// Role gives u1 -&gt; [7].
        /// </summary>
        private Dictionary<string, List<int>> GetReceiverPostIds(int activityId)
        {
            Dictionary<string, List<int>> dct = new Dictionary<string, List<int>>();
            //过来用户所有的岗位
            var UserMemberList = GetNextPersonModelUserMembers(activityId);
            List<UserMember> postCtl = new List<UserMember>();
            foreach (var user in UserMemberList)
            {
                if (IsPostCtrlParticipantType(user.ParticipantType))
                {
                    if (!dct.TryGetValue(user.Id, out List<int> postList))
                    {
                        postList = new List<int>();
                        dct.Add(user.Id, postList);
                    }
                    if (user.PostId != 0)
                    {
                        postList.Add(user.PostId);
                    }
                }
                else
                {
                    postCtl.Add(user);
                }
            }
            // Runs after the post-controlled pass, so a user who already has explicit posts is not
            // widened to all of them.
            foreach (var user in postCtl)
            {
                if (!dct.TryGetValue(user.Id, out List<int> postList))
                {
                    postList = new List<int>();
                    dct.Add(user.Id, postList);
                    var posts = GetUserPosts(user.Id);
                    foreach (var post in posts)
                    {
                        postList.Add(post.Key);
                    }
                }
            }
            return dct;
        }

        /// <summary>
        /// Participant types whose UserMember carries its own PostId used for post filtering.
        /// </summary>
        private bool IsPostCtrlParticipantType(string participantType)
        {
            switch (participantType)
            {
                case "Post":
                case "Staff":
                case "ReportLine":
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 从下一个人员集合中取得用户集合
        /// </summary>
        private List<UserMember> GetNextPersonModelUserMembers(int activityId)
        {
            // Returns the matching model's own UserList instance, or an empty list when no model
            // has that activity.
            var apv = new List<UserMember>();
            foreach (var m in m_NextPersonModelList.ModelList)
            {
                if (activityId == m.ActivityId)
                {
                    apv = m.UserList;
                    break;
                }
            }
            return apv;
        }

        /// <summary>
        /// 修改下一个人员集合的处理人集合与选择的单据体行集合
        /// </summary>
        /// <param name="activityId">根据活动编码修改</param>
        /// <param name="userMemberList">需要修改的处理人集合</param>
        /// <param name="selectMemberList">需要修改的选择的单据体行集合</param>
        private void SetNextPersonModelUserMembers(int activityId, List<UserMember> userMemberList, List<UserMember> selectMemberList)
        {
            // Replaces the first matching model's lists; SetPersonModelData runs first, so a
            // workflow reject target refers to this same model object.
            foreach (var m in m_NextPersonModelList.ModelList)
            {
                if (activityId == m.ActivityId)
                {
                    SetPersonModelData(m);
                    m.UserList = userMemberList;
                    m.SelectUserList = selectMemberList;
                    break;
                }
            }
        }

        /// <summary>
        /// 对单据行集合赋值
        /// </summary>
        /// <param name="entity">单据体实体对象</param>
        /// <param name="row">需要赋值的行</param>
        /// <param name="nextHandlerField">下一操作人字段</param>
        /// <param name="postDct">岗位字段</param>
        /// <param name="needPostUserDct">需要查询岗位的用户</param>
        /// <param name="userMember">提供赋值的值</param>
        /// <param name="listPostIds">提供岗位赋值的值</param>
        private void SetEntryRowValue(Entity entity, int row, BaseDataField nextHandlerField, Dictionary<int, int> postDct, Dictionary<int, long> needPostUserDct, string policyDisplayName, UserMember userMember, List<int> listPostIds, int isCheck)
        {
            // The handler is written straight into the row's reference and id properties, as an
            // object holding only Id and Name. For the post, a member PostId wins, then the first
            // non-zero id in listPostIds (0 if none), and otherwise the row is queued for a
            // lookup. For example, PostId 0 with list [0, 8] records post 8.
            View.Model.SetValue(CtrlKey_FCheckBox, isCheck, row);
            View.Model.SetValue(CtrlKey_FParticipantType, policyDisplayName, row);
            var dyn = this.View.Model.GetEntityDataObject(entity, row);
            DynamicObject itemObj = new DynamicObject(nextHandlerField.RefFormDynamicObjectType);
            itemObj["Id"] = userMember.Id;
            itemObj["Name"] = userMember.Name;
            nextHandlerField.DynamicProperty.SetValueFast(dyn, itemObj);
            nextHandlerField.RefIDDynamicProperty.SetValue(dyn, userMember.Id);
            if (userMember.PostId == 0)
            {
                if (listPostIds.Count > 0)
                {
                    int postId = 0;
                    foreach (int id in listPostIds)
                    {
                        if (id != 0)
                        {
                            postId = id;
                            break;
                        }
                    }
                    postDct[row] = postId;
                }
                else
                {
                    needPostUserDct[row] = Convert.ToInt64(userMember.Id);
                }
            }
            else
            {
                postDct[row] = userMember.PostId;
            }
        }

        /// <summary>
        /// 读取单据体里所有的行，并解析存储到集合里：userMemberList、selectMemberList
        /// </summary>
        /// <param name="activityId">读取的活动编码</param>
        /// <param name="userMemberList">读取的处理人列表</param>
        /// <param name="selectMemberList">读取的勾选处理人列表</param>
        private void ReadEntryUserMembers(int activityId, List<UserMember> userMemberList, List<UserMember> selectMemberList)
        {
            // Reads rows of this activity plus rows whose ActivityId is 0. A handler with no
            // participant definition becomes one member with an empty type; otherwise it becomes
            // one member per definition, each with the row's post and each added to the selected
            // list when the row is checked. So a checked row defined as both Role and Post adds
            // two members to both lists.
            var entity = this.View.BusinessInfo.GetEntity(CtrlKey_FEntity);
            //并行节点时现在单据体中已经按活动编码进行过滤
            List<DynamicObject> enttyCol = this.View.Model.GetEntityDataObject(entity)
                .Where(m => Kingdee.BOS.Util.ObjectUtils.Object2Int(m["ActivityId"]) == activityId
                || Kingdee.BOS.Util.ObjectUtils.Object2Int(m["ActivityId"]) == 0).ToList();

            foreach (DynamicObject curEntryRow in enttyCol)
            {
                DynamicObject nexthandler = (DynamicObject)curEntryRow[CtrlKey_FNextHandler];
                if (nexthandler != null)
                {
                    string userId = Convert.ToString(nexthandler["Id"]);
                    List<IMember> types = GetParticipantTypeByNextPersonUserMember(activityId, userId);
                    if (types.Count == 0)
                    {
                        //没有环节权限时
                        UserMember um = new UserMember
                        {
                            Id = userId,
                            Name = Convert.ToString(nexthandler["Name"]),
                            ParticipantType = "",
                        };
                        var postEntity = (DynamicObject)curEntryRow[CtrlKey_FBasePost];
                        if (postEntity != null)
                        {
                            um.PostId = Convert.ToInt32(postEntity["Id"]);
                        }
                        userMemberList.Add(um);
                        int isCheck = Convert.ToInt32(curEntryRow[CtrlKey_FCheckBox]);
                        if (isCheck == 1)
                        {
                            selectMemberList.Add(um);
                        }
                    }
                    else
                    {
                        foreach (var item in types)
                        {
                            UserMember um = new UserMember
                            {
                                Id = userId,
                                Name = Convert.ToString(nexthandler["Name"]),
                                ParticipantType = GetParticipantTypeId(item)
                            };
                            var postEntity = (DynamicObject)curEntryRow[CtrlKey_FBasePost];
                            if (postEntity != null)
                            {
                                um.PostId = Convert.ToInt32(postEntity["Id"]);
                            }
                            userMemberList.Add(um);
                            int isCheck = Convert.ToInt32(curEntryRow[CtrlKey_FCheckBox]);
                            if (isCheck == 1)
                            {
                                selectMemberList.Add(um);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Under Random it searches the actual handlers by exact id, and otherwise all members
        /// ignoring case; with no match it returns a new empty list.
        /// </summary>
        private List<IMember> GetParticipantTypeByNextPersonUserMember(int activityId, string userMemberId)
        {
            var ret = new List<IMember>();
            if (IsActualHandler())
            {
                foreach (var m in this.dictNextPerson[activityId].ActualHandlerList)
                {
                    if (m.Member.Id == userMemberId)
                    {
                        return m.ParticipantsDefinition;
                    }
                }
            }
            else
            {
                var nexpm = this.dictNextPerson[activityId].AllUserMembers;
                if (!ListUtils.IsEmpty(nexpm))
                {
                    NextPersonUserMember userMember = this.dictNextPerson[activityId].AllUserMembers.FirstOrDefault(m => StringUtils.EqualsIgnoreCase(m.Member.Id, userMemberId));
                    if (userMember != null)
                    {
                        return userMember.ParticipantsDefinition;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Results are cached per user id, including a null when the service returns none.
        /// </summary>
        private List<KeyValuePair<int, string>> GetUserPosts(string id)
        {
            if (!dictUserPost.TryGetValue(id, out List<KeyValuePair<int, string>> postList))
            {
                postList = Kingdee.BOS.Workflow.ServiceHelper.WorkflowParticipantServiceHelper.GetUserPostList(View.Context, Convert.ToInt64(id))?.ToList();
                dictUserPost.Add(id, postList);
            }
            return postList;
        }

        /// <summary>
        /// Maps a member's runtime type to the participant type name stored on UserMember, tested
        /// in this order; any other type gives an empty string.
        /// </summary>
        private static string GetParticipantTypeId(IMember member)
        {
            if (member is UserMember)
            {
                return "User";
            }
            if (member is Kingdee.BOS.Workflow.Models.Members.RoleMember)
            {
                return "Role";
            }
            if (member is Kingdee.BOS.Workflow.Models.Members.StaffMember)
            {
                return "Staff";
            }
            if (member is Kingdee.BOS.Workflow.Models.Members.PostMemeber)
            {
                return "Post";
            }
            if (member is Kingdee.BOS.Workflow.Models.Members.DepartmentMemeber)
            {
                return "Department";
            }
            if (member is Kingdee.BOS.Workflow.Models.Members.ReportLineMemeber)
            {
                return "ReportLine";
            }
            if (member is Kingdee.BOS.Workflow.Models.Members.VariableMember)
            {
                return "Variable";
            }
            return "";
        }

        /// <summary>
        /// 修改活动名称
        /// </summary>
        /// <param name="activityId">活动编码</param>
        /// <param name="row">需要修改的行</param>
        private void SetActivityName(int activityId, int row)
        {
            // Writes the id and the matching model's name, or an empty name when no model has that
            // activity.
            this.Model.SetValue("FActivityId", activityId, row);
            NextPersonModel nextPersonModel = m_NextPersonModelList.ModelList.FirstOrDefault(m => m.ActivityId == activityId);
            this.Model.SetValue("FActivityName", nextPersonModel == null ? string.Empty : nextPersonModel.ActivityName, row);
        }


        /// <summary>
        /// 流程定义
        /// </summary>
        private Process ProcessDefine
        {
            // The session entry is read once and then removed from the parent's session, so later
            // reads only see the value cached here; while it is absent, each read checks the
            // session again.
            get
            {
                if (_processDefine == null
                    && View.ParentFormView != null
                    && View.ParentFormView.Session != null
                    && View.ParentFormView.Session.ContainsKey("ProcessSessionKey"))
                {
                    _processDefine = View.ParentFormView.Session["ProcessSessionKey"] as Process;
                    View.ParentFormView.Session["ProcessSessionKey"] = null;
                    View.ParentFormView.Session.Remove("ProcessSessionKey");
                }
                return _processDefine;
            }
        }

        protected int[] ParallelActivityIds
        {
            // Computed once: the array is empty when there is no process definition, when the
            // current activity is not found, or when it is not a ParallelGateWayFork; otherwise it
            // holds the distinct source ids of all lines that target the current activity. The
            // setter replaces the cached array, as OnInitialize does on an approval agree with
            // several candidates.
            get
            {
                if (_parallelActivityIds == null)
                {
                    _parallelActivityIds = new int[0];
                    if (ProcessDefine == null)
                    {
                        return _parallelActivityIds;
                    }
                    var currentActivity = ProcessDefine.Activities.FirstOrDefault(m => m.ActivityId == currentActivityId);
                    if (currentActivity == null)
                    {
                        return _parallelActivityIds;
                    }
                    if (currentActivity.InModel != ActivityInModel.ParallelGateWayFork)
                    {
                        return _parallelActivityIds;
                    }
                    _parallelActivityIds = ProcessDefine.Lines.Where(m => m.TargetId == currentActivityId
                    && m.SourceId.HasValue).Select(m => m.SourceId.Value).Distinct().ToArray();
                }
                return _parallelActivityIds;
            }
            set { _parallelActivityIds = value; }
        }


    }

}
