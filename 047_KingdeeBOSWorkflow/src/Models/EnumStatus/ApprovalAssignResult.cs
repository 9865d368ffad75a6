namespace Kingdee.BOS.Workflow.Models.EnumStatus
{
	/// <summary>
	/// 审批环节的购物链结果
	/// </summary>
	// Token: 0x0200098E RID: 2446
	public enum ApprovalAssignResult
	{
		/// <summary>
		/// 同意
		/// </summary>
		// Token: 0x04003E5F RID: 15967
		Consent,
		/// <summary>
		/// 驳回
		/// </summary>
		// Token: 0x04003E60 RID: 15968
		Reject,
		/// <summary>
		/// 弃权
		/// </summary>
		// Token: 0x04003E61 RID: 15969
		Dissent,
		/// <summary>
		/// (未使用)
		/// </summary>
		// Token: 0x04003E62 RID: 15970
		Cancel,
	    Exception,
	    reassign,
	    Forward,
	    Approval,
	    Approved,
	    RejectTerminate,
	}
}
