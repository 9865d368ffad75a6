namespace Kingdee.BOS.IBPM.Model.Element
{
	/// <summary>
	/// 定义状态
	/// </summary>
	public enum DefinitionStatus
	{
		/// <summary>
		/// 暂存
		/// </summary>
		Draft = 0,
		/// <summary>
		/// 发布
		/// </summary>
		Published = 1
	}
}
