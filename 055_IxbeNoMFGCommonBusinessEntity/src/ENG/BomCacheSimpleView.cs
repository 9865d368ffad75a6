using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace IxbeNo.MFG.Common.BusinessEntity.ENG
{
	/// <summary>
	/// BOM数据简单实体
	/// </summary>
	public class BomCacheSimpleView
	{
		/// <summary>
		/// 物料ID
		/// </summary>
		public Int64 MaterialId { get; set; }
		/// <summary>
		/// 版本主键_Id
		/// </summary>
		public Int64 MasterId { get; set; }
		/// <summary>
		/// BOM主键_Id
		/// </summary>
		public Int64 BomId { get; set; }
		/// <summary>
		/// BOM编号
		/// </summary>
		public string BomNumber { get; set; }
		/// <summary>
		/// 使用组织
		/// </summary>
		public Int64 UseOrgId { get; set; }
		/// <summary>
		/// 是否默认
		/// </summary>
		public string IsDefault { get; set; }
		/// <summary>
		/// BOM用途
		/// </summary>
		public Int64 BomUse { get; set; }
		/// <summary>
		/// 过料标识
		/// </summary>
		public Int64 FFilter { get; set; }
	}
}
