namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Data
{
	/// <summary>
	/// 数据源层级
	/// </summary>
	internal enum DataSourceLevel { HeadLevel = 0, EntityLevel, SubEntityLevel }
}
