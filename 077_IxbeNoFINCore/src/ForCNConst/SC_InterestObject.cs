namespace IxbeNo.FIN.Core.ForCNConst
{
    /// <summary>
    /// 利息政策对象
    /// </summary>
    public class SC_InterestObject
    {
		/// <summary>
		/// FBillHead
		/// </summary>
		public const string FBillHead = "FBillHead";
		
		/// <summary>
		/// FCreatorId_Id
		/// </summary>
		public const string FCreatorId_Id = "FCreatorId_Id";
		
		/// <summary>
		/// FUseOrgId_Id
		/// </summary>
		public const string FUseOrgId_Id = "FUseOrgId_Id";
		
		/// <summary>
		/// FModifierId_Id
		/// </summary>
		public const string FModifierId_Id = "FModifierId_Id";
		
		/// <summary>
		/// FCreateOrgId_Id
		/// </summary>
		public const string FCreateOrgId_Id = "FCreateOrgId_Id";
		
		/// <summary>
		/// CreateOrgId_Id
		/// </summary>
		public const string ORM_CreateOrgId_Id = "CreateOrgId_Id";
		
		/// <summary>
		/// FAPPROVERID_Id
		/// </summary>
		public const string FAPPROVERID_Id = "FAPPROVERID_Id";
		
		/// <summary>
		/// FFORBIDDERID_Id
		/// </summary>
		public const string FFORBIDDERID_Id = "FFORBIDDERID_Id";
		
		/// <summary>
		/// FCURRENCYID_Id
		/// </summary>
		public const string FCURRENCYID_Id = "FCURRENCYID_Id";
		
		/// <summary>
		/// FRateScheme_Id
		/// </summary>
		public const string FRateScheme_Id = "FRateScheme_Id";
		
		/// <summary>
		/// FObjectID_Id
		/// </summary>
		public const string FObjectID_Id = "FObjectID_Id";
		
		/// <summary>
		/// FPayOrgId_Id
		/// </summary>
		public const string FPayOrgId_Id = "FPayOrgId_Id";
		
		/// <summary>
		/// FRateTable_Id
		/// </summary>
		public const string FRateTable_Id = "FRateTable_Id";
		
		/// <summary>
		/// FRateTableOver_Id
		/// </summary>
		public const string FRateTableOver_Id = "FRateTableOver_Id";

		/// <summary>
		/// 编码
		/// </summary>
		public const string FNumber = "FNumber";

		/// <summary>
		/// 单据状态
		/// </summary>
		public const string FDocumentStatus = "FDocumentStatus";

		/// <summary>
		/// 最后修改日期
		/// </summary>
		public const string FModifyDate = "FModifyDate";

		/// <summary>
		/// 创建日期
		/// </summary>
		public const string FCreateDate = "FCreateDate";

		/// <summary>
		/// 创建人
		/// </summary>
		public const string FCreatorId = "FCreatorId";

		/// <summary>
		/// 使用组织
		/// </summary>
		public const string FUseOrgId = "FUseOrgId";

		/// <summary>
		/// FModifierId
		/// </summary>
		public const string FModifierId = "FModifierId";

		/// <summary>
		/// 描述
		/// </summary>
		public const string FDescription = "FDescription";

		/// <summary>
		/// 名称
		/// </summary>
		public const string FName = "FName";

		/// <summary>
		/// 禁用状态
		/// </summary>
		public const string FForbidStatus = "FForbidStatus";

		/// <summary>
		/// 组织
		/// </summary>
		public const string FCreateOrgId = "FCreateOrgId";

		/// <summary>
		/// 最后审核人
		/// </summary>
		public const string FAPPROVERID = "FAPPROVERID";

		/// <summary>
		/// 最后审核日期
		/// </summary>
		public const string FAPPROVEDATE = "FAPPROVEDATE";

		/// <summary>
		/// 禁用人
		/// </summary>
		public const string FFORBIDDERID = "FFORBIDDERID";

		/// <summary>
		/// 禁用日期
		/// </summary>
		public const string FFORBIDDATE = "FFORBIDDATE";

		/// <summary>
		/// 生效日期
		/// </summary>
		public const string FDate = "FDate";

		/// <summary>
		/// 币种
		/// </summary>
		public const string FCURRENCYID = "FCURRENCYID";

		/// <summary>
		/// 利息标准方案
		/// </summary>
		public const string FRateScheme = "FRateScheme";

		/// <summary>
		/// 往来单位
		/// </summary>
		public const string FObjectFrom = "FObjectFrom";

		/// <summary>
		/// 往来单位
		/// </summary>
		public const string FObjectID = "FObjectID";

		/// <summary>
		/// 上次结息日
		/// </summary>
		public const string FLastEndDate = "FLastEndDate";

		/// <summary>
		/// 利息标准
		/// </summary>
		public const string FRateForType = "FRateForType";

		/// <summary>
		/// 利息标准(超期)
		/// </summary>
		public const string FRateForTypeOver = "FRateForTypeOver";

		/// <summary>
		/// 结算组织
		/// </summary>
		public const string FPayOrgId = "FPayOrgId";

		/// <summary>
		/// 标准
		/// </summary>
		public const string FInterestStandard = "FInterestStandard";

		/// <summary>
		/// 标准
		/// </summary>
		public const string FInterestStdOver = "FInterestStdOver";

		/// <summary>
		/// 拆借利率
		/// </summary>
		public const string FDepositRate = "FDepositRate";

		/// <summary>
		/// 市场利率表
		/// </summary>
		public const string FRateTable = "FRateTable";

		/// <summary>
		/// 市场利率表
		/// </summary>
		public const string FRateTableOver = "FRateTableOver";

		/// <summary>
		/// 超期利率
		/// </summary>
		public const string FOverRate = "FOverRate";

		/// <summary>
		/// 超期利率日浮动值
		/// </summary>
		public const string FCountOverRate = "FCountOverRate";

		/// <summary>
		/// 初始因数
		/// </summary>
		public const string FInitFactor = "FInitFactor";

		/// <summary>
		/// 起息金额
		/// </summary>
		public const string FFreeAmout = "FFreeAmout";

		/// <summary>
		/// 基准点（天）
		/// </summary>
		public const string FStartPoint = "FStartPoint";

		/// <summary>
		/// 拆借利率日浮动值
		/// </summary>
		public const string FCountRate = "FCountRate";
	}
}
