namespace Kingdee.BOS.IBPM.Model
{
	/// <summary>
	///  变量类型
	/// </summary>
	public enum VariableScope
	{
		/// <summary>
		/// 流程变量
		/// </summary>
		Process = 0,
		/// <summary>
		/// 节点变量
		/// </summary>
		Activity = 1,
		/// <summary>
		/// 系统变量
		/// </summary>
		System = 2,
		/// <summary>
		/// 临时变量
		/// </summary>
		Function = 3,
	}
}
