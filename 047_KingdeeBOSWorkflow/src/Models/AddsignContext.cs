/*
 * Holds the inputs of one add-sign request: the approval item, the target users, the add-sign kind
 * and the disposition.
 */
using Kingdee.BOS.Workflow.Models.EnumStatus;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.Models
{
    public class AddsignContext
    {
        // 审批单Id
        public string AssignId { get; set; }

        // 当人员加签时，加签给的用户标识
        public List<long> AddReceiverList { get; set; }

        // 加签操作类型是前加签，后加签，子流程，还是委托
        public AddsignType AddsignType { get; set; }

        // 审批单处理建议
        public string Disposition { get; set; }
    }
}
