namespace Kingdee.BOS.SyveDor.Expressions
{
	// Token: 0x020000B7 RID: 183
	// (Invoke) Token: 0x06000BB3 RID: 2995
	public delegate void EvaluateParameterHandler(string name, ParameterArgs args);
}
