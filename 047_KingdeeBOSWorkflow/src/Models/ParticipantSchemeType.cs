namespace Kingdee.BOS.Workflow.Models
{
	/// <summary>
	/// This is the participantscheme type enumerate filed
	/// </summary>
	// Token: 0x02000356 RID: 854
	public enum ParticipantSchemeType
	{
		// Token: 0x04001360 RID: 4960
		None,
		// Token: 0x04001361 RID: 4961
		Default,
		// Token: 0x04001362 RID: 4962
		Combination,
	    Formula,
	    SimpleScheme,
	    CombinationScheme,
	    Single,
	}
}
