namespace Kingdee.BOS.Workflow.Models.EnumStatus
{
    /// <summary>
    /// 流程类型
    /// </summary>
    public enum ProcessType
    {
        /// <summary>
        /// Zero means no process; the others are spaced by ten, so stored values must be kept as
        /// they are.
        /// </summary>
        None = 0,
        /// <summary>
        /// 工作流
        /// </summary>
        Workflow = 300,
        /// <summary>
        /// 审批流
        /// </summary>
        Approvalflow = 310,
        Change = 311,
        Assist = 312,
        CHANGE = 313,
        NEWPROCESS = 314,
        WFAssign = 315,
        Approve = 316,
        ApprovalChain = 317,
        Approval = 318,
        BillApprove = 319,
        EnumProcess_ActiveApproval = 320,
        AP = 321,
        BillStatus = 322,
        BillAudit = 323,
        MultipleApprovalCenter = 324,
    }
}
