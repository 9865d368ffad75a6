/*
 * Describes an approval item key, its display name and a display list for one manual activity id,
 * and groups these in a collection that WFTestEngine passes to each process context.
 * GetApprovalItem returns the first entry with a matching ActivityId, or null when none matches,
 * so entries with a duplicate id after the first are never returned.
 */
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Workflow.WFTest
{
    /// <summary>
    /// 封装审批项对象
    /// </summary>
    public class WFTestPreApprovalItem
    {
        /// <summary>
        /// 获取、设置当前批准项的唯一标识符(ActivityId)
        /// </summary>
        public int ActivityId { get; set; }

        /// <summary>
        /// 获取、设置当前批准项的审批项KEY
        /// </summary>
        public string ApprovalItem { get; set; }

        /// <summary>
        /// 获取、设置当前批准项的显示名称
        /// </summary>
        public string ApprovalItemName { get; set; }

        /// <summary>
        /// 获取、设置当前审批项的显示列表
        /// </summary>
        public Dictionary<string, string> ApprovalItems { get; set; }

    }

    public class WFTestPreApprovalItemCollection : System.Collections.ObjectModel.Collection<WFTestPreApprovalItem>
    {
        /// <summary>
        /// 根据actionId获取对应的属性对象
        /// </summary>
        /// <param name="activityId">人工活动的ID</param>
        public WFTestPreApprovalItem GetApprovalItem(int activityId)
        {
            WFTestPreApprovalItem approvalItem = this.FirstOrDefault(item => item.ActivityId == activityId);
            return approvalItem;
        }
    }
}
