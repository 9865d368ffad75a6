/*
 * Resolves the wrapper members as ids for participant resolution: user ids, post ids and org ids
 * as strings, with lists joined by commas. Most members query ServiceProvider.WorkflowData with
 * the inherited _context and an activity instance id found through the inherited GetBackActInstId
 * or GetLastInteractiveActInstId. PreviousApproverPost instead walks the activity instance's
 * comma-separated back trail of "instanceId:activityId" entries from newest to oldest. It combines
 * rejection, cancellation and pre-execution state to pick the previous interactive instance, and
 * uses the private GetLastActInstId helper for one of its checks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Kingdee.BOS.Workflow.Engine;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Workflow.Providers;

namespace Kingdee.BOS.Workflow
{
    public class WFWrapperForParticipant:WFWrapper
    {
        public WFWrapperForParticipant(ActionEventContext ctx)
            : base(ctx)
        {
        }

        public WFWrapperForParticipant(ActionEventContext ctx, bool isPreExecute)
            : base(ctx, isPreExecute)
        {
        }

        public override string Originator
        {
            // Returns the raw originator id as text, so PreviousApprover's fallback below also
            // yields an id rather than a name.
            get { return _context.ProcessInstance.OriginatorId.ToString(); }
        }

        public override string OriginatorPost
        {
            get {
                string post = ServiceProvider.WorkflowData.GetOriginatorPost(_context.BOSContext, _context.ProcessInstanceId).ToString();
                return post;
            }
        }

        public override string OriginatorOrg
        {
            get { 
                string org=ServiceProvider.WorkflowData.GetOriginatorOrgId(_context.BOSContext, Convert.ToInt64(_context.ProcessInstance.OriginatorId)); 
                return org; 
            }
        }

        public override string PreviousApprover
        {
            get
            {
                int approverType;
                string preActInstId = GetLastInteractiveActInstId(out approverType);
                if (approverType == 0 || approverType == 1)
                {
                    // Type codes 0 and 1 fall back to the originator's id; otherwise the executor
                    // id of the previous interactive instance is returned as text.
                    return Originator;
                }
                string preExecutor = ServiceProvider.WorkflowData.GetActivityApprovalActionExecutorId(_context.BOSContext, preActInstId).ToString();
                return preExecutor;
            }
        }

        public override string PreviousApproverPost
        {
            get
            {
                string preActInstId = string.Empty;
                int preActivityId = 0;

                // preActivityId stays 0 unless an instance is chosen below, and 0 is what triggers
                // the fallback to the originator's post at the end.
                string backActIns = _context.ActivityInstance.BackActivityInstanceIds;

                // A skipped (discarded) activity uses its own state instance as the previous approver source.
                if (_context.ActivityInstance.Result == MapStateResult.Discarded)
                {
                    preActInstId = _context.ActivityInstance.StateInstanceId;
                    preActivityId = _context.ActivityInstance.MapStateId;
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(backActIns))
                    {
                        preActInstId = string.Empty;
                    }
                    else
                    {
                        // Interactive activity ids are put in a set for the membership checks in
                        // the scan and in GetLastActInstId.
                        var interactiveIds = new HashSet<int>(_context.Activity.Activity.GetInteractiveActivityIds(_context.Process.Process));
                        string[] backInstDetail = backActIns.Split(',');
                        bool findCurrentAct = false;//一条线路上可能有多次审批，当前激活活动回溯的只能是最后一次提交
                        bool isRejectRetrun = false;
                        bool isLastBackCurrent = false;

                        if (_context.ActivityInstance != null)
                        {
                            var customerVariables = _context.ActivityInstance.GetCustomerVariables();
                            // A missing variable dictionary or a missing "PreKeyRejectReturn" key
                            // counts as false; otherwise the value goes through Object2Bool.
                            isRejectRetrun = customerVariables != null && customerVariables.ContainsKey("PreKeyRejectReturn") ? customerVariables["PreKeyRejectReturn"].Object2Bool() : false;
                        }
                        //取得驳回相关信息
                        var rejectReturnActs = ServiceProvider.WorkflowData.GetRejectActInstId(_context.BOSContext, _context.ProcessInstanceId);

                        if (!_isPre || !isRejectRetrun)//如果是保存时的数据，驳回且重走不要进入判断，走原有逻辑
                        {
                            //是否是人工活动激活后重走后的情况，如：提交-退回-重提交
                            string lastActInstId = GetLastActInstId(backInstDetail, interactiveIds);
                            // isLastBackCurrent is true when the newest interactive entry of the
                            // back trail is one of the ids from GetRejectActInstId, compared
                            // case-insensitively. It is only computed outside the case of
                            // pre-execution with isRejectRetrun set.
                            isLastBackCurrent = !lastActInstId.IsNullOrEmptyOrWhiteSpace() && rejectReturnActs.Contains(lastActInstId, StringComparer.OrdinalIgnoreCase);//属于驳回关系        
                        }

                        // Cancelled instance ids are held in a case-insensitive set, so a
                        // cancelled interactive entry is passed over instead of being chosen.
                        var cancelActInstId = new HashSet<string>(ServiceProvider.WorkflowData.GetCancelActInstId(_context.BOSContext, _context.ProcessInstanceId), StringComparer.OrdinalIgnoreCase);

                        // Scans from the newest entry; entries not of the form id:activity with
                        // both parts non-blank are skipped.
                        for (int i = backInstDetail.Length - 1; i >= 0; i--)
                        {
                            string actInstId = backInstDetail[i];

                            string[] instDetail = actInstId.Split(':');

                            if (instDetail.Length != 2 || instDetail[0].IsNullOrEmptyOrWhiteSpace() || instDetail[1].IsNullOrEmptyOrWhiteSpace())
                            {
                                continue;
                            }
                            int activityId = Convert.ToInt32(instDetail[1]);

                            bool isInteractive = interactiveIds.Contains(activityId);

                            // In this mode the scan must first reach an entry of the current
                            // activity: other entries are skipped until findCurrentAct is set, and
                            // the current activity's own entries are skipped too. An entry
                            // directly preceded by a rejection instance is skipped without setting
                            // the flag. Example: trail "p1:5,p2:7,p3:9", current activity 9, p2
                            // not a rejection instance; p3 sets the flag, then p2 for activity 7
                            // is chosen.
                            if ((_isPre && isRejectRetrun != false) || isLastBackCurrent)
                            {
                                #region 节点为人工节点且允许重走时-会签情况下会打回多次，必须打回上一条
                                //1、保存时，且为驳回后后的会签重走
                                //2、非保存时，流程驳回且为会签
                                if (isInteractive && activityId == _context.ActivityId)
                                {
                                    if (i > 0)
                                    {
                                        string[] preBackDetail = backInstDetail[i - 1].Split(':');
                                        if (preBackDetail.Length == 2 && rejectReturnActs.Contains(preBackDetail[0]))//驳回且重走的会签，不需要考虑打回几次的情况，最后一次获取的为前一次提交记录。
                                        {
                                            continue;
                                        }
                                    }
                                    findCurrentAct = true;
                                    continue;//跳过当前节点
                                }
                                else if (!findCurrentAct)
                                {
                                    continue;//非会签人工节点跳过
                                }
                                #endregion
                            }

                            // Outside that mode, or once the flag is set, the newest uncancelled
                            // interactive entry for another activity becomes the previous instance
                            // and ends the scan.
                            if (isInteractive && activityId != _context.ActivityId)
                            {
                                if (cancelActInstId.Contains(instDetail[0]))
                                {
                                    continue; //流程撤销后，排除“流程撤销”节点
                                }
                                preActInstId = instDetail[0];
                                preActivityId = activityId;
                                break;
                            }
                        }
                    }
                }

                // With no chosen instance, as for an empty trail or no matching entry, the
                // originator's post id is returned.
                if (preActivityId == 0)
                {
                    return OriginatorPost;
                }
                long postId = ServiceProvider.WorkflowData.GetActivityApprovalActionExecutorPost(_context.BOSContext, preActInstId);

                // The zero-post fallback applies only when the chosen activity id is 1; otherwise
                // the post id is returned as text, which may be "0".
                if (preActivityId == 1 && postId == 0)
                {
                    return OriginatorPost;
                }
                return Convert.ToString(postId);

            }
        }

        /// <summary>
        /// 获取交互活动实例Id
        /// </summary>
        /// <param name="backIds"></param>
        /// <param name="activityIds"></param>
        /// <returns></returns>
        private string GetLastActInstId(string[] backIds, HashSet<int> activityIds)
        {
            // Returns the instance-id part of the newest well-formed entry whose activity id is in
            // the given set, or an empty string when none matches.
            for (int i = backIds.Length - 1; i >= 0; i--)
            {
                string actInstId = backIds[i];

                string[] instDetail = actInstId.Split(':');

                if (instDetail.Length != 2 || instDetail[0].IsNullOrEmptyOrWhiteSpace() || instDetail[1].IsNullOrEmptyOrWhiteSpace())
                {
                    continue;
                }
                int activityId = Convert.ToInt32(instDetail[1]);

                bool isInteractive = activityIds.Contains(activityId);
                if (isInteractive)
                {
                    return instDetail[0];
                }
            }
            return string.Empty;
        }

        public override string GetApprovalActionExecutor(int activityId)
        {
            // The activity id is mapped to an instance through the inherited GetBackActInstId
            // before the executor id lookup; the next three methods use the same mapping.
            string actInstId = GetBackActInstId(activityId);
            string preExecutor = ServiceProvider.WorkflowData.GetActivityApprovalActionExecutorId(_context.BOSContext, actInstId).ToString();
            return preExecutor;
        }

        public override string GetApprovalActionExecutorPost(int activityId)
        {
            string actInstId = GetBackActInstId(activityId);
            string preExecutor = ServiceProvider.WorkflowData.GetActivityApprovalActionExecutorPost(_context.BOSContext, actInstId).ToString();
            return preExecutor;
        }

        public override string GetApprovalActionExecutors(int activityId)
        {
            string actInstId = GetBackActInstId(activityId);
            int[] executorIds = ServiceProvider.WorkflowData.GetActivityApprovalActionExecutorIds(_context.BOSContext, actInstId);
            // The id array is joined with commas, so {3, 8} becomes "3,8" and an empty array gives
            // an empty string.
            return string.Join(",", executorIds);
        }

        public override string GetApprovalActionExecutorPosts(int activityId)
        {
            string actInstId = GetBackActInstId(activityId);
            int[] executorIds = ServiceProvider.WorkflowData.GetActivityApprovalActionExecutorPosts(_context.BOSContext, actInstId);
            return string.Join(",", executorIds);
        }

        public override string GetApprovalAssignItem(string assignResultId)
        {
            // The assign result id is returned unchanged, with no lookup.
            return assignResultId;
        }
    }
}
