/*
 * Turns the placeholders of a workflow template's dynamic text into readable text: names of the
 * originator, approvers, posts and organisation, plus action results, dispositions and an
 * approval-link token. Each member reads the ActionEventContext held in the inherited _context
 * field. It reads either from its ActivitySession dictionary or through
 * ServiceProvider.WorkflowData lookups keyed by the BOS context and a process or activity instance
 * id. The previous-approver and result members call the inherited GetLastInteractiveActInstId to
 * find the last interactive activity instance and the type code it reports, while the per-activity
 * lookups resolve an instance through the inherited GetBackActInstId.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Engine;
using Kingdee.BOS.Core;
using Kingdee.BOS.Workflow.Providers;

namespace Kingdee.BOS.Workflow
{
    /// <summary>
    /// 此类用于动态文本(工作流模板动态文本)
    /// </summary>
    public class WFWapperForDynamicText : WFWrapper
    {
        public WFWapperForDynamicText(ActionEventContext ctx)
            : base(ctx)
        {
        }

        public WFWapperForDynamicText(ActionEventContext ctx, bool isPreExecute)
            : base(ctx, isPreExecute)
        {
        }

        #region init
        public override string Originator
        {
            get
            {
                // The originator id on the process instance is converted to int for the user-name
                // lookup, while OriginatorOrg below converts the same id to long.
                var originatorName = ServiceProvider.WorkflowData.GetUserNameByUserId(_context.BOSContext, Convert.ToInt32(_context.ProcessInstance.OriginatorId));
                return originatorName;
            }
        }

        public override string OriginatorPost
        {
            get
            {
                var originatorPostName = ServiceProvider.WorkflowData.GetOriginatorPostName(_context.BOSContext, _context.ProcessInstanceId);
                return originatorPostName;
            }
        }

        public override string OriginatorOrg
        {
            get 
            { 
                var originatorOrgName=ServiceProvider.WorkflowData.GetOriginatorOrgName(_context.BOSContext, Convert.ToInt64(_context.ProcessInstance.OriginatorId)); 
                return originatorOrgName; 
            }
        }

        public virtual string CurrentApprover
        {
            get
            {
                // An empty activity session or a missing KEY_CurrentApprover entry gives an empty
                // string rather than null.
                if (!ListUtils.IsEmpty(_context.ActivitySession) && _context.ActivitySession.ContainsKey(KEY_CurrentApprover))
                {
                    return ObjectUtils.Object2String(_context.ActivitySession[KEY_CurrentApprover]);
                }
                return "";
            }
        }

        public virtual string RealApprover
        {
            get
            {
                // Same pattern as CurrentApprover, reading the KEY_RealApprover entry of the
                // activity session instead.
                if (!ListUtils.IsEmpty(_context.ActivitySession) && _context.ActivitySession.ContainsKey(KEY_RealApprover))
                {
                    return ObjectUtils.Object2String(_context.ActivitySession[KEY_RealApprover]);
                }
                return "";
            }
        }

        public override string PreviousApprover
        {
            get
            {
                int approverType;
                string preActInstId = GetLastInteractiveActInstId(out approverType);
                // When the last interactive instance reports type 0 or 1, the originator's name is
                // returned and preActInstId is not used.
                if (approverType == 0 || approverType == 1)
                {
                    return Originator;
                }
                var previousApproverName = ServiceProvider.WorkflowData.GetActivityApprovalActionExecutorName(_context.BOSContext, preActInstId);
                return previousApproverName;
            }
        }

        public override string PreviousApproverPost
        {
            get
            {
                // During pre-execution the cached _previousApproverPost is returned as is, without
                // any lookup.
                if (_isPre)
                {
                    return _previousApproverPost;
                }
                int approverType;
                string preActInstId = GetLastInteractiveActInstId(out approverType);
                // The checks run in this order: type 0 falls back to the originator's post before
                // any query. Otherwise the post id is fetched first, so a zero id falls back to
                // the originator's post for type 1 or to empty text for other types. Only a
                // non-zero id leads to the post-name lookup.
                if (approverType == 0)
                {
                    return OriginatorPost;
                }
                long postId = ServiceProvider.WorkflowData.GetActivityApprovalActionExecutorPost(_context.BOSContext, preActInstId);
                if (approverType == 1 && postId == 0)
                {
                    return OriginatorPost;
                }
                if (postId == 0)
                {
                    return string.Empty;
                }


                var previousApproverPostName = ServiceProvider.WorkflowData.GetActivityApprovalActionExecutorPostName(_context.BOSContext, preActInstId);
                return previousApproverPostName;

 

            }
        }

        public override string GetApprovalActionExecutor(int activityId)
        {
            // The activity id is mapped to an activity instance id through the inherited
            // GetBackActInstId, and the executor name recorded for that instance is returned; the
            // two methods below use the same mapping for the post name and for the names of all
            // executors.
            string actInstId = GetBackActInstId(activityId);
            var executorName = ServiceProvider.WorkflowData.GetActivityApprovalActionExecutorName(_context.BOSContext, actInstId);
            return executorName;
        }

        public override string GetApprovalActionExecutorPost(int activityId)
        {
            string actInstId = GetBackActInstId(activityId);
            var executorPostName = ServiceProvider.WorkflowData.GetActivityApprovalActionExecutorPostName(_context.BOSContext, actInstId);
            return executorPostName;
        }

        public override string GetApprovalActionExecutors(int activityId)
        {
            string actInstId = GetBackActInstId(activityId);
            var executorNames = ServiceProvider.WorkflowData.GetActivityApprovalActionExecutorNames(_context.BOSContext, actInstId);
            return executorNames;
        }

        public override string AssignResultName
        {
            get
            {
                object assignResultName = null;
                // TryGetValue leaves the value null when the key is missing, and the null check
                // below turns that into an empty string.
                _context.ActivitySession.TryGetValue("AssignResultName", out assignResultName);
                if (assignResultName != null)
                {
                    return assignResultName.ToString();
                }
                return "";
            }
        }

        public override string ActionResult
        {
            get
            {
                object actionResult = null;
                // A value in the activity session under "AssignResultName" takes precedence; only
                // when none is present is the result name of the last interactive activity
                // instance looked up, and that lookup is skipped when no instance id is found.
                _context.ActivitySession.TryGetValue("AssignResultName", out actionResult);
                if (actionResult == null)
                {
                    int approverType;
                    string actInstId = GetLastInteractiveActInstId(out approverType);
                    if (!string.IsNullOrWhiteSpace(actInstId))
                    {
                        actionResult = ServiceProvider.WorkflowData.GetActivityApprovalActionResultName(_context.BOSContext, actInstId);
                    }
                }
                if (actionResult != null)
                {
                    return actionResult.ToString();
                }
                return "";
            }
        }

        public override string Disposition
        {
            get
            {
                Object disposition = null;
                // The disposition stored for the current activity instance is tried first; a null
                // or empty value falls through to the back-trail search below.
                disposition = ServiceProvider.WorkflowData.GetActivityApprovalDisposition(_context.BOSContext, _context.ActivityInstanceId);
                if (disposition != null && !ObjectUtils.IsNullOrEmpty(disposition.ToString()))
                {
                    return disposition.ToString();
                }
                // 没有从当前流程实例的审批结果表中找到之前退回或提交的动作对应的意见，需要找退回前的交互活动对应的审批结果（后补逻辑）
                var activityIds = _context.Activity.Activity.GetInteractiveActivityIds(_context.Process.Process).Select(r => r.ToString()).ToArray();      //获取当前流程交互活动id列表
                // Example: "a1:10,b2:20,c3" splits into three entries, the filter keeps "a1:10"
                // and "b2:20", and scanning from the end picks "b2:20" if activity 20 is
                // interactive, so the disposition of instance "b2" is read.
                var backActivityInstanceIds = _context.ActivityInstance.BackActivityInstanceIds.Split(',');                                              //获取退回活动id列表 格式：活动实例ID:活动ID
                var interactiveBackActInstIds = backActivityInstanceIds.Where(r => r.Split(':').Length == 2).ToArray();                                 //过滤获取退回活动的交互活动id列表
                var lastInteractiveBackActInstId = interactiveBackActInstIds.Reverse().FirstOrDefault(r => activityIds.Contains(r.Split(':')[1]));      //获取最近的一个退回活动的交互活动
                //获取对应的审批结果
                if (!string.IsNullOrWhiteSpace(lastInteractiveBackActInstId))
                {
                    string actInstId = lastInteractiveBackActInstId.Split(':')[0];      //交互活动的实例ID
                    disposition = ServiceProvider.WorkflowData.GetActivityApprovalDisposition(_context.BOSContext, actInstId);
                }
                else
                {
                    // With no interactive entry in the back trail, the process-level opinion from
                    // GetProcSubmitOpinion is used instead.
                    disposition = ServiceProvider.WorkflowData.GetProcSubmitOpinion(_context.BOSContext, _context.ProcessInstanceId);
                }
                // Unlike the first check, this fallback value is returned even when its text is
                // empty.
                if (disposition != null)
                {
                    return disposition.ToString();
                }
                return "";
            }
        }

        public override string GetApprovalAssignItem(string assignResultId)
        {
            // Passes the assign result id together with the current activity instance id to the
            // provider and returns its text unchanged.
            var assignItem = ServiceProvider.WorkflowData.GetApprovalAssignItem(_context.BOSContext, assignResultId, _context.ActivityInstanceId);
            return assignItem;
        }

        public override string ApprovalUrl
        {
            get
            {
                // Walks the whole current call stack on each read and returns the literal token
                // "{WF.ApprovalUrl}" only when some frame is GetContent on the ApprovalAction
                // action-event type; for any other caller the property is empty.
                bool isInApprovalAction = new StackTrace().GetFrames().Select(frame => frame.GetMethod()).Any(m => m.Name == "GetContent" && m.DeclaringType.FullName == "Kingdee.BOS.Workflow.ActionEvents.ApprovalAction");
                if (isInApprovalAction)
                {
                    return "{WF.ApprovalUrl}";
                }
                return string.Empty;
            }
        }

        public override string MulLangApprovalUrl(int lcid)
        {
            bool isInApprovalAction = new StackTrace().GetFrames().Select(frame => frame.GetMethod()).Any(m => m.Name == "GetContent" && m.DeclaringType.FullName == "Kingdee.BOS.Workflow.ActionEvents.ApprovalAction");
            if (isInApprovalAction)
            {
                // The doubled braces in the interpolated string emit literal braces, so lcid 1033
                // yields "{WF.MulLangApprovalUrl(1033)}"; the same stack check as ApprovalUrl
                // chooses between this token and an empty string.
                return $"{{WF.MulLangApprovalUrl({lcid})}}";
            }
            return string.Empty;
        }

        #endregion
    }
}
