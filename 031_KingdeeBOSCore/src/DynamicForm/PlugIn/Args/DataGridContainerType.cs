namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
	/// <summary>
	/// DataGrid中的分录表容器是哪一种类型
	/// </summary>
	public enum DataGridContainerType
	{
		/// <summary>
		/// 是Page
		/// </summary>
		Page,
		/// <summary>
		/// 是LayoutGrid，但是是在Page中的一个LayoutGrid
		/// </summary>
		LayoutGridWhoseContainerIsPage,
	    PageHeader = 2,
	    PageFooter = 3
	}
}
