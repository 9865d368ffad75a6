/*
 * Builds the list of next workflow activities a mobile user can pick for the task named by an
 * assignment ID and a chosen result. GetWorkFlowNextActivities asks the workflow service for the
 * next state once per approval action of the task and joins the answers.
 * GetApprovalFlowNextActivities first loads the current activity definition. For "Consent" it
 * gathers the next approval or manual activities plus activities reachable by jumping over
 * skippable approval steps, and for "Reject" it lists the permitted reject targets. GetNextAct
 * fills _processDefine and _dictJumpActivitys, which the jump walk and InitSpecifyNextList then
 * read, so it must run before them.
 */
using Kingdee.BOS.Mobile.Web;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Common;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.ServiceHelper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Workflow.ActionEvents;
using Kingdee.BOS.ApprovalFlow.Elements;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 移动端下一步处理节点包装器
    /// </summary>
    internal class MobileNextHandleNodeWrapper
    {

        private Context _ctx;
        private string _assignId;
        private string _result;
        /// <summary>
        /// Set by GetNextAct from the next-state result; GetCanJumpActivities returns an empty list
        /// while it is null.
        /// </summary>
        public Process _processDefine;
        /// <summary>
        /// Set by GetApprovalFlowNextActivities; the jump walk starts from this activity.
        /// </summary>
        private Activity _activityDefine;
        /// <summary>
        /// Jump targets keyed by ActivityId, so a target reached twice is kept once; only cleared
        /// and refilled when a single next activity maps to Reject, so otherwise it keeps whatever
        /// an earlier call on this instance left.
        /// </summary>
        private Dictionary<int, Activity> _dictJumpActivitys = new Dictionary<int, Activity>();

        #region CTOR
        /// <summary>
        /// The result is later compared case-insensitively with "Consent" and "Reject"; any other
        /// value yields an empty list from GetApprovalFlowNextActivities.
        /// </summary>
        public MobileNextHandleNodeWrapper(Context ctx, 
            string assignId,
            string result)
        {
            this._ctx = ctx;
            this._assignId = assignId;
            this._result = result;
        }
        #endregion
        /// <summary>
        /// 移动端获取下级环节
        /// </summary>
        /// <returns></returns>
        internal List<Activity> GetWorkFlowNextActivities()
        {
            List<Activity> nexts = new List<Activity>();
            var assign = AssignmentServiceHelper.GetApprovalAssignByAssignId(_ctx, _assignId);
            string actInstId = AssignmentServiceHelper.GetActInstIdByAssignId(_ctx, _assignId);
            if (assign != null)
            {
                // Each approval action is tried on its own: a one-entry map of the assignment's
                // variable name to the action ID asks what would follow that choice, and the
                // activities for all actions are appended, so one activity can appear more than
                // once.
                foreach (var act in assign.ApprovalAction)
                {
                    Dictionary<string, string> assignResults = new Dictionary<string, string>();
                    assignResults.Add(assign.VariableName, act.Id);


                    var args = new GetNextStateArgs(actInstId, assignResults);
                    var nextResult = BOSWorkflowServiceHelper.GetNextState(_ctx, args);
                    var process = nextResult.Process;
                    var nextActs = nextResult.NextActivities;
                    foreach (var t in nextActs)
                    {
                        nexts.Add(t);
                    }
                }
            }
            return nexts;
        }
        /// <summary>
        /// 移动端获取下级环节
        /// </summary>
        /// <returns></returns>
        internal List<Activity> GetApprovalFlowNextActivities()
        {
            var nexts = new List<Activity>();
            var assign = AssignmentServiceHelper.GetApprovalAssignByAssignId(_ctx, _assignId);
            string actInstId = AssignmentServiceHelper.GetActInstIdByAssignId(_ctx, _assignId);
            bool isSpecifyNextPerson;
            // Loaded before the branch because InitSpecifyNextList reaches GetCanJumpActivities,
            // which starts its walk from this definition.
            _activityDefine = AssignmentServiceHelper.GetActDefineByAssignId(_ctx, _assignId, out isSpecifyNextPerson);
            //赋值指定下一步的环节定义
            if (StringUtils.EqualsIgnoreCase(_result, "Consent"))
            {
                nexts = this.InitSpecifyNextList(actInstId);
            }
            else if (StringUtils.EqualsIgnoreCase(_result, "Reject"))
            {
                nexts = this.InitRejectActList(actInstId);
            }
            return nexts;
        }
        /// <summary>
        /// 初始化执行下一步处理
        /// </summary>
        private List<Activity> InitSpecifyNextList(string activityInstanceID)
        {
            List<Activity> nexts = new List<Activity>();
            var dict = this.GetNextAct(activityInstanceID);
            foreach (var item in dict.Values)
            {
                // Only next activities that carry an ApprovalAction event are offered.
                ApprovalAction approvalAction = item.ActionEvents.FirstOrDefault(p => p is ApprovalAction) as ApprovalAction;
                if (approvalAction != null)
                {
                    nexts.Add(item);
                }
            }
            //可指定下一步的环节
            foreach (var act in _dictJumpActivitys.Values)
            {
                // Jump targets are added after the direct next activities, and only when no
                // activity with the same ID is already listed.
                ApprovalAction approvalAction = act.ActionEvents.FirstOrDefault(p => p is ApprovalAction) as ApprovalAction;
                if (approvalAction != null)
                {
                    if (!nexts.Any(t => t.ActivityId == act.ActivityId))
                        nexts.Add(act);
                }

            }
            return nexts;
        }

        private Dictionary<int, Activity> GetNextAct(string activityInstanceID)
        {
            Dictionary<int, Activity> dictAct = new Dictionary<int, Activity>();
            // A null result map asks for the next state without choosing an outcome.
            GetNextStateArgs args = new GetNextStateArgs(activityInstanceID, null);
            GetNextStateResult result = BOSWorkflowServiceHelper.GetNextState(_ctx, args);
            _processDefine = result.Process;
            List<Activity> nextActs = result.NextActivities;
            if (nextActs == null || nextActs.Count == 0)
            {
                return dictAct;
            }

            foreach (var act in nextActs)
            {
                // Only approval and manual activities count as next activities; any other kind is
                // dropped here.
                if ((act is ApprovalActivity) || (act is ManualOperationActivity))
                {
                    dictAct[act.ActivityId] = act;
                }
            }
            // Jump targets are only worked out when exactly one approval or manual activity
            // follows; with zero or several the filtered map is returned as is.
            if (dictAct.Count != 1)
            {
                return dictAct;
            }
            var nextAct = dictAct.ElementAt(0).Value;//只有一个下级环节
            MapStateResult state = MapStateResult.Reject;
            // The state the service maps to that single activity decides whether the jump walk
            // runs.
            result.NextActivitieStatus.TryGetValue(nextAct.ActivityId, out state);
            if (state == MapStateResult.Reject)
            {
                HashSet<int> activityIdsStock = new HashSet<int>();
                // The walk starts from the current activity and its visited-ID set begins empty.
                var targetIds = GetCanJumpActivities(_activityDefine, ref activityIdsStock);
                _dictJumpActivitys.Clear();
                foreach (var act in targetIds)
                {
                    _dictJumpActivitys[act.ActivityId] = act;
                }
            }
            return dictAct;
        }

        /// <summary>
        /// 获取可突破的环节
        /// </summary>
        /// <param name="activity">表示需要突破的环节</param>
        /// <param name="activityIdsStock"></param>
        /// <returns></returns>
        private List<Activity> GetCanJumpActivities(Activity activity,
            ref HashSet<int> activityIdsStock)
        {
            // Walks forward along lines while the path stays a single chain. With A→B→C, B a
            // jumpable approval with one incoming line and C a manual activity, starting at A
            // gives [B, C] if both have an interactive action event: B is added and the walk
            // continues, C is added and the walk stops because it is manual.
            List<Activity> nextActs = new List<Activity>();
            if (_processDefine == null)
            {
                return nextActs;
            }
            List<int> targetIds = new List<int>();
            foreach (var line in _processDefine.Lines)
            {
                if (line.SourceId == activity.ActivityId)
                {
                    if (line.TargetId != null)
                        targetIds.Add(Convert.ToInt32(line.TargetId));
                }
            }
            // No outgoing line, or a fork of two or more, ends the walk.
            if (targetIds.Count != 1)
            {
                return nextActs;
            }
            var targetId = targetIds[0];
            //循环
            if (activityIdsStock.Contains(targetId))
            {
                return nextActs;
            }
            activityIdsStock.Add(targetId);
            var nextAct = _processDefine.Activities.FirstOrDefault(t => t.ActivityId == targetId);
            if (nextAct == null)
            {
                return nextActs;
            }
            ActionEvent actionEvent = null;
            // An activity is listed only if it has an interactive action event, but the walk can
            // still pass through one that has none.
            if (WorkflowAttributeHelper.HasInteractiveActionEvent(nextAct, out actionEvent))
            {
                nextActs.Add(nextAct);
            }

            if ((nextAct is FinalApprovalActivity))
            {
                return nextActs;
            }

            //审批类环节：不可突破时停止
            if ((nextAct is ApprovalActivity))
            {
                if (!(nextAct as ApprovalActivity).CanJump)
                {
                    return nextActs;
                }
            }
            else if ((nextAct is ManualOperationActivity))
            {
                return nextActs;
            }
            
            List<int> sourceIds = new List<int>();
            foreach (var line in _processDefine.Lines)
            {
                if (line.TargetId == nextAct.ActivityId)
                {
                    if (line.SourceId != null)
                        sourceIds.Add(Convert.ToInt32(line.SourceId));
                }
            }
            // A target with more than one incoming line is a merge point, and the walk stops
            // there.
            if (sourceIds.Count > 1)
            {
                return nextActs;
            }
            //递归

            var nextJumpActs = GetCanJumpActivities(nextAct, ref activityIdsStock);
            nextActs.AddRange(nextJumpActs);
            return nextActs;
        }

        /// <summary>
        /// 初始化执行驳回处理
        /// </summary>
        /// <param name="activityInstanceID"></param>
        private List<Activity> InitRejectActList(string activityInstanceID)
        {
            List<Activity> nexts = new List<Activity>();
            //驳回许可的环节列表
            var backActInstList = ProcManageServiceHelper.GetBackActInstList(_ctx, activityInstanceID);
            foreach (var bck in backActInstList)
            {
                ApprovalAction approvalAction = bck.ActivityDefine.ActionEvents.FirstOrDefault(p => p is ApprovalAction) as ApprovalAction;
                if (approvalAction != null)
                {
                    nexts.Add(bck.ActivityDefine);
                }
            }
            return nexts;
        }

    }
}
