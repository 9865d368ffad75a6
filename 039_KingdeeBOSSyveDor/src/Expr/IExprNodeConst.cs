namespace Kingdee.BOS.SyveDor.Expr
{
	// Token: 0x02000069 RID: 105
	public struct IExprNodeConst
	{
		// Token: 0x040001A9 RID: 425
		public const int ExprNodeType_Operator = 1;

		// Token: 0x040001AA RID: 426
		public const int ExprNodeType_OperatorPostfix = 2;

		// Token: 0x040001AB RID: 427
		public const int ExprNodeType_OperatorParentheses = 3;

		// Token: 0x040001AC RID: 428
		public const int ExprNodeType_Method = 4;

		// Token: 0x040001AD RID: 429
		public const int ExprNodeType_InnerMethod = 5;

		// Token: 0x040001AE RID: 430
		public const int ExprNodeType_Const = 6;

		// Token: 0x040001AF RID: 431
		public const int ExprNodeType_Refer = 7;

		// Token: 0x040001B0 RID: 432
		public const int ExprNodeType_Array = 8;

		// Token: 0x040001B1 RID: 433
		public const int ExprNodeType_ParameterMark = 9;
	}
}
