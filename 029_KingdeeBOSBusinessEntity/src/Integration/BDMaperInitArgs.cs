namespace Kingdee.BOS.BusinessEntity.Integration
{
	/// <summary>
	/// Plain argument bag for base-data mapping; BDSqlStr is carried as raw SQL text and is not
	/// checked here.
	/// </summary>
	public class BDMaperInitArgs
	{
		/// <summary>
		/// 业务编码目标组织
		/// </summary>
		public long OrgId { get; set; }

		/// <summary>
		/// 基础资料类型ID
		/// </summary>
		public string BaseDataId { get; set; }

		/// <summary>
		/// 基础资料模糊匹配SQL
		/// </summary>
		public string BDSqlStr { get; set; }

		/// <summary>
		/// 单据映射ID
		/// </summary>
		public long BDMapId { get; set; }
	}
}
