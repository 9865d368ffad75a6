namespace Kingdee.BOS.Workflow.Model
{
	/// <summary>
	/// 消息箱子类型
	/// </summary>
	// Token: 0x02000348 RID: 840
	public enum BoxType
	{
		/// <summary>
		/// 无箱子
		/// </summary>
		// Token: 0x0400132E RID: 4910
		None,
		/// <summary>
		/// 可移入into箱子
		/// </summary>
		// Token: 0x0400132F RID: 4911
		Inbox,
		/// <summary>
		/// 可移入垃圾箱不可还原
		/// </summary>
		// Token: 0x04001330 RID: 4912
		Trash,
		/// <summary>
		/// 可移入outbox箱子
		/// </summary>
		// Token: 0x04001331 RID: 4913
		Outbox,
	    NonBox,
	    Drafts,
	}
}
