/*
 * A data grid row carries one read-write BackwardForward boolean flag.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid
{
	/// <summary>
	/// datagrid行
	/// </summary>
	
	public interface IDataGridRow
	{
		bool isBackwardForward();

		void setBackwardForward(bool isBF);
	}
}
