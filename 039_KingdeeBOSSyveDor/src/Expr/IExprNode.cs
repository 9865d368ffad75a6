using System;
using static Kingdee.BOS.SyveDor.Model.Dependents;

namespace Kingdee.BOS.SyveDor.Expr
{
	// Token: 0x02000068 RID: 104
	public interface IExprNode
	{
		// Token: 0x0600059D RID: 1437
		int GetCustomType();

		// Token: 0x0600059E RID: 1438
		void Action(ExprOPStack stack, object exprOwner);

		// Token: 0x0600059F RID: 1439
		string Decode(object exprDomain, object owner);
	}
}
