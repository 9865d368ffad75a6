/*
 * Result of a mobile approval action: the operation result, the approval status, a flag marking
 * the message as only a warning, any extra data to return, and the IsSubmitSave flag.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Workflow.Models.EnumStatus;

namespace Kingdee.BOS.Workflow.Models.Mobile
{
    /// <summary>
    /// 移动端审批结果对象使用
    /// </summary>
    public class ApprovalResultModel
    {
        public IOperationResult OperationResult { get; set; }

        public MobileApprovalStatus ApprovalStatus { get; set; }

        /// <summary>
        /// 如果是警告信息，则为true
        /// </summary>
        public bool IsWarning { get; set; }

        public object ReturnData { get; set; }

        public bool IsSubmitSave { get; set; }
    }
}
