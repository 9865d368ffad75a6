namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
	/// <summary>
	/// 表示当前字段的排序方式
	/// </summary>
	public enum EntryGridFieldSortOrder	{
		/// <summary>
		/// 不排序
		/// </summary>
		None,
		/// <summary>
		/// 升序排序
		/// </summary>
		Ascending,
		/// <summary>
		/// 降序排序
		/// </summary>
		Descending
	}
}
