using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.Integration
{
    public class BillMapInfo
    {
		/// <summary>
		/// 关联的EDi单据
		/// </summary>
		public string EdiTable { get; set; }

		/// <summary>
		/// 源单映射字典
		/// KEY:映射ID,VALUE：映射SQL片段
		/// </summary>
		public Dictionary<string, string> SourceMapFieldDic { get; set; }

		/// <summary>
		/// 目标单映射字典
		/// KEY:映射ID,VALUE：映射SQL片段
		/// </summary>
		public Dictionary<string, string> DestMapFieldDic { get; set; }

		/// <summary>
		/// 新建基础资料映射列表
		/// </summary>
		public Dictionary<string, string> BaseDataFieldDic { get; set; }

		public bool IsSuccess { get; set; }

		public string ResultMessage { get; set; }
	}

	/// <summary>
	/// The constructor creates only BillMapRefInfos. The dictionaries inherited from BillMapInfo
	/// and MapData stay null until assigned.
	/// </summary>
	public class BillMapResult : BillMapInfo
	{
		public BillMapResult()
        {
			BillMapRefInfos = new Dictionary<string, BillMapInfo> ();
		}

		/// <summary>
		/// 当前映射单查询结果
		/// </summary>
		public System.Data.DataTable MapData { get; set; }

		/// <summary>
		/// 映射单BILL映射信息列表
		/// </summary>
		public Dictionary<string, BillMapInfo> BillMapRefInfos { get; set; }
	}
}
