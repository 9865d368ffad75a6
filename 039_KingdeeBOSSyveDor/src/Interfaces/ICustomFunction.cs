using Kingdee.BOS.SyveDor.OuterFunc;

namespace Kingdee.BOS.SyveDor.Interfaces
{
	// Token: 0x02000138 RID: 312
	public interface ICustomFunction : IFunctionInfo
	{
		// Token: 0x170002E8 RID: 744
		// (get) Token: 0x0600136D RID: 4973
		// (set) Token: 0x0600136E RID: 4974
		string FunctionName { get; set; }

		// Token: 0x170002E9 RID: 745
		// (get) Token: 0x0600136F RID: 4975
		// (set) Token: 0x06001370 RID: 4976
		FunctionElement FunctionElement { get; set; }
	}
}
