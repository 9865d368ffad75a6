namespace IxbeNo.FIN.Core.ForCNConst
{
    /// <summary>
    /// 资金调拨下达单
    /// </summary>
    public class SC_FundsDown
    {
		/// <summary>
		/// FBillHead
		/// </summary>
		public const string FBillHead = "FBillHead";

		/// <summary>
		/// FFundsDownEntry
		/// </summary>
		public const string FFundsDownEntry = "FFundsDownEntry";
		/// <summary>
		/// FFundsDownEntry_Link
		/// </summary>
		public const string FFundsDownEntry_Link = "FFundsDownEntry_Link";
		/// <summary>
		/// FBankActID_Id
		/// </summary>
		public const string FBankActID_Id = "FBankActID_Id";
		
		/// <summary>
		/// FSettleTypeID_Id
		/// </summary>
		public const string FSettleTypeID_Id = "FSettleTypeID_Id";
		
		/// <summary>
		/// FCURRENCYID_Id
		/// </summary>
		public const string FCURRENCYID_Id = "FCURRENCYID_Id";
		
		/// <summary>
		/// FOrgId_Id
		/// </summary>
		public const string FOrgId_Id = "FOrgId_Id";
		
		/// <summary>
		/// FOrgAccountID_Id
		/// </summary>
		public const string FOrgAccountID_Id = "FOrgAccountID_Id";
		
		/// <summary>
		/// FOrgInnerActID_Id
		/// </summary>
		public const string FOrgInnerActID_Id = "FOrgInnerActID_Id";
		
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
		/// FBankActID
		/// </summary>
		public const string FBankActID = "FBankActID";

		/// <summary>
		/// FCURRENCYID
		/// </summary>
		public const string FCURRENCYID = "FCURRENCYID";

		/// <summary>
		/// FDescription
		/// </summary>
		public const string FDescription = "FDescription";

		/// <summary>
		/// FFundsOrgID
		/// </summary>
		public const string FFundsOrgID = "FFundsOrgID";

		/// <summary>
		/// FTotalAmount
		/// </summary>
		public const string FTotalAmount = "FTotalAmount";

		/// <summary>
		/// FCount
		/// </summary>
		public const string FCount = "FCount";

		/// <summary>
		/// FDepositType
		/// </summary>
		public const string FDepositType = "FDepositType";

		/// <summary>
		/// FBillTypeID
		/// </summary>
		public const string FBillTypeID = "FBillTypeID";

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
		/// FHSettleTypeID
		/// </summary>
		public const string FHSettleTypeID = "FHSettleTypeID";

		/// <summary>
		/// FSettleTypeID
		/// </summary>
		public const string FSettleTypeID = "FSettleTypeID";

		/// <summary>
		/// FOrgId
		/// </summary>
		public const string FOrgId = "FOrgId";

		/// <summary>
		/// FOrgAccountID
		/// </summary>
		public const string FOrgAccountID = "FOrgAccountID";

		/// <summary>
		/// FOrgInnerActID
		/// </summary>
		public const string FOrgInnerActID = "FOrgInnerActID";

		/// <summary>
		/// FAmount
		/// </summary>
		public const string FAmount = "FAmount";

		/// <summary>
		/// FSettleNo
		/// </summary>
		public const string FSettleNo = "FSettleNo";

		/// <summary>
		/// FComment
		/// </summary>
		public const string FComment = "FComment";

		/// <summary>
		/// FSourceBillType
		/// </summary>
		public const string FSourceBillType = "FSourceBillType";

		/// <summary>
		/// FSourceBillNo
		/// </summary>
		public const string FSourceBillNo = "FSourceBillNo";

		/// <summary>
		/// FEntryCount
		/// </summary>
		public const string FEntryCount = "FEntryCount";

		/// <summary>
		/// FRECBILLID
		/// </summary>
		public const string FRecBillId = "FRECBILLID";

		/// <summary>
		/// FundsDownEntry
		/// </summary>
		public const string FundsDownEntry = "FundsDownEntry";

		/// <summary>
		/// 调出银行
		/// </summary>
		public const string FEntryBankID = "FEntryBankID";
	}
}
