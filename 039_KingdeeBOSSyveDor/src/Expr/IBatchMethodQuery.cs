using Kingdee.BOS.SyveDor.Util;

namespace Kingdee.BOS.SyveDor.Expr
{
	// Token: 0x02000066 RID: 102
	public interface IBatchMethodQuery
	{
		// Token: 0x0600059A RID: 1434
		void BatchMethodQuery(string methodName, SortedParameterArray sparams);

		// Token: 0x0600059B RID: 1435
		bool BatchMethodQueryAll(object[][] methods);
	}
}
