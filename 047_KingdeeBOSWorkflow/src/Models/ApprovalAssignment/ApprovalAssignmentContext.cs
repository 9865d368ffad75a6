/*
 * Approval contexts: ApprovalAssignmentContext adds Target to the base context and overrides the
 * per-item split so that Target is kept. CancelAssignmentContext adds cancel details, and
 * ActivityHandles pairs an activity id with a user list.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Interface;
using Kingdee.BOS.WorkflowMember;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.Models.ApprovalAssignment
{
    /// <summary>
    /// 流程审批参数类
    /// </summary>
    public class ApprovalAssignmentContext : AssignmentContext
    {
        public int Target { get; set; }

        /// <summary>
        /// Returns one ApprovalAssignmentContext per approval item, each holding a one-item list;
        /// the other values are copied by reference, so all results share one NextActHandler
        /// dictionary. CancelAssignmentContext inherits this method, so the contexts it produces
        /// lack its three extra fields.
        /// </summary>
        public override List<AssignmentContext> BuildContextForEveryItem()
        {
            var res = new List<AssignmentContext>();
            foreach (var item in ApprovalItems)
            {
                res.Add(new ApprovalAssignmentContext
                {
                    ApprovalItems = new List<ApprovalItem> { item },
                    Info = Info,
                    Option = Option,
                    NextActHandler = NextActHandler,
                    Target = Target,
                    RejectReturn = RejectReturn,
                    ActivityInstance = ActivityInstance
                });
            }
            return res;
        }
    }

    // 撤销时需要的上下文对象
    public class CancelAssignmentContext : ApprovalAssignmentContext
    {
        public List<string> DiscardedActivityInstanceIds { get; set; }

        public string CancelOperationKey { get; set; }

        public string CancelActivityInstanceId { get; set; }
    }

    /// <summary>
    /// Serializing an instance also needs the list and every UserMember in it to be serializable.
    /// </summary>
    [Serializable]
    public class ActivityHandles
    {
        public int ActivityId { get; set; }

        public IList<UserMember> UserList { get; set; }
    }
}
