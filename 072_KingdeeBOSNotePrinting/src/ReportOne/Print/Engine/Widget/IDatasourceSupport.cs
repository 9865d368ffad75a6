/*
 * Lets a print widget hold the name of its data source.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget
{
	/// <summary>
	/// 打印组件可设置数据源标志接口
	/// </summary>	

	public interface IDatasourceSupport
	{
		void setDatasource(string ds);

		string getDatasource();
	}
}
