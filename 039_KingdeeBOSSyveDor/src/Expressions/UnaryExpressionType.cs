namespace Kingdee.BOS.SyveDor.Expressions
{
	// Token: 0x020000E4 RID: 228
	public enum UnaryExpressionType
	{
		// Token: 0x04000291 RID: 657
		Not,
		// Token: 0x04000292 RID: 658
		Negate
	}
}
