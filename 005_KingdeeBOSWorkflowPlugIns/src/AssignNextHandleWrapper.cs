/*
 * Works out, for one workflow assignment, which activities each approval result can lead to and
 * who should handle them. Both constructors store the assignment id and context, then load the
 * activity instance id and the activity definition. The overload without an assignment only builds
 * the reject-target list. The overload with one builds the reject list first, then runs
 * GetNextState once per approval result to fill SpecifyNextDealWithList, then builds person models
 * for every next, available and jump activity. The public methods read this state afterwards and
 * return handler maps keyed by activity id; SetNextHandler refreshes those handlers through the
 * workflow service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Kingdee.BOS.Context;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Engine;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Workflow.Models;
using EnumStatus = Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;
using Kingdee.BOS.Workflow.Models.Assignment;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Workflow.ActionEvents;
using Kingdee.BOS.ApprovalFlow.Elements;

namespace Kingdee.BOS.Workflow.PlugIns
{
  public class AssignNextHandleWrapper
  {
    /// <summary>
    /// Cache behind RejectActivityModel; it stays null until the getter first finds a reject model
    /// or a caller assigns one.
    /// </summary>
    Kingdee.BOS.Workflow.Models.ApprovalAssignment.NextPersonModel m_rejectModel = null;
    /// <summary>
    /// 上下文
    /// </summary>
    public Context Ctx { get; private set; }

    public string AssignId { get; private set; }

    public Process ProcessDefine { get; private set; }
    public Activity ActivityDefine { get; private set; }

    /// <summary>
    /// Throws WorkflowException instead of returning a default id when no activity definition could
    /// be loaded.
    /// </summary>
    public int ActivityID
    {
      get
      {
        if (ActivityDefine == null)
        {
          throw new WorkflowException(ResManager.LoadKDString("节点定义为空！", "002406030017326", SubSystemType.WORKFLOW, new object[0]));
        }
        return ActivityDefine.ActivityId;
      }
    }

    /// <summary>
    /// An ApprovalActivity answers from its own CanReject flag. Any other activity counts only in a
    /// process whose type is "Workflow" (case-insensitive), and then only through its first
    /// ApprovalAction event, where a null CanReject means rejection is allowed.
    /// </summary>
    public bool ActivityCanReject
    {
      get
      {
        if (ActivityDefine is ApprovalActivity)
        {
          return ((ApprovalActivity)ActivityDefine).CanReject;
        }
        if ((ProcessDefine != null)
          && (ActivityDefine != null)
          && "Workflow".EqualsIgnoreCase(ProcessDefine.ProcessType)
          && ActivityDefine.ActionEvents != null)
        {
          var current = ActivityDefine.ActionEvents.FirstOrDefault((i) => i is ApprovalAction) as ApprovalAction;
          if (current != null && (current.CanReject == null || current.CanReject.GetConstValue<bool>()))
            return true;
        }
        return false;
      }
    }
    /// <summary>
    /// Set during InitParameter, from the ApprovalActivity definition or from assign.CanSpecifyNext
    /// depending on the constructor; it stays false when neither source applies.
    /// </summary>
    public bool ActivityCanSpecifyNext { get; private set; }
    public string ActivityInstanceID { get; private set; }
    /// <summary>
    /// Keyed by approval result id. There is one entry per result whose GetNextState call returned
    /// a non-null activity list. The public getters index it directly, so asking for a result id
    /// that is not a key throws.
    /// </summary>
    public Dictionary<string, ActivityNextDealWith> SpecifyNextDealWithList { get; set; }
    /// <summary>
    /// Lazily takes the first reject model. Because InitAct may move activity 1 to the front before
    /// any caller reads this, the start node is preferred in that case. The getter returns null
    /// while the list is empty.
    /// </summary>
    public Kingdee.BOS.Workflow.Models.ApprovalAssignment.NextPersonModel RejectActivityModel
    {
      get
      {
        if (m_rejectModel == null)
        {
          m_rejectModel = RejectPersonModelList.ModelList.FirstOrDefault();
        }
        return m_rejectModel;
      }
      set { m_rejectModel = value; }
    }
    /// <summary>
    /// Maps approval result id to reject policy. It is only filled for Reject-type results inside
    /// InitAct, or by SetRejectPolicy.
    /// </summary>
    private Dictionary<string, RejectPolicy> _rejectPolicy { get; set; }
    /// <summary>
    /// TryGetValue overwrites the out variable even on a miss, so a result id with no stored policy
    /// yields the enum's default value rather than the initializer. A null id throws.
    /// </summary>
    public RejectPolicy GetRejectPolicy(string assignResult)
    {
      RejectPolicy policy = RejectPolicy.ButtontResult;
      _rejectPolicy.TryGetValue(assignResult, out policy);
      return policy;
    }
    /// <summary>
    /// Indexer assignment, so a later call for the same result replaces the earlier policy.
    /// </summary>
    public void SetRejectPolicy(string assignResult, RejectPolicy policy)
    {
      _rejectPolicy[assignResult] = policy;
    }
    public NextPersonModelList RejectPersonModelList { get; set; }
    public bool IsBranchflow { get; private set; }

    /// <summary>
    /// Ids of next or jump-back activities whose first vote rule is a countersign. Only the
    /// jump-back additions check for an existing id, so the same id can appear several times when
    /// several results lead to it.
    /// </summary>
    public List<int> NextCountersignActivityIds { get; private set; }

    /// <summary>
    /// Mirrors ActivityCanSpecifyNext once any person model has been built; before that, or when no
    /// approval model is built, it stays false.
    /// </summary>
    public bool CanSpecifyNextHandle
    {
      get
      {
        return _canSpecifyNextHandle;
      }
    }
    private bool _canSpecifyNextHandle = false;

    private Dictionary<int, Activity> dictNextActivitys= new Dictionary<int, Activity>() ;

    /// <summary>
    /// Builds the wrapper from the assignment id alone, so no per-result next lists are computed.
    /// </summary>
    public AssignNextHandleWrapper(string assignId, Context ctx)
    {
      AssignId = assignId;
      Ctx = ctx;
      NextCountersignActivityIds = new List<int>();
      SpecifyNextDealWithList = new Dictionary<string, ActivityNextDealWith>();
      _rejectPolicy = new Dictionary<string, RejectPolicy>();
      InitParameter();
    }

    /// <summary>
    /// Builds the wrapper using the full assignment, which drives next-activity discovery for each
    /// of its approval results.
    /// </summary>
    public AssignNextHandleWrapper(string assignId, Context ctx, ApprovalAssign assign)
    {
      AssignId = assignId;
      Ctx = ctx;
      NextCountersignActivityIds = new List<int>();
      SpecifyNextDealWithList = new Dictionary<string, ActivityNextDealWith>();
      _rejectPolicy = new Dictionary<string, RejectPolicy>();
      InitParameter(assign);
    }

    /// <summary>
    /// InitSpecifyNextList(null) runs before the reject list exists. This is harmless: InitAct
    /// returns immediately for a null assignment, so SpecifyNextDealWithList stays empty and
    /// BuildNextPesonModelList never reads RejectPersonModelList.
    /// </summary>
    private void InitParameter()
    {
      ActivityInstanceID = AssignmentServiceHelper.GetActInstIdByAssignId(Ctx, AssignId);
      bool isSubProcessAct;
      ActivityDefine = AssignmentServiceHelper.GetActDefineByAssignId(Ctx, AssignId, out isSubProcessAct);
      if (ActivityDefine is ApprovalActivity)
      {
        ActivityCanSpecifyNext = ((ApprovalActivity)ActivityDefine).CanSpecifyNext;
      }
      IsBranchflow = isSubProcessAct;
      InitSpecifyNextList(null);
      InitRejectActList();
    }

    /// <summary>
    /// The reject list must be built first, because InitAct may reorder
    /// RejectPersonModelList.ModelList and BuildNextPesonModelList copies handler lists out of it;
    /// swapping the two calls would dereference a null list.
    /// </summary>
    private void InitParameter(ApprovalAssign assign)
    {
      ActivityInstanceID = AssignmentServiceHelper.GetActInstIdByAssignId(Ctx, AssignId);
      bool isSubProcessAct;
      ActivityDefine = AssignmentServiceHelper.GetActDefineByAssignId(Ctx, AssignId, out isSubProcessAct);
      if (assign != null)
      {
        ActivityCanSpecifyNext = assign.CanSpecifyNext;
      }
      IsBranchflow = isSubProcessAct;
      InitRejectActList();
      InitSpecifyNextList(assign);
    }

    private void InitSpecifyNextList(ApprovalAssign assign)
    {
      InitAct(assign);
      BuildNextPesonModelList();
    }

    /// <summary>
    /// Asks the process service for the activity instances reachable backwards from the current
    /// instance and turns them into reject person models.
    /// </summary>
    private void InitRejectActList()
    {
      List<RejectActModel> backActivityList = ProcManageServiceHelper.GetBackActInstList(Ctx, ActivityInstanceID);
      RejectPersonModelList = BuildRejecPersonModelList(backActivityList);
    }
    private List<KeyValuePair<int, string>> _firstPosts;
    /// <summary>
    /// Loaded once per wrapper for the context user and reused by every approval result in InitAct.
    /// </summary>
    private List<KeyValuePair<int, string>> GetFirstPost()
    {
      if (_firstPosts == null)
      {
        _firstPosts = WorkflowParticipantServiceHelper.GetFirstPost(Ctx, Ctx.UserId).ToList();
      }
      return _firstPosts;
    }
    /// <summary>
    /// For each approval result of the assignment, asks the engine which activities follow if that
    /// result were chosen. It keeps the approval-capable ones in an ActivityNextDealWith stored
    /// under the result id, and records countersign targets and reject policy. It adds earlier
    /// activities that can be returned to, and for a single jump target the chain of activities
    /// that can be skipped ahead to.
    /// </summary>
    private void InitAct(ApprovalAssign assign)
    {
      if (assign == null)
      {
        return;
      }
      foreach (AssignResult item in assign.ApprovalAction)
      {
        // The assignment's result variable is bound to this result's id, so transitions are
        // evaluated as if this result had been picked.
        var variables = new Dictionary<string, string> { { assign.VariableName, item.Id } };
        var customerVariables = new Dictionary<string, string>();
        // Stored as bool.ToString() text ("True"/"False"); SetNextHandler compares against
        // true.ToString() for the same reason.
        customerVariables.Add("KeyIsActionResultReject", (item.ApprovalType == Kingdee.BOS.Workflow.Models.EnumStatus.AssignResultApprovalType.Reject).ToString());
        customerVariables.Add("KeyApprovalAssign", DataEntityDcJsonSerializerUtil.SerializeToString(ApprovalAssign.ApprovalAssignType, assign));
        customerVariables.Add("PreviousActionResult", item.Id);
        // A return-to activity is only passed for Button-type results and only when
        // RejectReturnAct is positive.
        if (assign.RejectReturnAct > 0 && item.ApprovalType == Kingdee.BOS.Workflow.Models.EnumStatus.AssignResultApprovalType.Button)
        {
          customerVariables.Add("KeyRejectReturnAct", assign.RejectReturnAct.ToString());
        }
        // Starts as an empty JSON map; after GetNextState the string stored under this key is
        // parsed back, so this default only matters when nothing else is stored there.
        Dictionary<string, string> backwardActsDic = new Dictionary<string, string>();
        customerVariables.Add("KeyBackwardRejectActs", KDObjectConverter.SerializeObject(backwardActsDic));
        if (assign != null && !string.IsNullOrWhiteSpace(assign.AssignId))
        {
          var vosts = PlugInHelper.ParticipantHelper.GetValidPosts(Ctx, assign.AssignId);
          var firstPosts = GetFirstPost();
          // OrderBy on a bool key sorts false first and is stable, so posts that are also first
          // posts move to the front. Example: valid posts [A, B, C] with C a first post gives [C,
          // A, B], and C becomes KeyPreCurrentPostId.
          vosts = vosts.OrderBy(p => !firstPosts.Any(fp => fp.Key == p.Key)).ToList();
          if (vosts != null && vosts.Count > 0)
          {
            customerVariables.Add("KeyPreCurrentPostId", vosts[0].Key.ToString());
          }
        }

        var getNextStateArgs = new GetNextStateArgs(ActivityInstanceID, variables);
        getNextStateArgs.SetCustomerVariables(customerVariables);
        var result = BOSWorkflowServiceHelper.GetNextState(Ctx, getNextStateArgs);
        // Overwritten on every result; all calls use the same activity instance, and later code
        // reads Lines and Activities from it.
        ProcessDefine = result.Process;
        List<Activity> actList = result.NextActivities;
        if (actList != null)
        {
          var nextDelWith = new ActivityNextDealWith(item.Id);
          foreach (Activity act in actList)
          {
            // An ApprovalActivity is always kept, and only the first vote rule of its first action
            // event decides countersign. Any other activity is kept once for each ApprovalAction
            // event it has, with countersign checked through HasCountersignAction.
            if (act is ApprovalActivity)
            {
              ApprovalAction action = ((ApprovalActivity)act).ActionEvents[0] as ApprovalAction;
              if (action.VoteRule != null)
              {
                var rule = action.VoteRule.GetConstValue<IEnumerable<VoteRule>>();
                if (rule != null)
                {
                  if (rule.Count() > 0)
                  {
                    var vRule = rule.ElementAt(0);
                    if (vRule.IsCountersign)
                    {
                      NextCountersignActivityIds.Add(act.ActivityId);
                    }
                  }
                }
              }
              nextDelWith.AddNextActivity(act);
            }
            else
            {
              foreach (var actionEvent in act.ActionEvents)
              {
                if (actionEvent is Kingdee.BOS.Workflow.ActionEvents.ApprovalAction)
                {
                  if (HasCountersignAction(act))
                  {
                    NextCountersignActivityIds.Add(act.ActivityId);
                  }
                  nextDelWith.AddNextActivity(act);
                }
              }
            }
          }
          // The map is expected to be keyed by activity instance id, with a comma-separated list
          // of entries split on ':' whose second part parses as an activity id.
          string myCusJson = null;
          if (customerVariables.TryGetValue("KeyBackwardRejectActs", out myCusJson) && !string.IsNullOrWhiteSpace(myCusJson))
          {
            backwardActsDic = KDObjectConverter.DeserializeObject<Dictionary<string, string>>(myCusJson);
          }
          if (backwardActsDic.ContainsKey(ActivityInstanceID))
          {
            IList<int> historyActList = new List<int>();
            var actIdsString = backwardActsDic[ActivityInstanceID];
            if (!string.IsNullOrWhiteSpace(actIdsString))
            {
              var actsStrList = actIdsString.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
              // Walks the entries from last to first. Example: "a:3,b:5" gives history [5, 3];
              // entries with fewer than two parts or a non-numeric second part are dropped.
              for (int i = actsStrList.Length - 1; i >= 0; i--)
              {
                int activityId = 0;
                var actIdAndinstIdStrList = actsStrList[i].Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                if (actIdAndinstIdStrList.Length >= 2 && int.TryParse(actIdAndinstIdStrList[1], out activityId))
                  historyActList.Add(activityId);
              }
            }
            // Jump-back candidates are activities in the history that are interactive predecessors
            // of the current activity and are not already next activities; they come out in
            // process definition order.
            var preInteraActIds = ActivityDefine.GetPreInteractiveActivities(ProcessDefine);
            var nextActIds = actList.Select(i => { return i.ActivityId; }).ToList();
            var jumpActList = ProcessDefine.Activities.Where(i => historyActList.Contains(i.ActivityId))
              .Where(i => preInteraActIds.Contains(i.ActivityId))
              .Where(i => !nextActIds.Contains(i.ActivityId))
              .ToList();
            // Added in reverse definition order. Countersign ids are de-duplicated here, unlike
            // the main next list above.
            for (int i = jumpActList.Count - 1; i >= 0; i--)
            {
              var curActivity = jumpActList[i];
              nextDelWith.AddAvailableActivity(curActivity);
              if (!NextCountersignActivityIds.Contains(curActivity.ActivityId) && HasCountersignAction(curActivity))
              {
                NextCountersignActivityIds.Add(curActivity.ActivityId);
              }
            }
          }
          // Dictionary.Add throws if two approval results share an id.
          SpecifyNextDealWithList.Add(item.Id, nextDelWith);
          // Reject results read the workflow system parameter each time: FRejectToParticipants on
          // gives NoPolicy, otherwise ButtontResult, which changes how
          // GetRejectPolicyNextActHandler picks handlers.
          if (item.ApprovalType == Kingdee.BOS.Workflow.Models.EnumStatus.AssignResultApprovalType.Reject)
          {
            var basicPara = SystemParameterServiceHelper.Load(Ctx, 0, 0, "WF_SystemParameter", 0, true);
            var rejectToParticipants = ObjectUtils.Object2Bool(basicPara["FRejectToParticipants"], false);
            if (rejectToParticipants)
            {
              SetRejectPolicy(item.Id, RejectPolicy.NoPolicy);
            }
            else
            {
              SetRejectPolicy(item.Id, RejectPolicy.ButtontResult);
            }
          }
          // Applies only when no next activity is an ApprovalActivity and the current activity's
          // first action event is an ApprovalAction.
          if (!nextDelWith.NextActivitysList.Any(r => r is ApprovalActivity) && ActivityDefine != null && !ActivityDefine.ActionEvents.IsEmpty() && ActivityDefine.ActionEvents[0] is ApprovalAction)
          {
            var approvalAction = ActivityDefine.ActionEvents[0] as ApprovalAction;
            // 增加的逻辑主要解决驳回到发起人时，修改启用驳回到发起人开关后，需要在第一个节点中初始化这个参数,非退回到发起人节点从发起人节点初始化
            if (item.ApprovalType == Kingdee.BOS.Workflow.Models.EnumStatus.AssignResultApprovalType.Reject
              && item.Id == "Reject"
              && ((approvalAction.IsRejectStartNode != null && approvalAction.IsRejectStartNode.GetConstValue<bool>()))
              )
            {
              // Activity id 1 is treated as the start node. It is moved to the front of the
              // available list, and moved or inserted at the front of the next list, so it is
              // offered first.
              var rRejectStarNodex = nextDelWith.AvailableNextActivities.FirstOrDefault(r => r.ActivityId == 1);
              if (rRejectStarNodex != null)
              {
                nextDelWith.AvailableNextActivities.Remove(rRejectStarNodex);
                nextDelWith.AvailableNextActivities.Insert(0, rRejectStarNodex);
                if (nextDelWith.NextActivitysList.Any(r => r.ActivityId == 1))
                {
                  rRejectStarNodex = nextDelWith.NextActivitysList.FirstOrDefault(r => r.ActivityId == 1);
                  nextDelWith.NextActivitysList.Remove(rRejectStarNodex);
                  nextDelWith.NextActivitysList.Insert(0, rRejectStarNodex);
                }
                else
                {
                  nextDelWith.NextActivitysList.Insert(0, rRejectStarNodex);
                }
              }
              // Stable sort on "not activity 1" moves the start node first and keeps the rest in
              // order, e.g. reject ids [3, 1, 2] become [1, 3, 2]. This runs even when no start
              // node was found among the available activities.
              RejectPersonModelList.ModelList = RejectPersonModelList.ModelList.OrderBy(r => r.ActivityId != 1).ToList();
            }

          }
          // The jump chain is only computed for Button-type results.
          var assignResult = assign.ApprovalAction.FirstOrDefault(r => r.Id == item.Id);
          if (assignResult != null && assignResult.ApprovalType == EnumStatus.AssignResultApprovalType.Button)
          {
            Dictionary<int, Activity> nextActivityList = new Dictionary<int, Activity>();
            // Keyed by activity id, so duplicates collapse; the jump logic runs only when exactly
            // one distinct next activity exists.
            nextDelWith.NextActivitysList.ToList().ForEach((r)=> { nextActivityList[r.ActivityId] = r; });
            if (nextActivityList.Count == 1)
            {
              var currentAct = nextActivityList.ElementAt(0).Value;
              MapStateResult status = MapStateResult.NoChange;
              result.NextActivitieStatus.TryGetValue(currentAct.ActivityId, out status);
              // When the engine marks that single next activity as Jump, the jump list is rebuilt
              // from scratch. Chain members not already available are also made available, so they
              // get person models later.
              if (status == MapStateResult.Jump)
              {
                var _activityIdsStock = new List<int>();
                nextDelWith.JumpActivitysList.Clear();
                var activityList = GetCanJumpActivities(ActivityDefine, _activityIdsStock, 0, currentAct);

                activityList.Where(act => !nextDelWith.AvailableNextActivities.Any(p => p.ActivityId == act.ActivityId)).ToList().ForEach(act =>
                {
                  nextDelWith.AddAvailableActivity(act);
                });
                nextDelWith.JumpActivitysList.AddRange(activityList);
              }
            }
          }          
        }
      }
    }

    /// <summary>
    /// Recursively follows the process lines from an activity to collect approval activities that a
    /// jump can pass through. It stops at a target reached before (activityIdsStock is shared
    /// across the recursion), at targets that do not allow jumping, at manual operations, or when
    /// no matching target exists. Example: with A to B to C all jumpable and interactive, calling
    /// it from A gives [B, C].
    /// </summary>
    private List<Activity> GetCanJumpActivities(Activity activity, List<int> activityIdsStock, int depth,Activity nextActivity)
    {
      List<Activity> result = new List<Activity>();

      //找到目标节点
      List<int> targetIds = new List<int>();
      foreach (Line line in ProcessDefine.Lines)
      {
        if (line.SourceId == activity.ActivityId && line.SourceId != null)
        {
          // A line counts when it has no condition, an empty one, or one that after removing
          // spaces and turning "==" into "=" contains ActionResult='01' or ActionResult='Consent'.
          // Example: "ActionResult == '01' && x" becomes "ActionResult='01'&&x" and matches.
          if (line.TargetId != null)
          {
            //增加结果是 【01 同意】的结果才可跳转
            if(line.TransitionCondition == null ||   (line.TransitionCondition != null && string.IsNullOrWhiteSpace(line.TransitionCondition.ConditionExpression)) || line.TransitionCondition.ConditionExpression == "ActionResult == '01'" || line.TransitionCondition.ConditionExpression.Replace(" ", "").Replace("==","=").Contains("ActionResult='01'") || line.TransitionCondition.ConditionExpression == "ActionResult == 'Consent'" || line.TransitionCondition.ConditionExpression.Replace(" ", "").Replace("==","=").Contains("ActionResult='Consent'"))
            {
              targetIds.Add(Convert.ToInt32(line.TargetId));
            }
          }
        }
      }
      // Only targets that are NativeActivity instances with at least one ApprovalAction event
      // survive the filter below.
      if (targetIds.Count == 0)
        return result;
      //过滤出含有审批操作的节点
      var targets = ProcessDefine.Activities.Where(t => targetIds.Contains(t.ActivityId))
            .Where(r => r is NativeActivity).Select(r => r as NativeActivity)
            .Where(r => r != null && r.ActionEvents != null && r.ActionEvents.Any(p => p is ApprovalAction))
            .ToArray();
      if (!targets.Any()) return result;
      int targetId = 0;
      // With several targets, only the first call (which passes nextActivity) can choose; if its
      // activity is not among them the walk ends. Recursive calls pass null and take the first
      // target.
      if (targets.Length > 1 && nextActivity != null)
      {
        var target = targets.FirstOrDefault(x => x.ActivityId == nextActivity.ActivityId);
        if (target != null)
          targetId = target.ActivityId;
        else
          return result;
      }
      else
        targetId = targets.FirstOrDefault().ActivityId;
      // Marks the target as visited before going deeper, so a loop in the process graph ends the
      // walk instead of recursing again.
      if (activityIdsStock.Contains(targetId))
      {
        return result;
      }
      activityIdsStock.Add(targetId);

      Activity targetActivity = ProcessDefine.Activities.FirstOrDefault(t => t.ActivityId == targetId);
      if (targetActivity == null)
        return result;
      //目标节点存在交互操作
      ActionEvent actionEvent = null;
      // Only interactive targets are returned, but a non-interactive one is still walked through
      // if it allows jumping.
      if (WorkflowAttributeHelper.HasInteractiveActionEvent(targetActivity, out actionEvent))
      {
        result.Add(targetActivity);
      }
      // ApprovalActivity uses its CanJump flag; a native activity evaluates its first
      // ApprovalAction's CanJump with a new empty ActionEventContext, and a missing CanJump counts
      // as false.
      if (targetActivity is ApprovalActivity)
      {
        var approval = targetActivity as ApprovalActivity;
        if (!approval.CanJump)
        {
          return result;
        }
      }
      else if (targetActivity is ManualOperationActivity)
      {
        return result;
      }
      else if (targetActivity is NativeActivity)
      {
        var operation = targetActivity as NativeActivity;
        var approvalAction = operation.ActionEvents.FirstOrDefault(item => item is ApprovalAction);
        if (approvalAction != null && approvalAction is ApprovalAction)
        {
          var action = approvalAction as ApprovalAction;
          var canJump = action != null && action.CanJump != null && action.CanJump.GetValue(new ActionEventContext());
          if (!canJump)
          {
            return result;
          }
        }
      }
      //剔除前置操作，避免循环跳转
      List<int> sourceIds = new List<int>();
      foreach (Line line in ProcessDefine.Lines)
      {
        if (line.TargetId == targetActivity.ActivityId && line.TargetId != null)
        {
          if (line.SourceId != null)
          {
            sourceIds.Add(Convert.ToInt32(line.SourceId));
          }
        }
      }

      // The recursive step passes nextActivity as null and is wrapped in RecursionLimitUtils.Run
      // with depth passed by reference and a limit of 100.
      List<Activity> next = Kingdee.BOS.Util.RecursionLimitUtils.Run<List<Activity>>(ref depth, 100, () =>
      {
        return GetCanJumpActivities(targetActivity, activityIdsStock, depth, null);
      });
      result.AddRange(next);
      return result;
    }
    /// <summary>
    /// Returns false for every ApprovalActivity without inspecting it. For other activities it
    /// scans each ApprovalAction event and looks only at the first vote rule's IsCountersign.
    /// </summary>
    private bool HasCountersignAction(Activity activity)
    {
      var hasCountersignActivity = false;
      if (activity is Kingdee.BOS.ApprovalFlow.Elements.ApprovalActivity == false)
      {
        foreach (var actionEvent in activity.ActionEvents)
        {
          if (actionEvent is Kingdee.BOS.Workflow.ActionEvents.ApprovalAction)
          {
            var action = (Kingdee.BOS.Workflow.ActionEvents.ApprovalAction)actionEvent;
            if (action.VoteRule != null)
            {
              var rule = action.VoteRule.GetConstValue<IEnumerable<Kingdee.BOS.Workflow.Assignment.VoteRule>>();
              if (rule != null)
              {
                if (rule.Count() > 0)
                {
                  var vRule = rule.ElementAt(0);
                  if (vRule.IsCountersign)
                  {
                    hasCountersignActivity = true;
                    break;
                  }
                }
              }
            }
          }
        }
      }
      return hasCountersignActivity;
    }

    /// <summary>
    /// For each result, builds one person model per next activity and one per available activity
    /// not already in the next list. A model is only built for activities with an ApprovalAction
    /// event. When the activity is also a reject target, the model copies that reject model's
    /// handler list, so earlier handlers are offered again.
    /// </summary>
    private void BuildNextPesonModelList()
    {
      foreach (var item in SpecifyNextDealWithList.Values)
      {
        foreach (Activity act in item.NextActivitysList)
        {
          ActionEvent actionEvent = act.ActionEvents.FirstOrDefault((p) => p is ApprovalAction);
          if (actionEvent is ApprovalAction)
          {
            Kingdee.BOS.Workflow.Models.ApprovalAssignment.NextPersonModel model = new Kingdee.BOS.Workflow.Models.ApprovalAssignment.NextPersonModel();
            model.ActivityId = act.ActivityId;
            model.ActivityName = act.DisplayName;
            var reject = RejectPersonModelList.ModelList.FirstOrDefault((p) => p.ActivityId == model.ActivityId);
            if (reject != null)
            {
              model.ActHandlerList = reject.ActHandlerList;
            }
            // Only copies ActivityCanSpecifyNext into _canSpecifyNextHandle; repeated calls give
            // the same value.
            InitModelPolicy();
            item.AddNextPersonModel(model);
          }
        }
        foreach (var act in item.AvailableNextActivities)
        {
          if (!item.NextActivitysList.Any((i) => i.ActivityId == act.ActivityId))
          {
            ActionEvent actionEvent = act.ActionEvents.FirstOrDefault((p) => p is ApprovalAction);
            if (actionEvent is ApprovalAction)
            {
              Kingdee.BOS.Workflow.Models.ApprovalAssignment.NextPersonModel model = new Kingdee.BOS.Workflow.Models.ApprovalAssignment.NextPersonModel();
              model.ActivityId = act.ActivityId;
              model.ActivityName = act.DisplayName;
              var reject = RejectPersonModelList.ModelList.FirstOrDefault((p) => p.ActivityId == model.ActivityId);
              if (reject != null)
              {
                model.ActHandlerList = reject.ActHandlerList;
              }
              InitModelPolicy();
              item.AddAvailablePersonModel(model);
            }
          }
        }
        foreach (var act in item.JumpActivitysList)
        {
          ActionEvent actionEvent = act.ActionEvents.FirstOrDefault((p) => p is ApprovalAction);
          if (actionEvent is ApprovalAction)
          {
            // A jump activity reuses the model already in AvailableNextPersonModels when one
            // exists, so both lists then refer to the same object; otherwise a fresh model without
            // handlers is made.
            var currentModel = item.AvailableNextPersonModels.ModelList.FirstOrDefault(r => r.ActivityId == act.ActivityId);
            if (currentModel == null)
            {
              currentModel = new Kingdee.BOS.Workflow.Models.ApprovalAssignment.NextPersonModel();
              currentModel.ActivityId = act.ActivityId;
              currentModel.ActivityName = act.DisplayName;
              InitModelPolicy();
            }
            item.AddJumpPersonModel(currentModel);
          }
        }
      }
    }
    private void InitModelPolicy()
    {
      _canSpecifyNextHandle = ActivityCanSpecifyNext;
    }
    /// <summary>
    /// Makes one model per backward activity instance that has an ApprovalAction. It keeps the
    /// instance id and its user list as ActHandlerList. Only the start node (activity 1) also gets
    /// UserList and SelectUserList preset.
    /// </summary>
    private NextPersonModelList BuildRejecPersonModelList(List<Kingdee.BOS.Workflow.Models.ApprovalAssignment.RejectActModel> rejectActivityList)
    {
      NextPersonModelList rejectModelList = new NextPersonModelList();
      foreach (Kingdee.BOS.Workflow.Models.ApprovalAssignment.RejectActModel activity in rejectActivityList)
      {
        Kingdee.BOS.Workflow.Models.ApprovalAssignment.NextPersonModel model = new Kingdee.BOS.Workflow.Models.ApprovalAssignment.NextPersonModel();

        model.ActHandlerList = activity.UserList;
        model.ActivityId = activity.ActivityId;
        model.ActivityInst = activity.ActInstId;
        model.ActivityName = activity.ActivityDefine.DisplayName;
        ActionEvent actionEvent = activity.ActivityDefine.ActionEvents.FirstOrDefault((p) => p is ApprovalAction);
        if (actionEvent is ApprovalAction)
        {
          InitModelPolicy();
          if (activity.ActivityId == 1)
          {
            model.UserList = activity.UserList;
            model.SelectUserList = activity.UserList;
          }
          rejectModelList.ModelList.Add(model);
        }
      }
      return rejectModelList;
    }
    private string ParticipantTypeStr(IMember member)
    {
      if (member is UserMember)
      {
        return ResManager.LoadKDString("用户", "002406030017329", SubSystemType.WORKFLOW, new object[0]);
      }
      if (member is DepartmentMemeber)
      {
        return ResManager.LoadKDString("部门", "002406030017332", SubSystemType.WORKFLOW, new object[0]);
      }
      if (member is PostMemeber)
      {
        return ResManager.LoadKDString("岗位", "002406030017335", SubSystemType.WORKFLOW, new object[0]);
      }
      if (member is RoleMember)
      {
        return ResManager.LoadKDString("角色", "002406030017338", SubSystemType.WORKFLOW, new object[0]);
      }
      if (member is StaffMember)
      {
        return ResManager.LoadKDString("职员", "002406030017341", SubSystemType.WORKFLOW, new object[0]);
      }
      if (member is ReportLineMemeber)
      {
        return ResManager.LoadKDString("汇报关系", "002406030017344", SubSystemType.WORKFLOW, new object[0]);
      }
      if (member is VariableMember)
      {
        return ResManager.LoadKDString("流程变量", "002406030017347", SubSystemType.WORKFLOW, new object[0]);
      }
      return "";
    }

    #region public

    /// <summary>
    /// Rejection is refused only when no backward activity produced a reject model; the message is
    /// localized.
    /// </summary>
    public bool CanReject(out string msg)
    {
      msg = "";
      bool result = true;
      if (RejectPersonModelList.ModelList.Count == 0)
      {
        result = false;
        msg = ResManager.LoadKDString("当前节点为第一个审批节点，没有可驳回的节点！", "002406030017350", SubSystemType.WORKFLOW, new object[0]);
      }
      return result;
    }

    /// <summary>
    /// Indexes by result id, so an unknown id throws. Models without selected users are skipped
    /// unless getEmptyList is true. Two models with the same activity id would make Add throw.
    /// </summary>
    public Dictionary<int, List<UserMember>> GetConsentNextHandler(string result, bool getEmptyList = false)
    {
      Dictionary<int, List<UserMember>> dictionary = new Dictionary<int, List<UserMember>>();
      if (SpecifyNextDealWithList != null)
      {
        foreach (Kingdee.BOS.Workflow.Models.ApprovalAssignment.NextPersonModel next in SpecifyNextDealWithList[result].NextPersonModelsList.ModelList)
        {
          if (getEmptyList || !ListUtils.IsEmpty<UserMember>(next.SelectUserList))
            dictionary.Add(next.ActivityId, next.SelectUserList);
        }
      }
      return dictionary;
    }

    /// <summary>
    /// Under ButtontResult, the first model per activity wins and the reject-history handlers
    /// (ActHandlerList) are preferred over the current selection. Under any other policy, only a
    /// non-empty selection is used and there is no duplicate-id guard.
    /// </summary>
    public Dictionary<int, List<UserMember>> GetRejectPolicyNextActHandler(string result)
    {
      var dictionary = new Dictionary<int, List<UserMember>>();
      if (SpecifyNextDealWithList != null)
      {
        foreach (var item in SpecifyNextDealWithList[result].NextPersonModelsList.ModelList)
        {
          if (GetRejectPolicy(result) == RejectPolicy.ButtontResult)
          {
            if (!dictionary.ContainsKey(item.ActivityId))
            {
              if (!ListUtils.IsEmpty<UserMember>(item.ActHandlerList))
              {
                dictionary.Add(item.ActivityId, item.ActHandlerList);
              }
              else
              {
                dictionary.Add(item.ActivityId, item.SelectUserList);
              }
            }
          }
          else
          {

            if (!ListUtils.IsEmpty<UserMember>(item.SelectUserList))
            {
              dictionary.Add(item.ActivityId, item.SelectUserList);
            }

          }
        }
      }
      return dictionary;
    }

    /// <summary>
    /// Same selection rules as GetRejectPolicyNextActHandler, but limited to available models of
    /// activity 1; here NoPolicy also prefers the reject-history handlers.
    /// </summary>
    public Dictionary<int, List<UserMember>> GetRejectStartNodeNextActHandler(string result)
    {
      var dictionary = new Dictionary<int, List<UserMember>>();
      if (SpecifyNextDealWithList != null)
      {
        foreach (var item in SpecifyNextDealWithList[result].AvailableNextPersonModels.ModelList.Where(r => r.ActivityId == 1).ToList())
        {
          if (GetRejectPolicy(result) == RejectPolicy.ButtontResult || GetRejectPolicy(result) == RejectPolicy.NoPolicy)
          {
            if (!dictionary.ContainsKey(item.ActivityId))
            {
              if (!ListUtils.IsEmpty<UserMember>(item.ActHandlerList))
              {
                dictionary.Add(item.ActivityId, item.ActHandlerList);
              }
              else
              {
                dictionary.Add(item.ActivityId, item.SelectUserList);
              }
            }
          }
          else
          {

            if (!ListUtils.IsEmpty<UserMember>(item.SelectUserList))
            {
              dictionary.Add(item.ActivityId, item.SelectUserList);
            }

          }
        }
      }
      return dictionary;
    }

    /// <summary>
    /// Recomputes the actual participants of every available model for a result. The selected
    /// handlers are read once before the loop, so the service sees the selections as they were
    /// before this call overwrites them.
    /// </summary>
    public void SetNextHandler(string result, Dictionary<string, string> variables, int postId, Dictionary<string, string> customerVariables = null)
    {
      // 获取到选定的部分处理人
      Dictionary<int, List<UserMember>> nextHandler = GetConsentNextHandler(result);
      // 获取所有可选处理节点
      Dictionary<int, Activity> canSelectActivityDic = new Dictionary<int, Activity>();
      List<Kingdee.BOS.Workflow.Models.ApprovalAssignment.NextPersonModel> personModelList = new List<Kingdee.BOS.Workflow.Models.ApprovalAssignment.NextPersonModel>();
      // 注意 AvailableNextActivities 包含了 NextActivitysList
      foreach (var act in SpecifyNextDealWithList[result].AvailableNextActivities)
      {
        if (!canSelectActivityDic.ContainsKey(act.ActivityId))
        {
          canSelectActivityDic.Add(act.ActivityId, act);
        }
      }
      // 需要根据页面上最终选择的模型（含人员）计算下个节点处理人
      // 完整处理模型：操作结果（可能有多个）->下一步模型(可以是同一个节点模型，多个节点模型)->模型人员
      personModelList = SpecifyNextDealWithList[result].AvailableNextPersonModels.ModelList;
      foreach (var pModel in personModelList)
      {
        // 获取模型对应的实例
        Activity _activity;
        if (!canSelectActivityDic.TryGetValue(pModel.ActivityId, out _activity))
        {
          // An id with no matching available activity gets a blank ApprovalActivity, so its
          // ActivityId is the type's default.
          _activity = new ApprovalActivity();
        }

        // Target state: for a backward reject whose flag is "True" it is the model's own activity
        // id; otherwise a parsable KeyRejectReturnAct is used, e.g. "5" gives 5 and a non-numeric
        // value gives 0; jump-list membership overrides both.
        var targetStateKey = 0;
        if (customerVariables != null)
        {
          if (IsBackwardReject(result) && customerVariables.ContainsKey("KeyIsActionResultReject"))
          {
            var isActionResultReject = customerVariables["KeyIsActionResultReject"];
            if (isActionResultReject != null)
            {
              if (isActionResultReject.ToString() == true.ToString())
              {
                targetStateKey = _activity.ActivityId;
              }
            }
          }
          else if (customerVariables.ContainsKey("KeyRejectReturnAct"))
          {
            var targetStateString = Convert.ToString(customerVariables["KeyRejectReturnAct"]);
            if (!int.TryParse(targetStateString, out targetStateKey))
            {
              targetStateKey = 0;
            }
          }
        }
        if (SpecifyNextDealWithList[result].JumpActivitysList.Any(r => r.ActivityId == _activity.ActivityId))
        {
          targetStateKey = _activity.ActivityId;
        }
        var getPreNextHandlerArgs = new GetPreNextHandlerArgs()
        {
          ActInstId = ActivityInstanceID,
          Activity = _activity,
          NextHandler = nextHandler,
          PostId = postId,
          TargetStateKey = targetStateKey,
          Variables = variables,
          CustomerVariables = customerVariables
        };
        // A failing lookup is logged and replaced by an empty list, so the model ends with no
        // users and GetConsentNextHandler then skips that activity.
        try
        {
          pModel.ActualParticipantsList = BOSWorkflowServiceHelper.GetPreNextHandler(Ctx, getPreNextHandlerArgs);
        }
        catch (Exception ex)
        {
          LoggerWithContext.Error(Ctx, "AssignNextHandleWrapper", "解析下一步处理人出错", ex);
          pModel.ActualParticipantsList = new List<ActualParticipants>();
        }
        List<UserMember> userList = new List<UserMember>();
        foreach (ActualParticipants participants in pModel.ActualParticipantsList)
        {
          userList.AddRange(participants.ActualUserMember);
        }
        // 更新模型选择人员
        pModel.UserList = userList;
        pModel.SelectUserList = userList;
      }
    }

    /// <summary>
    /// A result counts as a backward reject when it has more available models than next models,
    /// meaning extra targets were added (jump-backs, start node or jump chain). Example: 1 next
    /// model and 3 available gives true; an unknown result id gives false.
    /// </summary>
    public bool IsBackwardReject(string assignResultId)
    {
      var isBackWardReject = false;

      ActivityNextDealWith actModel = null;
      if (SpecifyNextDealWithList.TryGetValue(assignResultId, out actModel))
      {
        if (actModel.AvailableNextPersonModels.ModelList.Count > actModel.NextPersonModelsList.ModelList.Count)
        {
          isBackWardReject = true;
        }
      }
      return isBackWardReject;
    }

    #endregion

  }
}
