using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core
{
	/// <summary>
	/// 快捷过滤字段: a field of a list's quick filter bar, named by its key.
	/// </summary>
	[Serializable]
	public class QKFField
	{
		[SimpleProperty]
		public string Key { get; set; }
	}
}
