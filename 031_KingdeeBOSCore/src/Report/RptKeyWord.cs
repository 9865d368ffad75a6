using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Report
{
	/// <summary>
	/// SQL报表关键字行: one keyword of a SQL report as stored (key, name, filter field, value type,
	/// data source, whether the value may be typed in).
	/// </summary>
	[Serializable]
	public class RptKeyWord
	{
		[SimpleProperty]
		public string FKEYWORD { get; set; }

		[SimpleProperty]
		public LocaleValue FName { get; set; }

		[SimpleProperty]
		public string FFILTERBDFIELDNAME { get; set; }

		[SimpleProperty]
		public long FValueType { get; set; }

		[SimpleProperty]
		public string FDataSource { get; set; }

		[SimpleProperty]
		public bool FISALLOWINPUT { get; set; }
	}
}
