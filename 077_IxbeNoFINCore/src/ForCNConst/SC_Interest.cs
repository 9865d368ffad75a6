namespace IxbeNo.FIN.Core.ForCNConst
{
    /// <summary>
    /// 利息计算单
    /// </summary>
    public class SC_Interest
    {
		/// <summary>
		/// 列表
		/// </summary>
		public const string FBillHead = "FBillHead";

		/// <summary>
		/// 单据
		/// </summary>
		public const string FINTERESTENTRY = "FINTERESTENTRY";
		/// <summary>
		/// 单据
		/// </summary>
		public const string Orm_INTERESTENTRY = "INTERESTENTRY";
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
		/// FFundsOrgID_Id
		/// </summary>
		public const string FFundsOrgID_Id = "FFundsOrgID_Id";
		
		/// <summary>
		/// FCURRENCYID_Id
		/// </summary>
		public const string FCURRENCYID_Id = "FCURRENCYID_Id";
		
		/// <summary>
		/// FOrgId_Id
		/// </summary>
		public const string FOrgId_Id = "FOrgId_Id";
		
		/// <summary>
		/// FINNERACCOUNTID_Id
		/// </summary>
		public const string FINNERACCOUNTID_Id = "FINNERACCOUNTID_Id";
		
		/// <summary>
		/// FObjectID_Id
		/// </summary>
		public const string FObjectID_Id = "FObjectID_Id";

		/// <summary>
		/// 单据状态
		/// </summary>
		public const string FDocumentStatus = "FDocumentStatus";
		/// <summary>
		/// 单据状态
		/// </summary>
		public const string Orm_DocumentStatus = "DocumentStatus";
		/// <summary>
		/// 单据编号
		/// </summary>
		public const string FBillNo = "FBillNo";

		/// <summary>
		/// 创建人
		/// </summary>
		public const string FCreatorId = "FCreatorId";
		/// <summary>
		/// FModifierId
		/// </summary>
		public const string FModifierId = "FModifierId";
		/// <summary>
		/// 创建日期
		/// </summary>
		public const string FCreateDate = "FCreateDate";
		/// <summary>
		/// 最后修改日期
		/// </summary>
		public const string FModifyDate = "FModifyDate";
		/// <summary>
		/// 审核日期
		/// </summary>
		public const string FApproveDate = "FApproveDate";
		/// <summary>
		/// FAPPROVERID
		/// </summary>
		public const string FAPPROVERID = "FAPPROVERID";
		/// <summary>
		/// FFundsOrgID
		/// </summary>
		public const string FFundsOrgID = "FFundsOrgID";
		/// <summary>
		/// 日期
		/// </summary>
		public const string FDate = "FDate";
		/// <summary>
		/// FCURRENCYID
		/// </summary>
		public const string FCURRENCYID = "FCURRENCYID";

		/// <summary>
		/// 摘要
		/// </summary>
		public const string FDescription = "FDescription";

		/// <summary>
		/// 超期倍数
		/// </summary>
		public const string FInterestExtent = "FInterestExtent";

		/// <summary>
		/// 超期因数
		/// </summary>
		public const string FOverfactor = "FOverfactor";

		/// <summary>
		/// 停止计息天数
		/// </summary>
		public const string FStopDays = "FStopDays";

		/// <summary>
		/// 超期天数
		/// </summary>
		public const string FInterestDays = "FInterestDays";

		/// <summary>
		/// 拆借因数
		/// </summary>
		public const string FDepositfactor = "FDepositfactor";

		/// <summary>
		/// 币种拆借利息
		/// </summary>
		public const string FDepositInterest = "FDepositInterest";

		/// <summary>
		/// 币种超期利息
		/// </summary>
		public const string FOverAmount = "FOverAmount";

		/// <summary>
		/// 币种利息总额
		/// </summary>
		public const string FEndAmount = "FEndAmount";

		/// <summary>
		/// 组织
		/// </summary>
		public const string FOrgId = "FOrgId";

		/// <summary>
		/// 内部账户
		/// </summary>
		public const string FINNERACCOUNTID = "FINNERACCOUNTID";

		/// <summary>
		/// 单据类型
		/// </summary>
		public const string FBillTypeID = "FBillTypeID";

		/// <summary>
		/// 往来单位
		/// </summary>
		public const string FObjectID = "FObjectID";

		/// <summary>
		/// 往来类型
		/// </summary>
		public const string FObjectName = "FObjectName";

		/// <summary>
		/// 起息点
		/// </summary>
		public const string FFreeAmout = "FFreeAmout";

		/// <summary>
		/// 主账簿
		/// </summary>
		public const string FMAINBOOKID = "FMAINBOOKID";
		
		/// <summary>
		/// 主账簿
		/// </summary>
		public const string FMAINBOOKID_Id = "FMAINBOOKID_Id";
		
		/// <summary>
		/// 汇率类型
		/// </summary>
		public const string FEXCHANGETYPE = "FEXCHANGETYPE";
		
		/// <summary>
		/// 汇率类型
		/// </summary>
		public const string FEXCHANGETYPE_Id = "FEXCHANGETYPE_Id";

		/// <summary>
		/// 本位币拆借利息
		/// </summary>
		public const string FLocDepositInterest = "FLocDepositInterest";

		/// <summary>
		/// 汇率
		/// </summary>
		public const string FEXCHANGERATE = "FEXCHANGERATE";

		/// <summary>
		/// 本位币超期利息
		/// </summary>
		public const string FLocOverAmount = "FLocOverAmount";

		/// <summary>
		/// 利息种类
		/// </summary>
		public const string FInterestType = "FInterestType";

		/// <summary>
		/// 开始日带头
		/// </summary>
		public const string FBEGINDATE = "FBEGINDATE";

		/// <summary>
		/// 到期日
		/// </summary>
		public const string FENDDATE = "FENDDATE";

		/// <summary>
		/// 占用期间
		/// </summary>
		public const string FDays = "FDays";

		/// <summary>
		/// 因数
		/// </summary>
		public const string Ffactor = "Ffactor";

		/// <summary>
		/// 年利率
		/// </summary>
		public const string FYearRate = "FYearRate";

		/// <summary>
		/// 当前银行余额
		/// </summary>
		public const string FCurrentAmount = "FCurrentAmount";
	}
}
