using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.Integration
{
	/// <summary>
	/// Argument bag for bill mapping. The two dictionaries are not created here, so both stay null
	/// until a caller assigns them; Connection is a long identifier, not a connection object.
	/// </summary>
	public class BillMaperInitArgs
	{
		/// <summary>
		/// 单据映射Id
		/// </summary>
		public long BillMapId { get; set; }

		/// <summary>
		/// 基础资料类型Id
		/// </summary>
		public string BaseDataId { get; set; }

		/// <summary>
		/// 基础资料模糊匹配SQL
		/// </summary>
		public string BDSqlStr { get; set; }

		/// <summary>
		/// 字段缓存
		/// KEY：EntityID、VALUE：DIC（KEY：字段Key,VALUE：字段名称）
		/// </summary>
		public Dictionary<int, Dictionary<string, string>> DctEntityFieldsCache { get; set; }

		/// <summary>
        /// 实体缓存
		/// KEY:EntityID，VALUE:Entity
		/// </summary>
		public Dictionary<int, string> EntityDic { get; set; }

		/// <summary>
		/// 交换方案结果集
		/// </summary>
		public long Connection { get; set; }

		/// <summary>
        /// 使用组织
		/// </summary>
		public long UseOrgId { get; set; }
	}
}
