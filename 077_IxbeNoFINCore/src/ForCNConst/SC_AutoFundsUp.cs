namespace IxbeNo.FIN.Core.ForCNConst
{
    /// <summary>
    /// 自动归集设置
    /// </summary>
    public class SC_AutoFundsUp : CommonFiledBase
    {
		/// <summary>
		/// FBillHead
		/// </summary>
		public const string FBillHead = "FBillHead";

		/// <summary>
		/// FAutoFundsUpEntity
		/// </summary>
		public const string FAutoFundsUpEntity = "FAutoFundsUpEntity";

		/// <summary>
		/// 资金组织
		/// </summary>
		public const string FORGID_Id = "FORGID_Id";
		
		/// <summary>
		/// 归集账户
		/// </summary>
		public const string FORGACCOUNTID_Id = "FORGACCOUNTID_Id";
		
		/// <summary>
		/// 存款账户
		/// </summary>
		public const string FORGINNERACTID_Id = "FORGINNERACTID_Id";
		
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
		/// FCreateOrgId_Id
		/// </summary>
		public const string FCreateOrgId_Id = "FCreateOrgId_Id";
		
		/// <summary>
		/// CreateOrgId_Id
		/// </summary>
		public const string Orm_CreateOrgId_Id = "CreateOrgId_Id";
		
		/// <summary>
		/// FCURRENCYID_Id
		/// </summary>
		public const string FCURRENCYID_Id = "FCURRENCYID_Id";
		
		/// <summary>
		/// FUPCREATORID_Id
		/// </summary>
		public const string FUPCREATORID_Id = "FUPCREATORID_Id";
		
		/// <summary>
		/// FBANKACTID_Id
		/// </summary>
		public const string FBANKACTID_Id = "FBANKACTID_Id";
		
		/// <summary>
		/// FSETTLETYPEID_Id
		/// </summary>
		public const string FSETTLETYPEID_Id = "FSETTLETYPEID_Id";
		
		/// <summary>
		/// FCANCELLERID_Id
		/// </summary>
		public const string FCANCELLERID_Id = "FCANCELLERID_Id";

		/// <summary>
		/// FDocumentStatus
		/// </summary>
		public const string FDocumentStatus = "FDocumentStatus";
		/// <summary>
		/// FDocumentStatus
		/// </summary>
		public const string Orm_DocumentStatus = "DocumentStatus";

		/// <summary>
		/// FNumber
		/// </summary>
		public const string FNumber = "FNumber";
		/// <summary>
		/// FNumber
		/// </summary>
		public const string Orm_Number = "Number";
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
		/// FCreateOrgId
		/// </summary>
		public const string FCreateOrgId = "FCreateOrgId";
		/// <summary>
		/// FCURRENCYID
		/// </summary>
		public const string FCURRENCYID = "FCURRENCYID";
		/// <summary>
		/// FNAME
		/// </summary>
		public const string FNAME = "FNAME";
		/// <summary>
		/// FUPCREATORID
		/// </summary>
		public const string FUPCREATORID = "FUPCREATORID";
		/// <summary>
		/// FBANKACTID
		/// </summary>
		public const string FBANKACTID = "FBANKACTID";
		/// <summary>
		/// FUPUNIT
		/// </summary>
		public const string FUPUNIT = "FUPUNIT";
		/// <summary>
		/// FUPDAY
		/// </summary>
		public const string FUPDAY = "FUPDAY";
		/// <summary>
		/// FUPTIME
		/// </summary>
		public const string FUPTIME = "FUPTIME";
		/// <summary>
		/// FSETTLETYPEID
		/// </summary>
		public const string FSETTLETYPEID = "FSETTLETYPEID";
		/// <summary>
		/// FSUBMITTYPE
		/// </summary>
		public const string FSUBMITTYPE = "FSUBMITTYPE";
		/// <summary>
		/// FDescription
		/// </summary>
		public const string FDescription = "FDescription";
		/// <summary>
		/// FACCESSTYPE
		/// </summary>
		public const string FACCESSTYPE = "FACCESSTYPE";
		/// <summary>
		/// FFORBIDDERID
		/// </summary>
		public const string FFORBIDDERID = "FFORBIDDERID";
		/// <summary>
		/// FFORBIDDATE
		/// </summary>
		public const string FFORBIDDATE = "FFORBIDDATE";
		/// <summary>
		/// FFORBIDSTATUS
		/// </summary>
		public const string FFORBIDSTATUS = "FFORBIDSTATUS";
		/// <summary>
		/// FFORBIDSTATUS
		/// </summary>
		public const string Orm_ForbidStatus = "ForbidStatus";
		/// <summary>
		/// FNEXTCYCLEDATE
		/// </summary>
		public const string FNEXTCYCLEDATE = "FNEXTCYCLEDATE";
		/// <summary>
		/// 资金组织
		/// </summary>
		public const string FORGID = "FORGID";
		/// <summary>
		/// 归集账户
		/// </summary>
		public const string FORGACCOUNTID = "FORGACCOUNTID";
		/// <summary>
		/// 存款账户
		/// </summary>
		public const string FORGINNERACTID = "FORGINNERACTID";
		/// <summary>
		/// FCOMMENT
		/// </summary>
		public const string FCOMMENT = "FCOMMENT";
	}
}
