namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Data
{
	/// <summary>
	/// 数据源层级
	/// </summary>
	internal enum DataSourceLevel { HeadLevel = 0, EntityLevel, SubEntityLevel, EntryLevel = EntityLevel } // EntryLevel: an entry entity, the level GetDataSourceLevel gives entries (EntityLevel)
}
