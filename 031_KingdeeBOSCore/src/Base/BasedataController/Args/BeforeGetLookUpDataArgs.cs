using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Base.BasedataController.Args
{
	/// <summary>
	/// 基础资料的动态控制内容集合参数类
	/// </summary>
	public class BeforeGetLookUpDataArgs
	{
		/// <summary>
		/// 要查询的实体表
		/// </summary>
		public List<EntityTable> SelectTables { get; set; }

		/// <summary>
		/// 选择的列
		/// </summary>
		public List<string> UsedFieldKeys { get; set; }

		/// <summary>
		/// 表名、别名集合
		/// </summary>
		public Dictionary<string, string> DicTableAlias { get; set; }

		/// <summary>
		/// 过滤字串
		/// </summary>
		public string FilterClauseString { get; set; }
	}
}
