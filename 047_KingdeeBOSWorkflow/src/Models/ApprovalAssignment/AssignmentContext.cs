/*
 * Base context for handling approval items: it carries the items, the operation option, the
 * business metadata and the chosen next-step handlers, and can split itself into one context per
 * item.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Interface;
using Kingdee.BOS.WorkflowMember;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.Models.ApprovalAssignment
{
    public class AssignmentContext
    {
        public bool RejectReturn { get; set; }

        public ObjectActivityInstance ActivityInstance { get; set; }

        /// <summary>
        /// 操作选项
        /// </summary>
        public OperateOption Option { get; set; }

        /// <summary>
        /// 业务对象元数据
        /// </summary>
        public BusinessInfo Info { get; set; }

        /// <summary>
        /// 审批事项
        /// </summary>
        public List<ApprovalItem> ApprovalItems { get; set; }

        /// <summary>
        /// 指定下一步活动的办理人
        /// </summary>
        public Dictionary<int, List<UserMember>> NextActHandler { get; set; }

        /// <summary>
        /// Virtual so a subclass can copy its own fields; this version creates base
        /// AssignmentContext objects only. With three items it returns three contexts, each listing
        /// one item and sharing the rest. An empty list gives an empty result, and a null list
        /// throws in foreach.
        /// </summary>
        public virtual List<AssignmentContext> BuildContextForEveryItem()
        {
            var res = new List<AssignmentContext>();
            foreach (var item in ApprovalItems)
            {
                res.Add(new AssignmentContext 
                {
                    ApprovalItems = new List<ApprovalItem>{item},
                    Info = Info,
                    NextActHandler = NextActHandler,
                    Option = Option,
                    RejectReturn = RejectReturn,
                    ActivityInstance = ActivityInstance
                });
            }
            return res;
        }
    }
}
