namespace Kingdee.BOS.IBPM.Model
{
	/// <summary>
	/// 是否启用状态
	/// </summary>
	public enum EnableStatus
	{
		/// <summary>
		/// 暂存
		/// </summary>
		Temporary = 0,
		/// <summary>
		/// 启用
		/// </summary>
		Enabled = 1,
		/// <summary>
		/// 禁用
		/// </summary>
		Disabled = 2
	}
}
