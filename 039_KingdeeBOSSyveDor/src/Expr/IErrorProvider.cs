using System;
using Kingdee.BOS.SyveDor.Util;

namespace Kingdee.BOS.SyveDor.Expr
{
	// Token: 0x02000067 RID: 103
	public interface IErrorProvider
	{
		// Token: 0x0600059C RID: 1436
		Variant GetProperValue(Exception e);
	}
}
