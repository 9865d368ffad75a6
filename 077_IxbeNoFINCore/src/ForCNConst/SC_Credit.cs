namespace IxbeNo.FIN.Core.ForCNConst
{
    /// <summary>
    /// 指定授信管理
    /// </summary>
    public class SC_Credit
    {
		/// <summary>
		/// 列表
		/// </summary>
		public const string FBillHead = "FBillHead";

		/// <summary>
		/// 授信（单据体）
		/// </summary>
		public const string FCreditGrantEntry = "FCreditGrantEntry";

		/// <summary>
		/// 还款信息(单据体）
		/// </summary>
		public const string FCreditRepayEntry = "FCreditRepayEntry";
		/// <summary>
		/// FBankID_Id
		/// </summary>
		public const string FBankID_Id = "FBankID_Id";
		
		/// <summary>
		/// FBankActID_Id
		/// </summary>
		public const string FBankActID_Id = "FBankActID_Id";
		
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
		/// FBillNo
		/// </summary>
		public const string FBillNo = "FBillNo";

		/// <summary>
		/// FDate
		/// </summary>
		public const string FDate = "FDate";

		/// <summary>
		/// FBankID
		/// </summary>
		public const string FBankID = "FBankID";

		/// <summary>
		/// FBankActID
		/// </summary>
		public const string FBankActID = "FBankActID";

		/// <summary>
		/// FCURRENCYID
		/// </summary>
		public const string FCURRENCYID = "FCURRENCYID";

		/// <summary>
		/// FLoanAmount
		/// </summary>
		public const string FLoanAmount = "FLoanAmount";

		/// <summary>
		/// FStartDate
		/// </summary>
		public const string FStartDate = "FStartDate";

		/// <summary>
		/// FDueDate
		/// </summary>
		public const string FDueDate = "FDueDate";

		/// <summary>
		/// FRate
		/// </summary>
		public const string FRate = "FRate";

		/// <summary>
		/// FAssureOrgId
		/// </summary>
		public const string FAssureOrgId = "FAssureOrgId";

		/// <summary>
		/// FFundsOrgID
		/// </summary>
		public const string FFundsOrgID = "FFundsOrgID";

		/// <summary>
		/// FDocumentStatus
		/// </summary>
		public const string FDocumentStatus = "FDocumentStatus";

		/// <summary>
		/// FComment
		/// </summary>
		public const string FComment = "FComment";

		/// <summary>
		/// FCreatorId
		/// </summary>
		public const string FCreatorId = "FCreatorId";

		/// <summary>
		/// FModifierId
		/// </summary>
		public const string FModifierId = "FModifierId";

		/// <summary>
		/// FCreateDate
		/// </summary>
		public const string FCreateDate = "FCreateDate";

		/// <summary>
		/// FModifyDate
		/// </summary>
		public const string FModifyDate = "FModifyDate";

		/// <summary>
		/// FApproveDate
		/// </summary>
		public const string FApproveDate = "FApproveDate";

		/// <summary>
		/// FAPPROVERID
		/// </summary>
		public const string FAPPROVERID = "FAPPROVERID";

		/// <summary>
		/// FGrantStatus
		/// </summary>
		public const string FGrantStatus = "FGrantStatus";

		/// <summary>
		/// FRepayStatus
		/// </summary>
		public const string FRepayStatus = "FRepayStatus";

		/// <summary>
		/// 授信日期
		/// </summary>
		public const string FPlanGrantDate = "FPlanGrantDate";

		/// <summary>
		/// 授信金额
		/// </summary>
		public const string FPlanGrantAmount = "FPlanGrantAmount";

		/// <summary>
		/// 实际授信金额
		/// </summary>
		public const string FRealGrantAmount = "FRealGrantAmount";

		/// <summary>
		/// 分录授信状态
		/// </summary>
		public const string FEntryGrantStatus = "FEntryGrantStatus";

		/// <summary>
		/// 计划还款日
		/// </summary>
		public const string FPlanRepayDate = "FPlanRepayDate";

		/// <summary>
		/// 本金
		/// </summary>
		public const string FPlanPclAmount = "FPlanPclAmount";

		/// <summary>
		/// 实还本金
		/// </summary>
		public const string FRealPclAmount = "FRealPclAmount";

		/// <summary>
		/// 实还利息
		/// </summary>
		public const string FRealInstAmount = "FRealInstAmount";

		/// <summary>
		/// 累计授信金额
		/// </summary>
		public const string FRelateAmount = "FRelateAmount";

		/// <summary>
		/// 分录还款状态
		/// </summary>
		public const string FEntryRepayStatus = "FEntryRepayStatus";
	}
}
