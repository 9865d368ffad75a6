namespace Kingdee.BOS.Workflow.Models.ApprovalAssignment
{
	/// <summary>
	/// Description:审批者节点驳回策略
	/// </summary>
	// Token: 0x02000A03 RID: 2563
	public enum RejectPolicy
	{
		/// <summary>
		/// 驳回到实际审批人
		/// </summary>
		// Token: 0x04004155 RID: 16725
		ActualHandler,
		/// <summary>
		/// 驳回到参与人节点
		/// </summary>
		// Token: 0x04004156 RID: 16726
		Participant,
	    CurActivityParticipant,
	    RejectBackward,
	    ProcInst,
	    PersonSelect,
	    Dynamic,
	    OneTime,
	    ButtontResult,
	    NoPolicy,
	    RejectToOriginalPoint,
	    RejectToFirstOwner,
	    Random,
	    Recalc,
	    PolicyOne,
	    PolicyZero,
	    Default,
	    HandlerList,
	    RejectToParticipants,
	}
}
