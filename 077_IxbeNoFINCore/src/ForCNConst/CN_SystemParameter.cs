namespace IxbeNo.FIN.Core.ForCNConst
{
    /// <summary>
    /// 资金参数表
    /// </summary>
    public class CN_SystemParameter
    {
		/// <summary>
		/// 允许充值店额度
		/// </summary>
		public const string FCanNew = "FCanNew";
	}
}
