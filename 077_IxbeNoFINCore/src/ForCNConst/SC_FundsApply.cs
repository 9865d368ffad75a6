namespace IxbeNo.FIN.Core.ForCNConst
{
    /// <summary>
    /// 资金归集申请
    /// </summary>
    public class SC_FundsApply
    {
		/// <summary>
		/// 列表
		/// </summary>
		public const string FBillHead = "FBillHead";

		/// <summary>
		/// 归集组织
		/// </summary>
		public const string FFundsApplyEntry = "FFundsApplyEntry";
		/// <summary>
		/// FPAYORGID_Id
		/// </summary>
		public const string FPAYORGID_Id = "FPAYORGID_Id";
		
		/// <summary>
		/// FRecActID_Id
		/// </summary>
		public const string FRecActID_Id = "FRecActID_Id";
		
		/// <summary>
		/// FFundsOrgID_Id
		/// </summary>
		public const string FFundsOrgID_Id = "FFundsOrgID_Id";
		
		/// <summary>
		/// FBankActID_Id
		/// </summary>
		public const string FBankActID_Id = "FBankActID_Id";
		
		/// <summary>
		/// FCURRENCYID_Id
		/// </summary>
		public const string FCURRENCYID_Id = "FCURRENCYID_Id";
		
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
		/// FPAYORGID
		/// </summary>
		public const string FPAYORGID = "FPAYORGID";

		/// <summary>
		/// FRecActID
		/// </summary>
		public const string FRecActID = "FRecActID";

		/// <summary>
		/// FFundsOrgID
		/// </summary>
		public const string FFundsOrgID = "FFundsOrgID";

		/// <summary>
		/// FBankActID
		/// </summary>
		public const string FBankActID = "FBankActID";

		/// <summary>
		/// FCURRENCYID
		/// </summary>
		public const string FCURRENCYID = "FCURRENCYID";

		/// <summary>
		/// FApplyAmount
		/// </summary>
		public const string FApplyAmount = "FApplyAmount";

		/// <summary>
		/// FComment
		/// </summary>
		public const string FComment = "FComment";

		/// <summary>
		/// FDocumentStatus
		/// </summary>
		public const string FDocumentStatus = "FDocumentStatus";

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
		/// FBillTypeID
		/// </summary>
		public const string FBillTypeID = "FBillTypeID";

		/// <summary>
		/// FDepositType
		/// </summary>
		public const string FDepositType = "FDepositType";

		/// <summary>
		/// 用途
		/// </summary>
		public const string FUse = "FUse";

		/// <summary>
		/// 待调拨金额
		/// </summary>
		public const string FEntryAmount = "FEntryAmount";

		/// <summary>
		/// 已下达调拨金额
		/// </summary>
		public const string FDownRelAmount = "FDownRelAmount";
	}
}
