namespace Kingdee.BOS.Workflow.Models.Assignment
{
	/// <summary>
	/// 传阅环节的消息类型
	/// </summary>
	// Token: 0x020009B2 RID: 2482
	public enum PassRoundMessageType
	{
		/// <summary>
		/// 发送
		/// </summary>
		// Token: 0x04003F24 RID: 16164
		Send,
		/// <summary>
		/// 回复
		/// </summary>
		// Token: 0x04003F25 RID: 16165
		Reply
	}
}
