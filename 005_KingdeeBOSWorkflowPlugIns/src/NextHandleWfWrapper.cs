/*
 * Works out, for one approval assignment, which activities each decision item (agree, reject and
 * so on) can lead to next, and who can handle each of them. The constructor builds everything in a
 * fixed order. It first reads the reject history into RejectPersonModelList. Then InitAct asks the
 * workflow engine for each decision item's next activities, adds backward-reject targets and
 * skippable successors, and stores them in SpecifyNextDealWithList. BuildNextPesonModelList then
 * turns those activity lists into person models. Callers later run SetNextHandler to resolve the
 * real participants, and the Get…NextHandler methods read the chosen users back from the same
 * per-item models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Workflow;
using Kingdee.BOS.Workflow.Assignment;
using System.Collections;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Workflow.Models;
using EnumStatus = Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.Workflow.Engine;
using Kingdee.BOS.Log;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Core;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Models.Assignment;
using Kingdee.BOS.Workflow.ActionEvents;
using Kingdee.BOS.ApprovalFlow.Elements;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 下一步指定处理人包装类
    /// </summary>
    internal class NextHandleWfWrapper : NextHandleBaseWrapper
    {
        /// <summary>
        /// 审批指定下一步处理人
        /// </summary>
        public Dictionary<string, ActivityNextDealWith> SpecifyNextDealWithList { get; set; }

        /// <summary>
        /// 驳回策略
        /// </summary>
        Dictionary<string, RejectPolicy> _rejectPolicy { get; set; }
        /// <summary>
        /// 获取当前驳回决定项的驳回策略
        /// </summary>
        /// <param name="assignResult">当前决定项</param>
        /// <returns></returns>
        public RejectPolicy GetRejectPolicy(string assignResult)
        {
            // Looks up the policy that InitAct or a caller stored for this decision item id.
            RejectPolicy policy = RejectPolicy.Default;
            this._rejectPolicy.TryGetValue(assignResult, out policy);
            return policy;
        }
        /// <summary>
        /// 设置驳回策略
        /// </summary>
        /// <param name="assignResult">当前决定项</param>
        /// <param name="policy">已选的驳回策略</param>
        public void SetRejectPolicy(string assignResult, RejectPolicy policy)
        {
            // Indexer assignment adds a new entry or replaces an existing one, so a decision item
            // holds at most one policy.
            this._rejectPolicy[assignResult] = policy;
        }

        /// <summary>
        /// Key：决定项ID   Value：当前决定项的下一步对象
        /// </summary>
        Dictionary<int, Activity> dictNextActivitys = new Dictionary<int, Activity>();

        /// <summary>
        /// 初始化对象
        /// </summary>
        /// <param name="assignId">审批任务ID</param>
        /// <param name="ctx">ContextType</param>
        /// <param name="assign">审批指派</param>
        public NextHandleWfWrapper(string assignId, Context ctx, ApprovalAssign assign)
        {
            // The collections must exist before InitParameter runs, because InitAct writes into
            // NextCountersignActivityIds, SpecifyNextDealWithList and _rejectPolicy while the
            // constructor is still running.
            AssignId = assignId;
            this.Context = ctx;
            this.NextCountersignActivityIds = new List<int>();
            this.SpecifyNextDealWithList = new Dictionary<string, ActivityNextDealWith>();
            this._rejectPolicy = new Dictionary<string, RejectPolicy>();
            ApprovalAssign = assign;
            //初始化必要参数
            this.InitParameter(assign);
        }

        #region 私有方法

        /// <summary>
        /// 初始化必要参数
        /// </summary>
        private void InitParameter(ApprovalAssign assign)
        {
            // Both lookups must come first. InitRejectActList needs ActivityInstanceID, and
            // InitAct reads ActivityDefine when deciding on start-node and jump handling.
            ActivityInstanceID = AssignmentServiceHelper.GetActInstIdByAssignId(this.Context, AssignId);
            bool isHistory;
            ActivityDefine = AssignmentServiceHelper.GetActDefineByAssignId(this.Context, AssignId, out isHistory);
            //获取流程驳回到的节点信息
            this.InitRejectActList();
            //初始化指定下一步处理人
            this.InitSpecifyNextList(assign);            
        }

        /// <summary>
        /// 初始化指定下一步处理人
        /// </summary>
        private void InitSpecifyNextList(ApprovalAssign assign)
        {
            this.InitAct(assign);
            //构建审批动作指定下一步处理的NextPersonModelList。
            this.BuildNextPesonModelList();
        }

        /// <summary>
        /// 获取历史的所有活动。判断是否出现过驳回。然后初始化(驳回步骤+第一个节点)
        /// </summary>
        private void InitRejectActList()
        {
            // The reject list is built before InitSpecifyNextList, because InitAct reorders
            // RejectPersonModelList.ModelList and BuildNextPesonModelList copies handler lists out
            // of it.
            List<RejectActModel> rejectActivityList = ProcManageServiceHelper.GetBackActInstList(this.Context, ActivityInstanceID);
            RejectPersonModelList = BuildRejecPersonModelList(rejectActivityList);
        }

        /// <summary>
        /// 获得多审批动作明确下一步活动
        /// </summary>
        /// <param name="assign"></param>
        private void InitAct(ApprovalAssign assign)
        {
            // With no assignment, SpecifyNextDealWithList stays empty. Any later indexer lookup by
            // decision id on that dictionary then throws KeyNotFoundException.
            if (assign == null) return;
            foreach (AssignResult item in assign.ApprovalAction)
            {
                // Each decision item is simulated on its own. The assignment's variable is bound
                // to the item id, so the engine evaluates the outgoing lines as if that item had
                // been chosen.
                Dictionary<string, string> variables = new Dictionary<string, string>();
                variables.Add(assign.VariableName, item.Id);
                Dictionary<string, string> customerVariable = new Dictionary<string, string>();
                // bool.ToString gives "True" or "False". SetNextHandler later compares against
                // that same text.
                customerVariable.Add("KeyIsActionResultReject", (item.ApprovalType == EnumStatus.AssignResultApprovalType.Reject).ToString());
                customerVariable.Add("KeyApprovalAssign", DataEntityDcJsonSerializerUtil
                    .SerializeToString(ApprovalAssign.ApprovalAssignType, assign));
                // Tells the engine which decision item produced this simulated transition.
                customerVariable.Add("PreviousActionResult", item.Id);
                // The return-to-activity hint is only passed for agree-type items, and only when
                // the assignment records a positive return activity id.
                if (assign.RejectReturnAct > 0 && item.ApprovalType == EnumStatus.AssignResultApprovalType.Consent)
                {
                    customerVariable.Add("KeyRejectReturnAct", assign.RejectReturnAct.ToString());
                }
                // Sent as a serialized empty dictionary. After the engine call it is read back
                // from customerVariable under the same key at the backward-reject step below.
                Dictionary<string, string> backwardRejectActs = new Dictionary<string, string>();
                customerVariable.Add("KeyBackwardRejectActs", KDObjectConverter.SerializeObject(backwardRejectActs));
                if (assign != null && !string.IsNullOrWhiteSpace(assign.AssignId))
                {
                    // Chooses the post to report as the current one. The posts valid for this
                    // assignment are used, with any post that GetFirstPost also returns placed
                    // first.
                    var validPosts = ParticipantHelper.GetValidPosts(this.Context, assign.AssignId);
                    var firstPosts = this.GetFirstPost();
                    // OrderBy on a bool key puts false before true and keeps the original order
                    // among equals. For example, posts [A, B, C] with only C among the first posts
                    // become [C, A, B], so validPosts[0] is C.
                    validPosts = validPosts.OrderBy(p => !firstPosts.Any(fp => fp.Key == p.Key)).ToList();
                    if (validPosts != null && validPosts.Count > 0)
                    {
                        customerVariable.Add("KeyPreCurrentPostId", validPosts[0].Key.ToString());
                    }
                }

                // ActivityInstanceID is the source activity instance. The engine returns the next
                // activities, the process definition and a map status for each next activity.
                GetNextStateArgs args = new GetNextStateArgs(ActivityInstanceID, variables);
                args.SetCustomerVariables(customerVariable);           
                GetNextStateResult result = BOSWorkflowServiceHelper.GetNextState(this.Context, args);

                // ProcessDefine is overwritten on every loop pass. GetCanJumpActivities and the
                // backward-reject step read it, so they always see the definition returned for the
                // current item.
                ProcessDefine = result.Process;
                List<Activity> actList = result.NextActivities;
                if (actList != null)
                {                    
                    // One ActivityNextDealWith per decision item collects that item's next,
                    // available and jump activities.
                    ActivityNextDealWith nextDelWith = new ActivityNextDealWith(item.Id);
                    //添加驳回或同意下一步活动
                    foreach (Activity na in actList)
                    {
                        // An ApprovalActivity is always added as a next activity. Its first action
                        // event is read as an ApprovalAction to decide whether it counts as
                        // countersign.
                        if (na is ApprovalActivity)
                        {
                            // Only the first vote rule of the first action event is checked. A
                            // countersign rule there records the activity id in
                            // NextCountersignActivityIds.
                            ApprovalAction action = na.ActionEvents[0] as ApprovalAction;
                            if (action.VoteRule != null)
                            {
                                //判断会签规则是否有效
                                var voteRules = action.VoteRule.GetConstValue<IEnumerable<VoteRule>>();
                                // The vote rule is stored as a constant value holding a sequence.
                                // An empty or null sequence means no countersign.
                                if (voteRules != null && voteRules.Count() > 0)
                                {
                                    //当前会签规则就是审批动作的会签规则
                                    var voteRule = voteRules.ElementAt(0);
                                    if (voteRule.IsCountersign)
                                    {
                                        this.NextCountersignActivityIds.Add(na.ActivityId);
                                    }
                                }
                            }
                            nextDelWith.AddNextActivity(na);
                        }
                        else
                        {
                            // A non-approval activity is added once for each ApprovalAction it
                            // carries, and ignored if it has none. Its countersign state comes
                            // from HasCountersignAction.
                            foreach (ActionEvent ae in na.ActionEvents)
                            {
                                if (ae is ApprovalAction)
                                {
                                    if (this.HasCountersignAction(na))
                                    {
                                        this.NextCountersignActivityIds.Add(na.ActivityId);
                                    }
                                    nextDelWith.AddNextActivity(na);
                                }
                            }
                        }
                    }
                    //设置后退驳回活动
                    string backwardRejectActsStr = null;
                    // The backward-reject value is comma separated. Each entry is split on ':' and
                    // the integer after the first colon is taken as an activity id.
                    if (customerVariable.TryGetValue("KeyBackwardRejectActs", out backwardRejectActsStr) && !string.IsNullOrWhiteSpace(backwardRejectActsStr))
                    {
                        backwardRejectActs = KDObjectConverter.DeserializeObject<Dictionary<string, string>>(backwardRejectActsStr);
                    }
                    // Backward-reject targets apply only when the dictionary has an entry keyed by
                    // this activity instance id.
                    if (backwardRejectActs.ContainsKey(this.ActivityInstanceID))
                    {
                        IList<int> historyActList = new List<int>();
                        string actListStr = backwardRejectActs[this.ActivityInstanceID];
                        if (!string.IsNullOrWhiteSpace(actListStr))
                        {
                            // Entries are walked from last to first. For "a:3,b:7", historyActList
                            // becomes [7, 3]. Entries without a colon or with a non-integer second
                            // part are skipped.
                            string[] actIdList = actListStr.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                            for (int index = actIdList.Length - 1; index >= 0; index--)
                            {
                                int actId = 0;
                                var kvStr = actIdList[index].Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                                if (kvStr.Length >= 2 && int.TryParse(kvStr[1], out actId))
                                {
                                    historyActList.Add(actId);
                                }
                            }
                        }
                        // The three filters keep only activities that the process defines, that
                        // appear in the reject history, and that come before the current activity
                        // as interactive steps. Activities the engine already returned as next are
                        // dropped.
                        var preInteraActIds = this.ActivityDefine.GetPreInteractiveActivities(this.ProcessDefine);
                        var nextActIds = actList.Select(i => i.ActivityId).ToList();
                        // The result keeps the order of ProcessDefine.Activities. The loop below
                        // walks it backwards, so the last definition-order match becomes available
                        // first.
                        var backwardRejectActList = this.ProcessDefine.Activities.Where(i => historyActList.Contains(i.ActivityId)).Where(i => preInteraActIds.Contains(i.ActivityId)).Where(i => !nextActIds.Contains(i.ActivityId)).ToList();
                        // Each backward-reject target becomes an available activity. If it carries
                        // a countersign rule, it is also recorded as a countersign activity,
                        // without duplicates.
                        for (int index = backwardRejectActList.Count - 1; index >= 0; index--)
                        {
                            var activity = backwardRejectActList[index];
                            nextDelWith.AddAvailableActivity(activity);
                            if (!this.NextCountersignActivityIds.Contains(activity.ActivityId) && this.HasCountersignAction(activity))
                            {
                                this.NextCountersignActivityIds.Add(activity.ActivityId);
                            }
                        }
                    }
                    // Dictionary.Add throws if two approval actions share an id, so decision item
                    // ids must be unique within the assignment.
                    SpecifyNextDealWithList.Add(item.Id, nextDelWith);

                    if (item.ApprovalType == EnumStatus.AssignResultApprovalType.Reject)
                    {
                        // For reject-type items the policy comes from the workflow system
                        // parameter FRejectToParticipants. True selects RejectToParticipants, and
                        // false or missing selects Default.
                        DynamicObject dy = SystemParameterServiceHelper.Load(Context, 0, 0, "WF_SystemParameter", 0, true);
                        bool flag = dy["FRejectToParticipants"].Object2Bool(false);
                        if (flag)
                        {
                            SetRejectPolicy(item.Id, RejectPolicy.RejectToParticipants);
                        }
                        else
                        {
                            SetRejectPolicy(item.Id, RejectPolicy.Default);
                        }
                    }
                    //如果没有审批节点，取该节点的第一个审批环节有权限设置下一个处理人的活动
                    if (!nextDelWith.NextActivitysList.Any(r => r is ApprovalActivity) && ActivityDefine != null
                        && !ActivityDefine.ActionEvents.IsEmpty() && ActivityDefine.ActionEvents[0] is ApprovalAction)
                    {
                        // This branch only runs when the engine returned no ApprovalActivity for
                        // this item and the current activity's first action event is an
                        // ApprovalAction.
                        var approAction = ActivityDefine.ActionEvents[0] as ApprovalAction;
                        // The start-node preference applies only to a reject-type item whose id is
                        // literally "Reject", and only when the current approval action has
                        // IsRejectStartNode set to true.
                        if (item.ApprovalType == EnumStatus.AssignResultApprovalType.Reject && item.Id == "Reject" && approAction.IsRejectStartNode != null
                            && approAction.IsRejectStartNode.GetConstValue<bool>())
                        {
                            //优先驳回到开始节点
                            Activity startActivity = nextDelWith.AvailableNextActivities.FirstOrDefault(r => r.ActivityId == 1);
                            // Activity id 1 is treated as the start node. It moves to index 0 of
                            // AvailableNextActivities, and is moved or inserted at index 0 of
                            // NextActivitysList, so it is offered first.
                            if (startActivity != null)
                            {
                                nextDelWith.AvailableNextActivities.Remove(startActivity);
                                nextDelWith.AvailableNextActivities.Insert(0, startActivity);
                                if (nextDelWith.NextActivitysList.Any(r => r.ActivityId == 1))
                                {
                                    startActivity = nextDelWith.NextActivitysList.FirstOrDefault(r => r.ActivityId == 1);
                                    nextDelWith.NextActivitysList.Remove(startActivity);
                                    nextDelWith.NextActivitysList.Insert(0, startActivity);
                                }
                                else
                                {
                                    nextDelWith.NextActivitysList.Insert(0, startActivity);
                                }
                            }
                            //提前到RejectPersonModelList排序
                            RejectPersonModelList.ModelList = RejectPersonModelList.ModelList.OrderBy(r => !(r.ActivityId == 1)).ToList();
                        }
                    }
                    // Jump detection runs only for agree-type items. The item is looked up again
                    // in assign.ApprovalAction by id.
                    if (assign.ApprovalAction.FirstOrDefault(r => r.Id == item.Id) is AssignResult dr && dr.ApprovalType == EnumStatus.AssignResultApprovalType.Consent)
                    {
                        // Keying by ActivityId removes duplicates and keeps insertion order. A
                        // later duplicate overwrites an earlier one.
                        Dictionary<int, Activity> nextActivityList = new Dictionary<int, Activity>();
                        //保持接收到的人工环节处理动作的完成顺序
                        nextDelWith.NextActivitysList.ToList().ForEach(r => { nextActivityList[r.ActivityId] = r; });
                        //当前「同意」这个动作下一步只有1个分支时才去找流程图中的下一步环节，让下一步分支无所事事相当于跳过当下的“人工处理环节”（如果下一步分支节点为“办理点”则一直往下找直到不是“办理点”的环节）
                        if (nextActivityList.Count == 1)
                        {
                            // Skipping is only explored when agree leads to exactly one distinct
                            // activity. For example, next activities [5, 5] count as one, while
                            // [5, 6] disable the search.
                            Activity nextAct = nextActivityList.ElementAt(0).Value;
                            MapStateResult actMapResult = MapStateResult.Deny;
                            // The search runs only when the engine reported MapStateResult.Normal
                            // for that single next activity.
                            result.NextActivitieStatus.TryGetValue(nextAct.ActivityId, out actMapResult);
                            //判断当前的下一步节点缓存是否有比按流程走的节点重复,如果重复了不再寻找下一步节点
                            if (actMapResult == MapStateResult.Normal)
                            {
                                // activityIdsStock is shared by the whole recursive search, so
                                // each target activity is visited at most once.
                                List<int> activityIdsStock = new List<int>();
                                nextDelWith.JumpActivitysList.Clear();
                                // The search starts from the current activity definition, with
                                // nextAct as the activity that the approval result resolved to.
                                List<Activity> canJumpActivitys = GetCanJumpActivities(this.ActivityDefine, activityIdsStock, 0, nextAct);
                                // Skippable activities missing from AvailableNextActivities are
                                // added there too, so that SetNextHandler builds participant
                                // models for them.
                                canJumpActivitys.Where(act => !nextDelWith.AvailableNextActivities.Any(p => p.ActivityId == act.ActivityId)).ToList().ForEach(act => { nextDelWith.AddAvailableActivity(act); });
                                nextDelWith.JumpActivitysList.AddRange(canJumpActivitys);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取可跳过的活动
        /// </summary>
        /// <param name="activity">当前活动</param>
        /// <param name="activityIdsStock">缓存的活动</param>
        /// <param name="depth">递归深度</param>
        /// <param name="nextActivity">当前活动的根据流程图的下一步活动</param>
        /// <returns>返回的listActivity</returns>
        private List<Activity> GetCanJumpActivities(Activity activity, List<int> activityIdsStock, int depth, Activity nextActivity)
        {
            // Walks the process graph forward from activity along lines that count as agree paths.
            // It collects approval-capable activities that may be skipped, and recurses while each
            // target allows jumping.
            var canJumpActivitys = new List<Activity>();
            var targetIds = new List<int>();
            // Gathers the targets of lines leaving activity whose transition condition is empty or
            // matches an agree result.
            foreach (Line line in ProcessDefine.Lines)
            {
                //这里取的当前操作节点的下一步的跳转 跳过的节点，测试中发现 这个节点只有一个
                //后面做递归查询 下一步跳转
                if (line.SourceId == activity.ActivityId && line.SourceId != null)
                {
                    if (line.TargetId != null)
                    {
                        //过滤掉不满足条件的line
                        bool isSkipLine = line.TransitionCondition == null || string.IsNullOrWhiteSpace(line.TransitionCondition.ConditionExpression) || line.TransitionCondition.ConditionExpression == "ActionResult == '01'" || line.TransitionCondition.ConditionExpression.Replace(" ", "").Replace("==", "=").Contains("ActionResult='01'")
                                     || line.TransitionCondition.ConditionExpression == "ActionResult == 'Consent'" || line.TransitionCondition.ConditionExpression.Replace(" ", "").Replace("==", "=").Contains("ActionResult='Consent'");
                        // Spaces are removed and "==" becomes "=" before matching. "ActionResult
                        // == 'Consent' and X" becomes "ActionResult='Consent'andX", which contains
                        // "ActionResult='Consent'" and counts. Lines with no condition count as
                        // well.
                        if (isSkipLine)
                        {
                            targetIds.Add(Convert.ToInt32(line.TargetId));
                        }
                    }
                }
            }
            //没有下一步节点无需往后查找
            if (targetIds.Count == 0)
            {
                // With no qualifying outgoing line the walk stops here and returns an empty list.
                return canJumpActivitys;
            }
            //满足下一步条件的流程图线上的人工办理点
            var nativeActivitys = ProcessDefine.Activities.Where(t => targetIds.Contains(t.ActivityId)).Where(r => r is NativeActivity).Select(r => r as NativeActivity).Where(r => r != null && r.ActionEvents != null && r.ActionEvents.Any(p => p is ApprovalAction)).ToArray();
            //目标节点需为环节，后面会根据对应的目标环节进行递归
            if (!nativeActivitys.Any())
            {
                // Only NativeActivity targets with at least one ApprovalAction can continue the
                // walk. Any other target ends it.
                return canJumpActivitys;
            }
            // When several candidates exist and a dynamic next activity is given, only that one
            // may be followed, and a miss returns empty. Recursive calls pass null and so take the
            // first candidate.
            int targetId = 0;
            if (nativeActivitys.Length > 1 && nextActivity != null)
            {
                //只有当一条线流程图中下一步有多个“办理点”才去匹配按审批结果匹配到的那个动态下一步“办理点”
                var theActivity = nativeActivitys.FirstOrDefault(x => x.ActivityId == nextActivity.ActivityId);
                if (theActivity != null) targetId = theActivity.ActivityId;
                else return canJumpActivitys;//没有匹配到则不允许跳到其他节点
            }
            else
            {
                // Safe to take FirstOrDefault here, because the Any check above guarantees at
                // least one candidate.
                targetId = nativeActivitys.FirstOrDefault().ActivityId;
            }
            // Stops at an activity already reached on this search, which keeps cyclic graphs from
            // looping.
            if (activityIdsStock.Contains(targetId))
            {
                return canJumpActivitys;
            }
            activityIdsStock.Add(targetId);
            // Resolves the target again from ProcessDefine. A missing id returns the list as it
            // stands.
            Activity targetActivity = ProcessDefine.Activities.FirstOrDefault(t => t.ActivityId == targetId);
            if (targetActivity == null)
            {
                return canJumpActivitys;
            }
            ActionEvent action = null;
            //获取找到的下下一步处理环节
            if (WorkflowAttributeHelper.HasInteractiveActionEvent(targetActivity, out action))
            {
                // The target is reported as skippable only if it has an interactive action event.
                // Whether the walk goes past it is decided separately below.
                canJumpActivitys.Add(targetActivity);
            }
            // ApprovalActivity is tested first and continues only when CanJump is set. A
            // ManualOperationActivity always ends the walk.
            if (targetActivity is ApprovalActivity)
            {
                if (!(targetActivity as ApprovalActivity).CanJump)
                {
                    return canJumpActivitys;
                }
            }
            else if (targetActivity is ManualOperationActivity)
            {
                return canJumpActivitys;
            }
            else if (targetActivity is NativeActivity)
            {
                NativeActivity na = targetActivity as NativeActivity;
                ActionEvent ae = na.ActionEvents.FirstOrDefault(item => item is ApprovalAction);
                // For other native activities the first ApprovalAction's CanJump expression is
                // evaluated with a new ActionEventContext. A null expression counts as not
                // jumpable and stops the walk.
                if (ae != null && ae is ApprovalAction aa)
                {
                    bool canJump = aa != null && aa.CanJump != null ? aa.CanJump.GetValue(new ActionEventContext()) : false;
                    if (!canJump)
                    {
                        return canJumpActivitys;
                    }
                }
            }
            //这里的根据线对象过滤出某个环节的上一步的环节，对应targetActivity为object这里取上一步的操作环节
            var preActList = new List<int>();
            foreach (Line line in ProcessDefine.Lines)
            {
                if (line.TargetId == targetActivity.ActivityId && line.TargetId != null)
                {
                    if (line.SourceId != null)
                    {
                        preActList.Add(Convert.ToInt32(line.SourceId));
                    }
                }
            }
            // The recursion continues from targetActivity with no dynamic next activity. depth is
            // passed by reference to RecursionLimitUtils.Run with a limit of 100. Results are
            // appended after this level's own activity, so the list is in walk order.
            var results = RecursionLimitUtils.Run(ref depth, 100, () => GetCanJumpActivities(targetActivity, activityIdsStock, depth, null));
            canJumpActivitys.AddRange(results);
            return canJumpActivitys;
        }

        /// <summary>
        /// 是否有会签动作
        /// </summary>
        /// <param name="activity">活动</param>
        /// <returns>是否</returns>
        private bool HasCountersignAction(Activity activity)
        {
            // True only for a non-ApprovalActivity where some ApprovalAction's first vote rule is
            // countersign. An ApprovalActivity always returns false here.
            bool isCountersign = false;
            if (!(activity is ApprovalActivity))
            {
                foreach (ActionEvent ae in activity.ActionEvents)
                {
                    if (ae is ApprovalAction)
                    {
                        ApprovalAction action = (ApprovalAction)ae;
                        if (action.VoteRule != null)
                        {
                            var voteRules = action.VoteRule.GetConstValue<IEnumerable<VoteRule>>();
                            if (voteRules != null && voteRules.Count() > 0)
                            {
                                // As in InitAct, only the first vote rule in the sequence decides.
                                // The loop stops at the first countersign action found.
                                var voteRule = voteRules.ElementAt(0);
                                if (voteRule.IsCountersign)
                                {
                                    isCountersign = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return isCountersign;
        }

        /// <summary>
        /// 构建审批动作指定下一步处理的NextPersonModelList。
        /// </summary>
        private void BuildNextPesonModelList()
        {
            //遍历所有的决定项
            foreach (ActivityNextDealWith dealWith in SpecifyNextDealWithList.Values)
            {
                //下一步模型
                foreach (Activity activity in dealWith.NextActivitysList)
                {
                    // Activities without an ApprovalAction get no person model.
                    var approvalAction = activity.ActionEvents.FirstOrDefault(p => p is ApprovalAction) as ApprovalAction;
                    if (approvalAction != null)
                    {
                        var model = new NextPersonModel();
                        model.ActivityId = activity.ActivityId;
                        model.ActivityName = activity.DisplayName;
                        // Handlers recorded in the reject history for the same activity id are
                        // reused, so a return to an earlier step suggests the people who handled
                        // it before.
                        var persons = RejectPersonModelList.ModelList.FirstOrDefault(p => p.ActivityId == model.ActivityId);
                        if (persons != null)
                        {
                            model.ActHandlerList = persons.ActHandlerList;

                        }
                        this.InitModelPolicy(model, approvalAction);
                        dealWith.AddNextPersonModel(model);
                    }
                }
                //可驳回下一步模型
                foreach (Activity act in dealWith.AvailableNextActivities)
                {
                    // Available activities that are already next activities are skipped, which
                    // keeps the available models to the extra targets. IsBackwardReject relies on
                    // this count difference.
                    if (!dealWith.NextActivitysList.Any(i => i.ActivityId == act.ActivityId))
                    {
                        var approvalAction = act.ActionEvents.FirstOrDefault(p => p is ApprovalAction) as ApprovalAction;
                        if (approvalAction != null)
                        {
                            var model = new NextPersonModel();
                            model.ActivityId = act.ActivityId;
                            model.ActivityName = act.DisplayName;
                            var persons = RejectPersonModelList.ModelList.FirstOrDefault(p => p.ActivityId == model.ActivityId);
                            if (persons != null)
                            {
                                model.ActHandlerList = persons.ActHandlerList;

                            }
                            this.InitModelPolicy(model, approvalAction);
                            dealWith.AddAvailablePersonModel(model);
                        }
                    }
                }
                //可跳过下一步模型
                foreach (Activity act in dealWith.JumpActivitysList)
                {
                    var approvalAction = act.ActionEvents.FirstOrDefault(p => p is ApprovalAction) as ApprovalAction;
                    if (approvalAction != null)
                    {
                        // A jump activity reuses the same model object already built for it as an
                        // available model. Participants set on it by SetNextHandler then show in
                        // both lists.
                        var model = dealWith.AvailableNextPersonModels.ModelList.FirstOrDefault(r => r.ActivityId == act.ActivityId);
                        // 模型不存在时新建
                        if (model == null)
                        {
                            model = new NextPersonModel();
                            model.ActivityId = act.ActivityId;
                            model.ActivityName = act.DisplayName;
                            this.InitModelPolicy(model, approvalAction);
                        }
                        dealWith.AddJumpPersonModel(model);
                    }
                }
            }
        }

        /// <summary>
        /// 初始化模型策略
        /// </summary>
        /// <param name="model">下一步处理模型</param>
        /// <param name="approvalAction">审批动作</param>
        private void InitModelPolicy(NextPersonModel model, ApprovalAction approvalAction)
        {
            // The model argument is not modified. When the action has a receiver setting, the
            // wrapper-wide CanSpecifyNextHandle flag is copied from ActivityCanSpecifyNext.
            var nextRecieves = ParticipantHelper.GetParticipantReceivers(approvalAction);
            if (nextRecieves != null)
            {
                // Every call for any model overwrites this shared flag, so the last call with
                // non-null receivers wins.
                this.CanSpecifyNextHandle = this.ActivityCanSpecifyNext;
            }
        }

        /// <summary>
        /// 构建驳回历史节点模型列表
        /// </summary>
        /// <param name="rejectActivityList">驳回历史节点</param>
        /// <returns>返回驳回历史节点模型列表</returns>
        private NextPersonModelList BuildRejecPersonModelList(List<RejectActModel> rejectActivityList)
        {
            NextPersonModelList rejectPersonModelList = new NextPersonModelList();
            // Only history activities with an ApprovalAction become models, in the order the
            // service returned them.
            foreach (RejectActModel rejectActModel in rejectActivityList)
            {
                NextPersonModel model = new NextPersonModel();
                model.ActHandlerList = rejectActModel.UserList;
                model.ActivityId = rejectActModel.ActivityId;
                model.ActivityInst = rejectActModel.ActInstId;
                model.ActivityName = rejectActModel.ActivityDefine.DisplayName;
                ApprovalAction action = (ApprovalAction)rejectActModel.ActivityDefine.ActionEvents.FirstOrDefault(p => p is ApprovalAction);
                if (action != null)
                {
                    this.InitModelPolicy(model, action);
                    // For the start node (id 1) the past handlers are also preselected as UserList
                    // and SelectUserList, so rejecting to start targets them without running
                    // participant resolution.
                    if (rejectActModel.ActivityId == 1)
                    {
                        model.UserList = rejectActModel.UserList;
                        model.SelectUserList = rejectActModel.UserList;
                    }
                    rejectPersonModelList.ModelList.Add(model);
                }
            }
            return rejectPersonModelList;
        }

        #endregion

        #region NextHandle 公共方法

        /// <summary>
        /// 获取同意处理人
        /// </summary>
        /// <param name="result">决定项</param>
        /// <param name="getEmptyList">是否返回空列表</param>
        /// <returns>返回同意处理人</returns>
        public Dictionary<int, List<UserMember>> GetConsentNextHandler(string result, bool getEmptyList = false)
        {
            // Returns, per next activity id, the users selected for the given decision item. An
            // unknown item id throws KeyNotFoundException from the indexer.
            Dictionary<int, List<UserMember>> nextHandlerList = new Dictionary<int, List<UserMember>>();
            if (SpecifyNextDealWithList == null)
            {
                return nextHandlerList;
            }
            foreach (NextPersonModel personModel in SpecifyNextDealWithList[result].NextPersonModelsList.ModelList)
            {
                // Models with no selected users are left out unless getEmptyList is true, in which
                // case their possibly empty SelectUserList is included.
                if (getEmptyList || !ListUtils.IsEmpty(personModel.SelectUserList))
                {
                    nextHandlerList.Add(personModel.ActivityId, personModel.SelectUserList);
                }
            }
            return nextHandlerList;
        }

        /// <summary>
        /// 根据驳回策略，获取驳回下一步处理人
        /// </summary>
        /// <param name="result">决定项</param>
        /// <returns></returns>
        public Dictionary<int, List<UserMember>> GetRejectPolicyNextActHandler(string result)
        {
            Dictionary<int, List<UserMember>> nextHandlerList = new Dictionary<int, List<UserMember>>();
            if (SpecifyNextDealWithList == null)
            {
                return nextHandlerList;
            }
            // The policy is read once, and every model is handled the same way.
            RejectPolicy policy = this.GetRejectPolicy(result);
            foreach (NextPersonModel personModel in SpecifyNextDealWithList[result].NextPersonModelsList.ModelList)
            {

                // Default policy: the first model for an activity id wins. It uses the historical
                // ActHandlerList when that has users, and otherwise falls back to SelectUserList
                // even when that is empty.
                if (policy == RejectPolicy.Default)
                {//默认驳回策略
                    if (!nextHandlerList.ContainsKey(personModel.ActivityId))
                    {
                        if (!ListUtils.IsEmpty(personModel.ActHandlerList))
                        {
                            nextHandlerList.Add(personModel.ActivityId, personModel.ActHandlerList);
                        }
                        else
                        {
                            nextHandlerList.Add(personModel.ActivityId, personModel.SelectUserList);
                        }
                    }
                }
                else
                {//驳回到参与人
                    // Other policies: only models with selected users are returned. SelectUserList
                    // is filled by SetNextHandler, or for the start node by
                    // BuildRejecPersonModelList.
                    if (!ListUtils.IsEmpty(personModel.SelectUserList))
                    {
                        nextHandlerList.Add(personModel.ActivityId, personModel.SelectUserList);
                    }
                }
            }
            return nextHandlerList;
        }

        /// <summary>
        /// 驳回到开始节点的下一个活动
        /// </summary>
        /// <param name="result">决定项</param>
        /// <returns></returns>
        public Dictionary<int, List<UserMember>> GetRejectStartNodeNextActHandler(string result)
        {
            Dictionary<int, List<UserMember>> nextHandlerList = new Dictionary<int, List<UserMember>>();
            if (SpecifyNextDealWithList != null)
            {
                // Considers only available models for the start node, activity id 1.
                foreach (NextPersonModel personModel in SpecifyNextDealWithList[result].
                AvailableNextPersonModels.ModelList.Where(r => r.ActivityId == 1).ToList())
                {
                    // Both Default and RejectToParticipants take the first branch, preferring
                    // historical handlers. Only some other policy value reaches the else branch.
                    if (GetRejectPolicy(result) == RejectPolicy.Default || GetRejectPolicy(result) == RejectPolicy.RejectToParticipants)
                    {//默认驳回策略
                        if (!nextHandlerList.ContainsKey(personModel.ActivityId))
                        {
                            if (!ListUtils.IsEmpty(personModel.ActHandlerList))
                            {
                                nextHandlerList.Add(personModel.ActivityId, personModel.ActHandlerList);
                            }
                            else
                            {
                                nextHandlerList.Add(personModel.ActivityId, personModel.SelectUserList);
                            }
                        }
                    }
                    else
                    {//驳回到参与人
                        if (!ListUtils.IsEmpty(personModel.SelectUserList))
                        {
                            nextHandlerList.Add(personModel.ActivityId, personModel.SelectUserList);
                        }
                    }
                }
            }
            return nextHandlerList;
        }

        /// <summary>
        /// 设置下一个节点处理人
        /// </summary>
        /// <param name="postId">岗位Id</param>
        /// <param name="result">决定项</param>
        /// <param name="approvalItem">审批项对象</param>
        /// <returns>设置成功返回true</returns>
        public bool SetNextHandler(int postId, string result, ApprovalItem approvalItem)
        {
            // The result id is matched without case. An unknown id returns false before any model
            // is touched.
            AssignResult assignResult = approvalItem.Actions.FirstOrDefault(p => StringUtils.EqualsIgnoreCase(p.Id, result));
            if (assignResult == null)
            {
                return false;
            }
            // Rebuilds the same engine variables as InitAct for this item, without the
            // previous-result, current-post and backward-reject keys.
            Dictionary<string, string> variables = new Dictionary<string, string>();
            variables.Add(ApprovalAssign.VariableName, assignResult.Id);
            Dictionary<string, string> customerVariable = new Dictionary<string, string>();
            customerVariable.Add("KeyIsActionResultReject", (assignResult.ApprovalType == EnumStatus.AssignResultApprovalType.Reject).ToString());
            customerVariable.Add("KeyApprovalAssign", DataEntityDcJsonSerializerUtil.SerializeToString(ApprovalAssign.ApprovalAssignType, ApprovalAssign));
            if (assignResult.ApprovalType == EnumStatus.AssignResultApprovalType.Consent && ApprovalAssign.RejectReturnAct > 0)
            {
                customerVariable.Add("KeyRejectReturnAct", ApprovalAssign.RejectReturnAct.ToString());
            }

            // Users already selected on the next-activity models are passed to the engine for
            // every available activity as context.
            Dictionary<int, List<UserMember>> nextHandlerList = GetConsentNextHandler(result);
            //活动输入参数
            Dictionary<int, Activity> jumpActivity = new Dictionary<int, Activity>();
            // Maps the item's available activities by id. The first occurrence of a duplicate id
            // wins.
            foreach (Activity item in SpecifyNextDealWithList[result].AvailableNextActivities)
            {
                if (!jumpActivity.ContainsKey(item.ActivityId))
                {
                    jumpActivity.Add(item.ActivityId, item);
                }
            }
            // Participants are resolved only for available models. Next-only models are left
            // untouched.
            List<NextPersonModel> nextPersonModelList = SpecifyNextDealWithList[result].AvailableNextPersonModels.ModelList;
            foreach (NextPersonModel nextModel in nextPersonModelList)
            {
                Activity activity;
                // A model whose activity is not in the available list is paired with a new, empty
                // ApprovalActivity.
                if (!jumpActivity.TryGetValue(nextModel.ActivityId, out activity))
                {
                    activity = new ApprovalActivity();
                }

                // TargetStateKey stays 0 unless one of the cases below sets it.
                int targetStateKey = 0;
                if (customerVariable != null)
                {
                    // For a backward reject with a reject-type item ("True"), the target is the
                    // activity itself.
                    if (this.IsBackwardReject(result) && customerVariable.ContainsKey("KeyIsActionResultReject"))
                    {
                        object isRejectReleaseNext = customerVariable["KeyIsActionResultReject"];
                        if (isRejectReleaseNext != null)
                        {
                            if (isRejectReleaseNext.ToString() == true.ToString())
                            {
                                //判断是否是驳回,如果按流程图中的下一步有本环节那么取消跳跃功能
                                targetStateKey = activity.ActivityId;
                            }
                        }
                    }
                    else if (customerVariable.ContainsKey("KeyRejectReturnAct"))
                    {
                        // For agree items with a return activity, the parsed return id becomes the
                        // target. Text that does not parse falls back to 0.
                        string sourceStateKey = Convert.ToString(customerVariable["KeyRejectReturnAct"]);
                        if (!int.TryParse(sourceStateKey, out targetStateKey))
                        {
                            targetStateKey = 0;
                        }
                    }
                }
                //强制设置为可跳过的环节
                if (this.SpecifyNextDealWithList[result].JumpActivitysList.Any(r => r.ActivityId == activity.ActivityId))
                {
                    // Membership in the jump list overrides both cases above, so a skippable
                    // activity is always targeted directly.
                    targetStateKey = activity.ActivityId;
                }

                // ActivityInstanceID is the source instance. postId is the post the caller acts
                // under.
                GetPreNextHandlerArgs args = new GetPreNextHandlerArgs()
                {
                    ActInstId = ActivityInstanceID,
                    Activity = activity,
                    NextHandler = nextHandlerList,
                    PostId = postId,
                    TargetStateKey = targetStateKey,
                    Variables = variables,
                    CustomerVariables = customerVariable
                };
                // A failure is logged with the context, and the model gets an empty participant
                // list instead, so one activity's error does not stop the others.
                try
                {
                    nextModel.ActualParticipantsList = BOSWorkflowServiceHelper.GetPreNextHandler(this.Context, args);
                }
                catch (Exception ex)
                {
                    LoggerWithContext.Error(this.Context, "NextHandleWrapper", "解析下一步处理人出错", ex);
                    nextModel.ActualParticipantsList = new List<ActualParticipants>();
                }

                // Flattens the users of all participant groups in order. Duplicates across groups
                // are kept.
                List<UserMember> users = new List<UserMember>();
                foreach (ActualParticipants p in nextModel.ActualParticipantsList)
                {
                    users.AddRange(p.ActualUserMember);
                }
                // UserList and SelectUserList are set to the same list instance, so a change
                // through one shows through the other.
                nextModel.UserList = users;
                nextModel.SelectUserList = users;
            }

            return true;
        }

        /// <summary>
        /// 是否是后退驳回
        /// </summary>
        /// <param name="assignResultId">驳回Id</param>
        /// <returns>是返回true</returns>
        public bool IsBackwardReject(string assignResultId)
        {
            bool bl = false;
            ActivityNextDealWith actNextDealWith;
            if (SpecifyNextDealWithList.TryGetValue(assignResultId, out actNextDealWith))
            {
                // An item counts as a backward reject when it has more available models than next
                // models, meaning extra targets were added. For example, 3 available against 2
                // next gives true, and an unknown id gives false.
                if (actNextDealWith.AvailableNextPersonModels.ModelList.Count > actNextDealWith.NextPersonModelsList.ModelList.Count)
                {
                    bl = true;
                }
            }
            return bl;
        }

        #endregion
    }
}
