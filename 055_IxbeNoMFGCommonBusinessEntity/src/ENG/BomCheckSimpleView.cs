using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace IxbeNo.MFG.Common.BusinessEntity.ENG
{
	/// <summary>
	/// BOM表检查结果数据实体
	/// </summary>
	public class BomCheckSimpleView
	{
		/// <summary>
		/// 物料ID
		/// </summary>
		public Int64 MaterialId { get; set; }
		/// <summary>
		/// 物料编码
		/// </summary>
		public string MaterialNumber { get; set; }
		/// <summary>
		/// 错误信息
		/// </summary>
		public string FaultMessage { get; set; }
		/// <summary>
		/// 错误等级 1-数据检查 2-状态检查 3-冲突检查
		/// </summary>
		public Int64 FaultLevel { get; set; }
		/// <summary>
		/// BomId
		/// </summary>
		public Int64 BomId { get; set; }
		/// <summary>
		/// 使用组织ID
		/// </summary>
		public Int64 UseOrgId { get; set; }
		/// <summary>
		/// 辅助属性ID
		/// </summary>
		public Int64 AuxProdId { get; set; }
	}
}
