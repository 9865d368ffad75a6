/*
 * Builds, for one approval assignment, the steps its handler can send the work to next on approval
 * and back to on rejection, and works out who would handle each of them. The constructor resolves
 * the activity instance and the current step definition from the assignment id, then asks the
 * workflow service for the next states. Approval and manual-operation steps become
 * SpecifyNextList, and a chain of jumpable steps after the current one becomes
 * JumpActivityModelList. Rejection targets come from the instance's back-activity list. The
 * private dictionaries keep each step's Activity definition by id, so SetNextHandler can resolve
 * participants for each model before the Get*NextHandler methods turn the chosen models into
 * activity-id-to-user maps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Workflow;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.ActionEvents;
using Kingdee.BOS.Workflow.Extends.Elements;
using Kingdee.BOS.ApprovalFlow.Elements;
using Kingdee.BOS.Business.PlugIn;
namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 审批处理实例下一步处理人包装器
    /// </summary>
    internal class NextHandleApWrapper : NextHandleBaseWrapper
    {
        /// <summary>
        /// 指定的下一步处理人列表
        /// </summary>
        public NextPersonModelList SpecifyNextList { get; set; }

        /// <summary>
        /// 跳转步骤模型
        /// </summary>
        public NextPersonModel JumpActivityModel { get; set; }

        /// <summary>
        /// 跳转步骤模型列表
        /// </summary>
        public NextPersonModelList JumpActivityModelList { get; set; }

        /// <summary>
        /// 可以马上驳回至发起人的会签节点Id
        /// </summary>
        public List<int> RejectCountersignActivityIds { get; private set; }

        /// <summary>
        /// Approval or manual-operation steps found by GetNextAct, keyed by activity id.
        /// InitSpecifyNextList replaces this initial instance; SetNextHandler reads it on approval.
        /// </summary>
        private Dictionary<int, Activity> _dictNextActivitys = new Dictionary<int, Activity>();
        /// <summary>
        /// Filled only when GetNextAct finds exactly one next step whose status is AlreadyExists;
        /// it stays empty in every other case.
        /// </summary>
        private Dictionary<int, Activity> _dictJumpActivitys = new Dictionary<int, Activity>();
        /// <summary>
        /// Filled with Add in InitRejectActList, so a back-activity list that repeats an activity
        /// id throws ArgumentException during construction.
        /// </summary>
        private Dictionary<int, Activity> _dictRejectactivitys = new Dictionary<int, Activity>();


        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="assignId"></param>
        /// <param name="ctx"></param>
        /// <param name="assign"></param>
        public NextHandleApWrapper(string assignId, Context ctx, ApprovalAssign assign)
        {
            // The countersign id lists must exist before InitParameter runs, because
            // NewNextPersonModel and InitRejectActList append to them.
            this.AssignId = assignId;
            this.Context = ctx;
            this.NextCountersignActivityIds = new List<int>();
            this.RejectCountersignActivityIds = new List<int>();
            this.CanSpecifyNextHandle = true;
            // The assignment is stored before InitParameter, and the same object is handed on to
            // GetNextAct for its reject-return and post variables.
            ApprovalAssign = assign;

            //初始化下一步
            InitParameter(assign);
        }

        /// <summary>
        /// 初始化下一步处理人包装器相关参数
        /// </summary>
        private void InitParameter(ApprovalAssign assign)
        {
            // The instance id must be resolved first: GetNextAct builds its next-state query from
            // it and InitRejectActList loads the back activities with it.
            this.ActivityInstanceID = AssignmentServiceHelper.GetActInstIdByAssignId(this.Context, this.AssignId);
            bool isSystemAssignmentType;
            // ActivityDefine is the current step's definition and is where GetCanJumpActivities
            // starts walking. The out flag is not used afterwards.
            ActivityDefine = AssignmentServiceHelper.GetActDefineByAssignId(this.Context, this.AssignId, out isSystemAssignmentType);
            // The next list is built before the reject list. Both only append to their own
            // countersign id list, so neither step depends on the other's output.
            InitSpecifyNextList(assign);
            InitRejectActList();
        }

        /// <summary>
        /// 初始化指定下一步处理人列表相关参数
        /// </summary>
        private void InitSpecifyNextList(ApprovalAssign assign)
        {
            // GetNextAct returns the next steps and, through the ref argument, may rebuild the
            // jump dictionary as a side effect.
            this._dictNextActivitys = GetNextAct(assign, ref _dictJumpActivitys);

            this.SpecifyNextList = new NextPersonModelList();
            NextPersonModel nextPersonModel;
            // A step without an ApprovalAction gets a null model and is skipped here, but it stays
            // in _dictNextActivitys.
            foreach (var item in this._dictNextActivitys.Values)
            {
                nextPersonModel = NewNextPersonModel(item);
                if (nextPersonModel != null)
                {
                    SpecifyNextList.ModelList.Add(nextPersonModel);
                }
            }

            this.JumpActivityModelList = new NextPersonModelList();
            NextPersonModel nextPersonJumpModel;
            // Jump steps get models the same way as next steps. An empty jump dictionary leaves
            // JumpActivityModelList empty but not null, which SetNextHandler relies on.
            foreach (var item in this._dictJumpActivitys)
            {
                nextPersonJumpModel = NewNextPersonModel(item.Value);
                if (nextPersonJumpModel != null)
                {
                    JumpActivityModelList.ModelList.Add(nextPersonJumpModel);
                }
            }
        }

        private Dictionary<int, Activity> GetNextAct(ApprovalAssign assign, ref Dictionary<int, Activity> dctJumpActivitys)
        {
            // Queries the next states of the current activity instance. ProcessDefine is set from
            // the result, and only approval and manual-operation steps are kept. When exactly one
            // step remains and its status is AlreadyExists, the jump dictionary is rebuilt.
            Dictionary<int, Activity> resultActivitys = new Dictionary<int, Activity>();
            GetNextStateArgs getNextStateArgs = new GetNextStateArgs(this.ActivityInstanceID, null);
            Dictionary<string, string> customerVariables = new Dictionary<string, string>();
            getNextStateArgs.SetCustomerVariables(customerVariables);
            // A positive RejectReturnAct is passed to the next-state query as the
            // KeyRejectReturnAct variable. Zero or negative values add nothing.
            if (assign != null && assign.RejectReturnAct > 0)
            {
                customerVariables.Add("KeyRejectReturnAct", assign.RejectReturnAct.ToString());
            }
            if (assign != null && !string.IsNullOrWhiteSpace(assign.AssignId))
            {
                // Posts whose key also appears in GetFirstPost() are moved to the front. OrderBy
                // on a bool puts false first and keeps the original order inside each group.
                // Example: posts [A, B, C] with only C in the first posts gives [C, A, B], so
                // KeyPreCurrentPostId becomes C's key.
                var posts = ParticipantHelper.GetValidPosts(this.Context, assign.AssignId);
                var firstPosts = GetFirstPost();
                posts = posts.OrderBy(p => !firstPosts.Any(fp => fp.Key == p.Key)).ToList();
                if (posts != null && posts.Count > 0)
                {
                    customerVariables.Add("KeyPreCurrentPostId", posts[0].Key.ToString());
                }
            }

            // ProcessDefine must be set here, before GetCanJumpActivities, which reads its Lines
            // and Activities.
            var result = BOSWorkflowServiceHelper.GetNextState(Context, getNextStateArgs);
            ProcessDefine = result.Process;
            var actList = result.NextActivities;
            // If the service returns no next activities, the jump dictionary is left untouched and
            // an empty result is returned.
            if (actList == null || actList.Count == 0)
            {
                return resultActivitys;
            }

            foreach (var item in actList)
            {
                // A later activity with the same id overwrites an earlier one instead of throwing.
                if (item is ApprovalActivity || item is ManualOperationActivity)
                {
                    resultActivitys[item.ActivityId] = item;
                }
            }

            // Jump steps are only looked for when exactly one next step remains. With zero or
            // several steps, the method returns without touching the jump dictionary.
            if (resultActivitys.Count != 1)
            {
                return resultActivitys;
            }

            var activity = resultActivitys.ElementAt(0).Value;

            // mr starts at 0 and TryGetValue also sets it to the default when the step has no
            // status entry. Only AlreadyExists starts the jump search.
            MapStateResult mr = 0;
            result.NextActivitieStatus.TryGetValue(activity.ActivityId, out mr);
            switch (mr)
            {
                case MapStateResult.AlreadyExists:
                    var stocks = new List<int>();
                    // The walk starts from the current step's definition, not from the found next
                    // step, with an empty visited list and depth 0.
                    var resList = GetCanJumpActivities(this.ActivityDefine, stocks, 0);
                    // Cleared before refilling, so only this walk's results remain.
                    dctJumpActivitys.Clear();
                    foreach (var item in resList)
                    {
                        dctJumpActivitys[item.ActivityId] = item;
                    }
                    break;
            }

            return resultActivitys;
        }

        private List<Activity> GetCanJumpActivities(Activity activity, List<int> activityIdsStock, int depth)
        {
            // Follows the chain of steps forward from activity while each step has exactly one
            // outgoing line. Every target that has an interactive action event is collected. The
            // walk stops at a final approval step, an approval step that cannot be jumped, a
            // manual-operation step, a merge point, a revisited step or a missing step. Example:
            // A→B→C, where B is a jumpable approval step with one incoming line and C cannot be
            // jumped, and both are interactive. The walk collects B, recurses from B, adds C and
            // stops there, giving [B, C].
            List<Activity> list = new List<Activity>();
            List<int> tempTargetList = new List<int>();
            foreach (var item in this.ProcessDefine.Lines)
            {
                if (item.SourceId == activity.ActivityId)
                {
                    // Lines without a target are ignored, so they do not count toward the
                    // single-exit rule.
                    if (item.TargetId.HasValue)
                    {
                        tempTargetList.Add(Convert.ToInt32(item.TargetId));
                    }
                }
            }

            //  人工节点只有一个下一步
            if (tempTargetList.Count != 1)
            {
                return list;
            }


            var targetId = tempTargetList[0];
            // activityIdsStock is shared by the whole recursion, so reaching a target that was
            // already visited ends the walk and loops in the line graph cannot recurse forever.
            if (activityIdsStock.Contains(targetId))
            {
                return list;
            }
            activityIdsStock.Add(targetId);

            var targetActivity = this.ProcessDefine.Activities.FirstOrDefault(t => t.ActivityId == targetId);
            if (targetActivity == null)
            {
                return list;
            }

            ActionEvent interactiveActionEvent = null;

            // The target is collected before the stop checks below, so a step that ends the walk
            // is still returned when it is interactive.
            if (WorkflowAttributeHelper.HasInteractiveActionEvent(targetActivity, out interactiveActionEvent))
            {
                list.Add(targetActivity);
            }

            if (targetActivity is FinalApprovalActivity)
            {
                return list;
            }

            // Activities that are neither approval nor manual-operation steps, for example a step
            // with no participants, are passed through and the walk continues.
            if (targetActivity is ApprovalActivity)
            {
                if (!((ApprovalActivity)targetActivity).CanJump)
                {
                    return list;
                }
            }
            else if (targetActivity is ManualOperationActivity)
            {
                return list;
            }

            var preList = new List<int>();
            foreach (var item in this.ProcessDefine.Lines)
            {
                if (item.TargetId == targetActivity.ActivityId)
                {
                    if (item.SourceId.HasValue)
                    {
                        preList.Add(Convert.ToInt32(item.SourceId));
                    }
                }
            }

            // A target with more than one incoming line is a merge point, and the walk does not go
            // beyond it.
            if (preList.Count > 1)
            {
                return list;
            }


            // The recursive call runs through RecursionLimitUtils.Run, with depth passed by
            // reference and 100 as the limit argument.
            var childList = Kingdee.BOS.Util.RecursionLimitUtils.Run(
                ref depth,
                100,
                () =>
                {
                    return GetCanJumpActivities(targetActivity, activityIdsStock, depth);
                },
                null,
                null);

            list.AddRange(childList);

            return list;
        }

        /// <summary>
        /// 初始化下一步处理人模型
        /// </summary>
        /// <param name="act"></param>
        /// <returns></returns>
        private NextPersonModel NewNextPersonModel(Activity act)
        {
            // Builds a model holding the step's id, name and first participant scheme type. The
            // countersign id is recorded before the ApprovalAction check, so a step whose model is
            // discarded can still appear in NextCountersignActivityIds.
            NextPersonModel model = new NextPersonModel();
            model.ActivityId = act.ActivityId;
            model.ActivityName = act.DisplayName;
            SetCountersignActivityId(act, NextCountersignActivityIds);

            // Only the first ApprovalAction among the action events is used. A step with none
            // returns null, and the callers drop it.
            ApprovalAction approvalAction = act.ActionEvents.FirstOrDefault(p => p is ApprovalAction) as ApprovalAction;
            if (approvalAction == null)
            {
                return null;
            }

            // Only the first participant decides the scheme type. With no participants, the model
            // keeps its default value.
            var participants = approvalAction.Participants.GetConstValue<IEnumerable<ActionParticipant>>().ToArray();
            if (participants.Length > 0)
            {
                model.ApprovalParticipantSchemeType = participants[0].SchemeType;
            }

            InitModelPolicy(model, approvalAction);

            return model;
        }

        /// <summary>
        /// 初始化下一步处理人模型策略
        /// </summary>
        /// <param name="model"></param>
        /// <param name="approvalAction"></param>
        private void InitModelPolicy(NextPersonModel model, ApprovalAction approvalAction)
        {

        }

        /// <summary>
        /// 初始化驳回处理人模型
        /// </summary>
        private void InitRejectActList()
        {
            // Each back-activity entry is always recorded in _dictRejectactivitys and checked for
            // countersign. A model is added to RejectPersonModelList only when the entry's
            // definition has an ApprovalAction.
            this.RejectPersonModelList = new NextPersonModelList();
            var rejectModelList = ProcManageServiceHelper.GetBackActInstList(this.Context, this.ActivityInstanceID);
            foreach (var model in rejectModelList)
            {
                this._dictRejectactivitys.Add(model.ActivityId, model.ActivityDefine);
                SetCountersignActivityId(model.ActivityDefine, RejectCountersignActivityIds);

                NextPersonModel item = new NextPersonModel();
                // ActHandlerList keeps the user list returned with the back-activity entry.
                // GetRejectNextHandler falls back to it under the Default reject policy.
                item.ActHandlerList = model.UserList;
                item.ActivityId = model.ActivityId;
                item.ActivityInst = model.ActInstId;
                item.ActivityName = model.ActivityDefine.DisplayName;

                ApprovalAction approvalAction = model.ActivityDefine.ActionEvents.FirstOrDefault(p => p is ApprovalAction) as ApprovalAction;
                if (approvalAction != null)
                {
                    var participants = approvalAction.Participants.GetConstValue<IEnumerable<ActionParticipant>>().ToArray();
                    if (participants.Length > 0)
                    {
                        item.ApprovalParticipantSchemeType = participants[0].SchemeType;
                    }

                    InitModelPolicy(item, approvalAction);
                    // Only the entry with activity id 1 gets its user and selection lists filled
                    // here from the entry's users. The other reject models get them later from
                    // SetNextHandler.
                    if (model.ActivityId == 1)
                    {
                        item.UserList = model.UserList;
                        item.SelectUserList = model.UserList;
                    }

                    RejectPersonModelList.ModelList.Add(item);
                }
            }
        }

        private void SetCountersignActivityId(Activity act, List<int> activityIds)
        {
            // A step counts as countersign only when it is an approval or manual-operation step
            // and the first vote rule of its first action event has IsCountersign set. A null or
            // empty vote-rule list adds nothing.
            if (act is ApprovalActivity || act is ManualOperationActivity)
            {
                var approvalAction = act.ActionEvents[0] as ApprovalAction;
                if (approvalAction.VoteRule != null)
                {
                    var vls = approvalAction.VoteRule.GetConstValue<IEnumerable<Kingdee.BOS.Workflow.Assignment.VoteRule>>();
                    if (vls != null && vls.Count() > 0)
                    {
                        var vl = vls.ElementAt(0);
                        if (vl.IsCountersign)
                        {
                            activityIds.Add(act.ActivityId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 是否允许指定下一步处理人
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool CanSpecifyNext(out string msg)
        {
            // Returns false, with a localized message, when no next step produced a model.
            // Otherwise it returns true with an empty message.
            msg = "";
            bool result = true;
            if (this.SpecifyNextList.ModelList.Count == 0)
            {
                result = false;
                msg = ResManager.LoadKDString("找不到可以指定的审批节点，不能指定下一步处理人！", "002523030015922", Kingdee.BOS.Resource.SubSystemType.WORKFLOW);
            }

            return result;
        }

        /// <summary>
        /// 是否允许驳回
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool CanReject(out string msg)
        {
            // Returns false, with a localized message, when the back-activity list gave no models.
            // Otherwise it returns true with an empty message.
            msg = "";
            bool result = true;
            if (this.RejectPersonModelList.ModelList.Count == 0)
            {
                result = false;
                msg = ResManager.LoadKDString("当前节点为第一个审批节点，没有可驳回的节点！", "002523030015925", Kingdee.BOS.Resource.SubSystemType.WORKFLOW);
            }

            return result;
        }

        /// <summary>
        /// 获取同意状态下的指定下一步处理人
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, List<Kingdee.BOS.WorkflowMember.UserMember>> GetConsentNextHandler(bool getEmptyList = false)
        {
            // A chosen JumpActivityModel replaces the whole SpecifyNextList; the two are never
            // combined. Models with an empty selection are skipped unless getEmptyList is true.
            // Example: next steps 5 (selected [u1]) and 6 (selected []) give {5:[u1]}, or {5:[u1],
            // 6:[]} with getEmptyList. Two models with the same activity id make Add throw.
            Dictionary<int, List<Kingdee.BOS.WorkflowMember.UserMember>> nextHanders = new Dictionary<int, List<Kingdee.BOS.WorkflowMember.UserMember>>();
            List<NextPersonModel> personList = new List<NextPersonModel>();
            if (JumpActivityModel != null)
            {
                personList.Add(JumpActivityModel);
            }
            else if (SpecifyNextList != null)
            {
                personList.AddRange(SpecifyNextList.ModelList);
            }

            foreach (NextPersonModel personItem in personList)
            {
                if (getEmptyList || !personItem.SelectUserList.IsEmpty())
                {
                    nextHanders.Add(personItem.ActivityId, personItem.SelectUserList);
                }
            }

            return nextHanders;
        }

        /// <summary>
        /// 获取驳回状态下的指定下一步处理人，如果有多驳回至第一审批人多处理人默认潜入所有处理人
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, List<Kingdee.BOS.WorkflowMember.UserMember>> GetRejectNextHandler()
        {
            // Returns at most one entry, and returns an empty map while RejectActivityModel is
            // null. Under the Default policy an empty selection falls back to ActHandlerList.
            // Under any other policy only a non-empty selection is returned.
            Dictionary<int, List<Kingdee.BOS.WorkflowMember.UserMember>> nextHanders = new Dictionary<int, List<Kingdee.BOS.WorkflowMember.UserMember>>();

            if (this.RejectActivityModel != null)
            {
                if (RejectActivityModel.RejectPolicy == Models.ApprovalAssignment.RejectPolicy.Default)
                {
                    if (this.RejectActivityModel.SelectUserList.IsEmpty())
                    {
                        nextHanders.Add(RejectActivityModel.ActivityId, RejectActivityModel.ActHandlerList);
                    }
                    else
                    {
                        nextHanders.Add(RejectActivityModel.ActivityId, RejectActivityModel.SelectUserList);
                    }
                }
                else if (!this.RejectActivityModel.SelectUserList.IsEmpty())
                {
                    nextHanders.Add(RejectActivityModel.ActivityId, RejectActivityModel.SelectUserList);
                }
            }
            return nextHanders;
        }

        public Dictionary<int, List<Kingdee.BOS.WorkflowMember.UserMember>> GetRejectPolicyNextHandler()
        {
            // Priority is reversed compared with GetRejectNextHandler. Under the Default policy a
            // non-empty ActHandlerList wins over the selection. Example: Default with handlers
            // [u1] and selection [u2] returns [u1] here, but [u2] from GetRejectNextHandler.
            Dictionary<int, List<Kingdee.BOS.WorkflowMember.UserMember>> nextHanders = new Dictionary<int, List<Kingdee.BOS.WorkflowMember.UserMember>>();

            if (this.RejectActivityModel != null)
            {
                if (RejectActivityModel.RejectPolicy == Models.ApprovalAssignment.RejectPolicy.Default &&
                    !RejectActivityModel.ActHandlerList.IsEmpty())
                {
                    nextHanders.Add(RejectActivityModel.ActivityId, RejectActivityModel.ActHandlerList);
                }
                else if (!RejectActivityModel.SelectUserList.IsEmpty())
                {
                    nextHanders.Add(RejectActivityModel.ActivityId, RejectActivityModel.SelectUserList);
                }
            }
            return nextHanders;
        }

        /// <summary>
        /// 设置下一步处理人
        /// </summary>
        public void SetNextHandler(ApprovalAssignResult approvalResult, Dictionary<string, string> variables, int postId, Dictionary<string, string> customerVariables = null)
        {
            // For results other than Approval and Reject, both the dictionary and the list stay
            // empty, so nothing is resolved. The Reject branch reads
            // RejectActivityModel.ActivityId, so that model must be set before calling with
            // Reject.
            Dictionary<int, Activity> dctActivitys = new Dictionary<int, Activity>();
            List<NextPersonModel> personList = new List<NextPersonModel>();
            if (approvalResult == ApprovalAssignResult.Approval)
            {
                dctActivitys = this._dictNextActivitys;
                personList = SpecifyNextList.ModelList;
            }
            else if (approvalResult == ApprovalAssignResult.Reject)
            {
                dctActivitys = this._dictRejectactivitys;
                personList = this.RejectPersonModelList.ModelList;

                int approvalActId = this.RejectActivityModel.ActivityId;
            }

            // Indexes the resolved models by id so jump steps that are also next steps can reuse
            // their participants. ToDictionary throws if two models share an activity id.
            Dictionary<int, NextPersonModel> dctNextPersionModel = personList.ToDictionary(p => p.ActivityId);

            foreach (NextPersonModel item in personList)
            {
                Activity activity;
                // When no definition is stored for the model's id, a new ApprovalActivity object
                // is passed to the participant query instead.
                if (!dctActivitys.TryGetValue(item.ActivityId, out activity))
                {
                    activity = new ApprovalActivity();
                }

                GetPreNextHandler(activity, approvalResult, variables, postId, item, customerVariables);
            }

            // Jump steps are resolved only on approval and after the loop above, so
            // dctNextPersionModel entries already hold their ActualParticipantsList when they are
            // copied.
            if (approvalResult == ApprovalAssignResult.Approval)
            {
                foreach (NextPersonModel item in this.JumpActivityModelList.ModelList)
                {
                    Activity activity;
                    if (!_dictJumpActivitys.TryGetValue(item.ActivityId, out activity))
                    {
                        activity = new ApprovalActivity();
                    }

                    GetJumpPreNextHandler(dctNextPersionModel, activity, approvalResult, variables, postId, item);
                }
            }
        }

        private void GetPreNextHandler(Activity activity, ApprovalAssignResult approvalResult, Dictionary<string, string> variables, int postId, NextPersonModel item, Dictionary<string, string> customerVariables = null)
        {
            // The reject flag is written as the bool's text ("True" or "False") into both maps.
            // variables is the caller's dictionary, so the flag stays in it after the call.
            customerVariables = customerVariables ?? new Dictionary<string, string>();

            //是否驳回状态下面的操作
            customerVariables["KeyIsActionResultReject"] = (approvalResult == ApprovalAssignResult.Reject).ToString();
            variables["KeyIsActionResultReject"] = (approvalResult == ApprovalAssignResult.Reject).ToString();

            //需要获取参与者的目标节点id
            GetPreNextHandlerArgs getPreNextHandlerArgs = new GetPreNextHandlerArgs()
            {
                ActInstId = this.ActivityInstanceID,
                Activity = activity,
                NextHandler = this.GetRejectNextHandler(),
                PostId = postId,
                TargetStateKey = item.ActivityId,
                Variables = variables,
                CustomerVariables = customerVariables
            };

            // A KDException from the service is logged and leaves an empty participant list, so
            // the step ends up with no users. Other exception types propagate to the caller.
            try
            {
                item.ActualParticipantsList = BOSWorkflowServiceHelper.GetPreNextHandler(Context, getPreNextHandlerArgs);
            }
            catch (KDException ex)
            {
                LoggerWithContext.Error(Context, "NextHandleWrapper", "解析下一步处理人出错", ex);
                item.ActualParticipantsList = new List<ActualParticipants>();
            }

            var userList = new List<Kingdee.BOS.WorkflowMember.UserMember>();
            foreach (ActualParticipants actual in item.ActualParticipantsList)
            {
                userList.AddRange(actual.ActualUserMember);
            }

            // The reject policy comes from the FRejectToParticipants system parameter, loaded on
            // every call. A false or unreadable value gives Default.
            if (approvalResult == ApprovalAssignResult.Reject)
            {
                DynamicObject systemParameter = SystemParameterServiceHelper.Load(Context, 0L, 0L, "WF_SystemParameter");
                bool isEnable = ObjectUtils.Object2Bool(systemParameter["FRejectToParticipants"], false);
                if (isEnable)
                {
                    item.RejectPolicy = Models.ApprovalAssignment.RejectPolicy.HandlerList;
                }
                else
                {
                    item.RejectPolicy = Models.ApprovalAssignment.RejectPolicy.Default;
                }
            }

            // When rejecting to a StartActivity, UserList and SelectUserList are left as they
            // were. Otherwise both are set to the same list instance, so a change made through one
            // shows in the other.
            if (approvalResult != ApprovalAssignResult.Reject || !(activity is StartActivity))
            {
                item.UserList = userList;
                item.SelectUserList = userList;
            }
        }


        //跳跃节点设置参与者
        private void GetJumpPreNextHandler(Dictionary<int, NextPersonModel> dctNextPersionModel, Activity activity, ApprovalAssignResult approvalResult, Dictionary<string, string> variables, int postId, NextPersonModel item)
        {
            // A jump step that is also a next step copies that step's participants into a new list
            // instead of querying again. Otherwise the service is queried with fresh customer
            // variables that hold only the reject flag.
            List<ActualParticipants> tempActualUserMemberLst;

            if (!dctNextPersionModel.ContainsKey(item.ActivityId))
            {
                Dictionary<string, string> customerVariables = new Dictionary<string, string>();
                customerVariables.Add("KeyIsActionResultReject", (approvalResult == ApprovalAssignResult.Reject).ToString());
                variables["KeyIsActionResultReject"] = (approvalResult == ApprovalAssignResult.Reject).ToString();

                //需要获取参与者的目标节点id
                GetPreNextHandlerArgs getPreNextHandlerArgs = new GetPreNextHandlerArgs()
                {
                    ActInstId = this.ActivityInstanceID,
                    Activity = activity,
                    NextHandler = this.GetRejectNextHandler(),
                    PostId = postId,
                    TargetStateKey = item.ActivityId,
                    Variables = variables,
                    CustomerVariables = customerVariables
                };

                try
                {
                    item.ActualParticipantsList = BOSWorkflowServiceHelper.GetPreNextHandler(Context, getPreNextHandlerArgs);
                }
                catch (KDException ex)
                {
                    // Unlike GetPreNextHandler, only a KDException whose Code equals
                    // PyExpressionEvaluator, ignoring case, is logged and turned into an empty
                    // participant list. Any other KDException is rethrown.
                    if (ex.Code != null && StringUtils.EqualsIgnoreCase(ex.Code, "PyExpressionEvaluator"))
                    {
                        LoggerWithContext.Error(Context, "NextHandleWrapper", "解析下一步处理人出错", ex);
                        item.ActualParticipantsList = new List<ActualParticipants>();
                    }
                    else
                    {
                        throw ex;
                    }
                }

            }
            else
            {
                tempActualUserMemberLst = new List<ActualParticipants>();
                // The list is copied, but the ActualParticipants objects inside it stay shared
                // with the next-step model.
                tempActualUserMemberLst.AddRange(dctNextPersionModel[item.ActivityId].ActualParticipantsList);
                item.ActualParticipantsList = tempActualUserMemberLst;
            }


            var userList = new List<Kingdee.BOS.WorkflowMember.UserMember>();
            foreach (ActualParticipants actual in item.ActualParticipantsList)
            {
                userList.AddRange(actual.ActualUserMember);
            }

            // SetNextHandler calls this method only on approval, so this reject branch and the
            // StartActivity check below never change the result on that path.
            if (approvalResult == ApprovalAssignResult.Reject)
            {
                DynamicObject systemParameter = SystemParameterServiceHelper.Load(Context, 0L, 0L, "WF_SystemParameter");
                bool isEnable = ObjectUtils.Object2Bool(systemParameter["FRejectToParticipants"], false);
                if (isEnable)
                {
                    item.RejectPolicy = Models.ApprovalAssignment.RejectPolicy.HandlerList;
                }
                else
                {
                    item.RejectPolicy = Models.ApprovalAssignment.RejectPolicy.Default;
                }
            }

            if (approvalResult != ApprovalAssignResult.Reject || !(activity is StartActivity))
            {
                item.UserList = userList;
                item.SelectUserList = userList;
            }
        }
    }
}
