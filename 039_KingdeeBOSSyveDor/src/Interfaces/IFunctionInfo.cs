using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.SyveDor.Expressions;

namespace Kingdee.BOS.SyveDor.Interfaces
{
	// Token: 0x02000137 RID: 311
	public interface IFunctionInfo
	{
		// Token: 0x170002DB RID: 731
		// (get) Token: 0x06001341 RID: 4929
		// (set) Token: 0x06001342 RID: 4930
		GARTEDORCalContext CalcContext { get; set; }

		// Token: 0x170002DC RID: 732
		// (get) Token: 0x06001343 RID: 4931
		bool NeedDataCache { get; }

		// Token: 0x170002DD RID: 733
		// (get) Token: 0x06001344 RID: 4932
		bool NeedRecalculateWithItem { get; }

		// Token: 0x170002DE RID: 734
		// (get) Token: 0x06001345 RID: 4933
		string Name { get; }

		// Token: 0x170002DF RID: 735
		// (get) Token: 0x06001346 RID: 4934
		int MaxArgs { get; }

		// Token: 0x170002E0 RID: 736
		// (get) Token: 0x06001347 RID: 4935
		int MinArgs { get; }

		// Token: 0x170002E1 RID: 737
		// (get) Token: 0x06001348 RID: 4936
		Type DynamicParamType { get; }

		// Token: 0x06001349 RID: 4937
		object Evaluate(object[] args);

		// Token: 0x0600134A RID: 4938
		object Evaluate(IList<BaseExpression> args, ExpressionVisitor expressionVisitor);

		// Token: 0x0600134B RID: 4939
		Dictionary<FunctionExpression, object> BatchEvaluate(List<FunctionExpression> listFunctions, ExpressionVisitor expressionVisitor);

		// Token: 0x0600134C RID: 4940
		string GenCacheKey(object[] args);

		// Token: 0x0600134D RID: 4941
		string GenCacheKey(FunctionExpression expression);

		// Token: 0x0600134E RID: 4942
		IOperationResult Validate(object[] args);
	}
}
