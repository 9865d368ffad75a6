namespace Kingdee.BOS.Workflow.Assignment.WorkflowPrediction
{
	/// <summary>
	/// 工作流仿真状态
	/// </summary>
	// Token: 0x02000446 RID: 1094
	public enum WorkflowPredictionState
	{
		/// <summary>
		/// 运行中
		/// </summary>
		// Token: 0x04001811 RID: 6161
		Running,
		/// <summary>
		/// 结束
		/// </summary>
		// Token: 0x04001812 RID: 6162
		Completed,
	    ORDERED,
	}
}
