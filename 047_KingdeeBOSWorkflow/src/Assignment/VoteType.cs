namespace Kingdee.BOS.Workflow.Assignment
{
	// Token: 0x02000454 RID: 1108
	public enum VoteType
	{
		// Token: 0x040018C4 RID: 6340
		Determine,
		// Token: 0x040018C5 RID: 6341
		Percent,
	    Count,
	}
}
