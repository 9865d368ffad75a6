/*
 * Process kinds: None is zero, Workflow is 300 and Approvalflow is 310.
 */
namespace Kingdee.BOS.Workflow.Models.EnumStatus
{
    /// <summary>
    /// 流程类型
    /// </summary>
    public enum ProcessType
    {
        None = 0,
        /// <summary>
        /// 工作流
        /// </summary>
        Workflow = 300,
        /// <summary>
        /// 审批流
        /// </summary>
        Approvalflow = 310,
        /// <summary>
        /// From Change onward the values rise by one, from 311 to Normality at 317.
        /// </summary>
        Change = 311,
        BillStatus = 312,
        BillAudit = 313,
        MultipleApprovalCenter = 314,
        Ecn = 315,
        Collaboration = 316,
        Normality = 317,
    }
}
