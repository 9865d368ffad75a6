/*
 * Participant wrapper for test runs that answers originator, previous-approver and per-activity
 * executor questions from the test data service. The previous approver and approver post first
 * take the level from GetLastInteractiveActInstId, and fall back to the originator or originator
 * post when that level is None or Backed. Otherwise they, like the per-activity methods, look up
 * executors by an activity instance id. Several overrides only call the base member.
 */
using Kingdee.BOS.Workflow.Engine;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Providers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Workflow.WFTest
{
    public class WFTestWrapperForParticipant : WFWrapperForParticipant
    {
        public WFTestWrapperForParticipant(ActionEventContext ctx) : base(ctx) { }

        /// <summary>
        /// 工作流测试模块中重写父类的AssignResultName属性，返回活动会话中记录的审批结果名称
        /// </summary>
        public override string AssignResultName
        {
            get
            {
                Object objValue;
                // Reads the value stored under "AssignResultName" in the activity session; a
                // missing or null entry yields an empty string.
                this._context.ActivitySession.TryGetValue("AssignResultName", out objValue);
                if (objValue != null)
                    return objValue.ToString();
                return "";
            }
        }

        /// <summary>
        /// 工作发测试模块中重写父类的GetApprovalAssignItem方法,目的是拿出前端选择的审批项
        /// </summary>
        /// <param name="assignResultId">系统内定义的审批结果ID</param>
        /// <returns>返回当前审批结果对应的审批项</returns>
        public override string GetApprovalAssignItem(string assignResultId)
        {
            //直接调用父类实现，父类的GetApprovalAssignItem方法用ApprovalItem属性返回
            return base.GetApprovalAssignItem(assignResultId);
        }

        /// <summary>
        /// 工作流测试模块重写父类的Originator属性
        /// </summary>
        public override string Originator
        {
            get
            {
                return base.Originator;
            }
        }

        /// <summary>
        /// 重写父类OriginatorOrg属性
        /// </summary>
        public override string OriginatorOrg
        {
            get
            {
                return base.OriginatorOrg;
            }
        }

        /// <summary>
        /// 重写父类的OriginatorPost属性
        /// </summary>
        public override string OriginatorPost
        {
            get
            {
                // Returns null when the process instance has no post id, because of the
                // null-conditional operator.
                return _context.ProcessInstance.OriginatorPostId?.ToString();
            }
        }

        /// <summary>
        /// 重写父类的获取流程名称
        /// </summary>
        public override string ProcName
        {
            get
            {
                // Looked up by process instance id from the test data service on every read.
                var str = ServiceProvider.WorkflowTestData.GetProcessName(this._context.BOSContext, this._context.ProcessInstanceId);
                return str;
            }
        }

        /// <summary>
        /// 重写父类的PreviousApprover属性
        /// </summary>
        public override string PreviousApprover
        {
            get
            {
                int nLevel;
                string strActInstId = GetLastInteractiveActInstId(out nLevel);
                // At these two levels the returned activity instance id is not used, and the
                // originator is returned instead.
                if (nLevel == (int)BackLevel.None || nLevel == (int)BackLevel.Backed)
                    return this.Originator;
                return Convert.ToString(ServiceProvider.WorkflowTestData.GetExecutorIdForMemberTest(this._context.BOSContext, strActInstId));
            }
        }

        /// <summary>
        /// 重写父类的上一级审批人的岗位
        /// </summary>
        public override string PreviousApproverPost
        {
            get
            {
                int nLevel;
                string strActInstId = GetLastInteractiveActInstId(out nLevel);
                if (nLevel == (int)BackLevel.None || nLevel == (int)BackLevel.Backed)
                    return this.OriginatorPost;
                return Convert.ToString(ServiceProvider.WorkflowTestData.GetExecutorPostForMemberTest(this._context.BOSContext, strActInstId));
            }
        }

        /// <summary>
        /// 返回单据某个活动的审批执行人
        /// </summary>
        public override string GetApprovalActionExecutor(int activityId)
        {
            // GetBackActInstId turns the activity id into an activity instance id before the test
            // data lookup.
            string actInstId = GetBackActInstId(activityId);
            return Convert.ToString(ServiceProvider.WorkflowTestData.GetExecutorIdForMemberTest(this._context.BOSContext, actInstId));
        }

        /// <summary>
        /// 返回单据某个活动的审批执行岗位
        /// </summary>
        public override string GetApprovalActionExecutorPost(int activityId)
        {
            string actInstId = GetBackActInstId(activityId);
            return Convert.ToString(ServiceProvider.WorkflowTestData.GetExecutorPostForMemberTest(this._context.BOSContext, actInstId));
        }

        public override string GetApprovalActionExecutors(int activityId)
        {
            string actInstId = GetBackActInstId(activityId);
            long[] ids = ServiceProvider.WorkflowTestData.GetExecutorIdsForMemberTest(this._context.BOSContext, actInstId);
            // Ids are joined with commas, so ids 101 and 205 give "101,205", and an empty array
            // gives an empty string.
            return string.Join<long>(",", ids);
        }

        public override string GetApprovalActionExecutorPosts(int activityId)
        {
            string actInstId = GetBackActInstId(activityId);
            long[] ids = ServiceProvider.WorkflowTestData.GetExecutorPostsForMemberTest(this._context.BOSContext, actInstId);
            return string.Join<long>(",", ids);
        }

        /// <summary>
        /// 获取退回的活动实例列表
        /// </summary>
        private Dictionary<string, int> ParseBackActInstId()
        {
            // Reads BackActivityInstanceIds as comma-separated "instanceId:level" pairs from last
            // to first. It keeps pairs that have exactly one colon, a non-blank id and a level
            // other than None. Example: "A:2,B,C:3" skips B, then, if neither 2 nor 3 is None,
            // adds C before A. An empty string gives an empty dictionary.
            Dictionary<string, int> dctBackInfo = new Dictionary<string, int>();
            string[] arrBackActInstId = _context.ActivityInstance.BackActivityInstanceIds.Split(',');//从后往前遍历
            for (int i = arrBackActInstId.Length - 1; i >= 0; i--)
            {
                string[] arrID = arrBackActInstId[i].Split(':');//从后往前，取出活动实例id
                if (arrID.Length == 2)
                {
                    string strActiveId = arrID[0];
                    // Convert.ToInt16 throws FormatException on a non-numeric level and
                    // OverflowException on a value outside the Int16 range.
                    int nBackLevel = System.Convert.ToInt16(arrID[1]);
                    if (!string.IsNullOrWhiteSpace(strActiveId) && nBackLevel != (int)BackLevel.None)
                    {
                        // A repeated instance id makes Dictionary.Add throw ArgumentException.
                        dctBackInfo.Add(strActiveId, nBackLevel);
                    }
                }
            }
            return dctBackInfo;
        }
    }
}
