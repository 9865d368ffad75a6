namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget
{
	/// <summary>
	/// 取数上下文接口.
	/// </summary>	

	public interface IDatasourceContext
	{
		/// <summary>
		/// 返回容器所拷第二次生命的数据源
		/// </summary>
		string SecondSpringDatasource();

		/// <summary>
		/// Whether the container requests another pass over its data source.
		/// </summary>
		bool IsRequestSecondBirth();	
	}
}
