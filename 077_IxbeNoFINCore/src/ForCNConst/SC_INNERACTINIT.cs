namespace IxbeNo.FIN.Core.ForCNConst
{
    /// <summary>
    /// 内部账户期初表
    /// </summary>
    public class SC_INNERACTINIT
    {
		/// <summary>
		/// FBillHead
		/// </summary>
		public const string FBillHead = "FBillHead";

		/// <summary>
		/// FINNERACTINITENTITY
		/// </summary>
		public const string FINNERACTINITENTITY = "FINNERACTINITENTITY";

		/// <summary>
		/// FOrgId_Id
		/// </summary>
		public const string FOrgId_Id = "FOrgId_Id";
		
		/// <summary>
		/// FORGINNERACTID_Id
		/// </summary>
		public const string FORGINNERACTID_Id = "FORGINNERACTID_Id";
		
		/// <summary>
		/// FCURRENCYID_Id
		/// </summary>
		public const string FCURRENCYID_Id = "FCURRENCYID_Id";
		
		/// <summary>
		/// FFundsOrgID_Id
		/// </summary>
		public const string FFundsOrgID_Id = "FFundsOrgID_Id";
		
		/// <summary>
		/// FCreatorId_Id
		/// </summary>
		public const string FCreatorId_Id = "FCreatorId_Id";
		
		/// <summary>
		/// FModifierId_Id
		/// </summary>
		public const string FModifierId_Id = "FModifierId_Id";
		
		/// <summary>
		/// FAPPROVERID_Id
		/// </summary>
		public const string FAPPROVERID_Id = "FAPPROVERID_Id";

		/// <summary>
		/// 日期
		/// </summary>
		public const string FDate = "FDate";

		/// <summary>
		/// 资金组织
		/// </summary>
		public const string FFundsOrgID = "FFundsOrgID";

		/// <summary>
		/// 单据状态
		/// </summary>
		public const string FDocumentStatus = "FDocumentStatus";

		/// <summary>
		/// 单据编号
		/// </summary>
		public const string FBillNo = "FBillNo";

		/// <summary>
		/// 创建人
		/// </summary>
		public const string FCreatorId = "FCreatorId";
		
		/// <summary>
		/// 修改人
		/// </summary>
		public const string FModifierId = "FModifierId";
		
		/// <summary>
		/// 创建日期
		/// </summary>
		public const string FCreateDate = "FCreateDate";
		
		/// <summary>
		/// 修改日期
		/// </summary>
		public const string FModifyDate = "FModifyDate";
		
		/// <summary>
		/// 审核日期
		/// </summary>
		public const string FApproveDate = "FApproveDate";
		
		/// <summary>
		/// 审核人
		/// </summary>
		public const string FAPPROVERID = "FAPPROVERID";

		/// <summary>
		/// 单据类型
		/// </summary>
		public const string FBillTypeID = "FBillTypeID";

		/// <summary>
		/// 组织
		/// </summary>
		public const string FOrgId = "FOrgId";

		/// <summary>
		/// 内部账户
		/// </summary>
		public const string FORGINNERACTID = "FORGINNERACTID";

		/// <summary>
		/// 账户名称
		/// </summary>
		public const string FINNERACCOUNTNAME = "FINNERACCOUNTNAME";

		/// <summary>
		/// 币种
		/// </summary>
		public const string FCURRENCYID = "FCURRENCYID";

		/// <summary>
		/// 本年借方累计
		/// </summary>
		public const string FYEARDEBITAMOUNT = "FYEARDEBITAMOUNT";

		/// <summary>
		/// 本年贷方累计
		/// </summary>
		public const string FYEARCREDITAMOUNT = "FYEARCREDITAMOUNT";

		/// <summary>
		/// 期初余额
		/// </summary>
		public const string FINITAMOUNT = "FINITAMOUNT";
	}
}
