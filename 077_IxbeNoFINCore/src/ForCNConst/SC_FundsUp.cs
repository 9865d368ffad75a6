namespace IxbeNo.FIN.Core.ForCNConst
{
    /// <summary>
    /// 资金归集上收单
    /// </summary>
    public class SC_FundsUp
    {
		/// <summary>
		/// FBillHead
		/// </summary>
		public const string FBillHead = "FBillHead";

		/// <summary>
		/// 上收协议
		/// </summary>
		public const string FFUNDSUPENTRY = "FFUNDSUPENTRY";
		/// <summary>
		/// 上收协议
		/// </summary>
		public const string Orm_FUNDSUPENTRY = "FUNDSUPENTRY";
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
		/// FBankActID_Id
		/// </summary>
		public const string FBankActID_Id = "FBankActID_Id";
		
		/// <summary>
		/// FSettleTypeID_Id
		/// </summary>
		public const string FSettleTypeID_Id = "FSettleTypeID_Id";

		/// <summary>
		/// FDocumentStatus
		/// </summary>
		public const string FDocumentStatus = "FDocumentStatus";

		/// <summary>
		/// FBillNo
		/// </summary>
		public const string FBillNo = "FBillNo";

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
		/// FFundsOrgID
		/// </summary>
		public const string FFundsOrgID = "FFundsOrgID";

		/// <summary>
		/// FDate
		/// </summary>
		public const string FDate = "FDate";

		/// <summary>
		/// FCURRENCYID
		/// </summary>
		public const string FCURRENCYID = "FCURRENCYID";

		/// <summary>
		/// FBankActID
		/// </summary>
		public const string FBankActID = "FBankActID";

		/// <summary>
		/// FSettleTypeID
		/// </summary>
		public const string FSettleTypeID = "FSettleTypeID";

		/// <summary>
		/// FDescription
		/// </summary>
		public const string FDescription = "FDescription";

		/// <summary>
		/// FTotalAmount
		/// </summary>
		public const string FTotalAmount = "FTotalAmount";

		/// <summary>
		/// FDepositType
		/// </summary>
		public const string FDepositType = "FDepositType";

		/// <summary>
		/// FCount
		/// </summary>
		public const string FCount = "FCount";

		/// <summary>
		/// FBillTypeID
		/// </summary>
		public const string FBillTypeID = "FBillTypeID";

		/// <summary>
		/// FAUTOFUNDSUPID
		/// </summary>
		public const string FAUTOFUNDSUPID = "FAUTOFUNDSUPID";
		/// <summary>
		/// FAUTOFUNDSUPID
		/// </summary>
		public const string FAUTOFUNDSUPID_Id = "FAUTOFUNDSUPID_Id";
		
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
		/// FSettleNumber
		/// </summary>
		public const string FSettleNumber = "FSettleNumber";

		/// <summary>
		/// FCOMMENT
		/// </summary>
		public const string FCOMMENT = "FCOMMENT";
		/// <summary>
		/// FEntryBankID
		/// </summary>
		public const string FEntryBankID = "FEntryBankID";
		/// <summary>
		/// FEntryBankID
		/// </summary>
		public const string FEntryBankID_Id = "FEntryBankID_Id";
		/// <summary>
		/// FBankID
		/// </summary>
		public const string FBankID = "FBankID";
		/// <summary>
		/// FBankID
		/// </summary>
		public const string FBankID_Id = "FBankID_Id";
		/// <summary>
		/// FMAINBOOKID
		/// </summary>
		public const string FMAINBOOKID = "FMAINBOOKID";
		/// <summary>
		/// FMAINBOOKID
		/// </summary>
		public const string FMAINBOOKID_Id = "FMAINBOOKID_Id";
		/// <summary>
		/// FEXCHANGETYPE
		/// </summary>
		public const string FEXCHANGETYPE = "FEXCHANGETYPE";
		/// <summary>
		/// FEXCHANGETYPE
		/// </summary>
		public const string FEXCHANGETYPE_Id = "FEXCHANGETYPE_Id";
		/// <summary>
		/// FEXCHANGERATE
		/// </summary>
		public const string FEXCHANGERATE = "FEXCHANGERATE";
	}
}
