namespace IxbeNo.FIN.Core.ForCNConst
{
    /// <summary>
    /// 内部账户余额查询表
    /// </summary>
    public class CN_InnerBankBal : CommonFiledBase
    {
		/// <summary>
		/// FBillHead
		/// </summary>
		public const string FBillHead = "FBillHead";
		
		/// <summary>
		/// FEntity
		/// </summary>
		public const string FEntity = "FEntity";
		
		/// <summary>
		/// FCURRENCYID_Id
		/// </summary>
		public const string FCURRENCYID_Id = "FCURRENCYID_Id";
		
		/// <summary>
		/// MAINBOOKCURID_Id
		/// </summary>
		public const string MAINBOOKCURID_Id = "MAINBOOKCURID_Id";
		
		/// <summary>
		/// FINNERACCOUNTID_Id
		/// </summary>
		public const string FINNERACCOUNTID_Id = "FINNERACCOUNTID_Id";
		
		/// <summary>
		/// FSETTLEORGID_Id
		/// </summary>
		public const string FSETTLEORGID_Id = "FSETTLEORGID_Id";
		
		/// <summary>
		/// FPAYORGID_Id
		/// </summary>
		public const string FPAYORGID_Id = "FPAYORGID_Id";

		/// <summary>
		/// FBillNo
		/// </summary>
		public const string FBillNo = "FBillNo";

		/// <summary>
		/// FDocumentStatus
		/// </summary>
		public const string FDocumentStatus = "FDocumentStatus";

		/// <summary>
		/// FSETTLEORGID
		/// </summary>
		public const string FSETTLEORGID = "FSETTLEORGID";

		/// <summary>
		/// FDate
		/// </summary>
		public const string FDate = "FDate";

		/// <summary>
		/// FPAYORGID
		/// </summary>
		public const string FPAYORGID = "FPAYORGID";

		/// <summary>
		/// FCURRENCYID
		/// </summary>
		public const string FCURRENCYID = "FCURRENCYID";

		/// <summary>
		/// Seq
		/// </summary>
		public const string seq = "Seq";

		/// <summary>
		/// FINNERACCOUNTID
		/// </summary>
		public const string FINNERACCOUNTID = "FINNERACCOUNTID";

		/// <summary>
		/// FENTAMOUNT
		/// </summary>
		public const string FENTAMOUNT = "FENTAMOUNT";

		/// <summary>
		/// FENTAMOUNTLOC
		/// </summary>
		public const string FENTAMOUNTLOC = "FENTAMOUNTLOC";

		/// <summary>
		/// FYEARCREDITAMOUNT
		/// </summary>
		public const string FYEARCREDITAMOUNT = "FYEARCREDITAMOUNT";

		/// <summary>
		/// FYEARCREDITAMOUNTLOC
		/// </summary>
		public const string FYEARCREDITAMOUNTLOC = "FYEARCREDITAMOUNTLOC";

		/// <summary>
		/// FYEARDEBITAMOUNT
		/// </summary>
		public const string FYEARDEBITAMOUNT = "FYEARDEBITAMOUNT";

		/// <summary>
		/// FYEARDEBITAMOUNTLOC
		/// </summary>
		public const string FYEARDEBITAMOUNTLOC = "FYEARDEBITAMOUNTLOC";
	}
}
