namespace IxbeNo.FIN.Core.ForCNConst
{
    /// <summary>
    /// 业务单据头/基本属性
    /// </summary>
    public class CN_CancelApply
    {
        #region 业务属性
        /// <summary>
        /// 业务单据头
        /// </summary>
        public const string FBillHead = "FBillHead";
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
        /// FCancelOrgId
        /// </summary>
        public const string FCancelOrgId = "FCancelOrgId";
        /// <summary>
        /// FDocumentStatus
        /// </summary>
        public const string FDocumentStatus = "FDocumentStatus";
        /// <summary>
        /// FBillNo
        /// </summary>
        public const string FBillNo = "FBillNo";
        /// <summary>
        /// FModifyDate
        /// </summary>
        public const string FModifyDate = "FModifyDate";
        /// <summary>
        /// FDate
        /// </summary>
        public const string FDate = "FDate";
        /// <summary>
        /// FName
        /// </summary>
        public const string FName = "FName";
        /// <summary>
        /// 作废原因FCancelReason
        /// </summary>
        public const string FCancelReason = "FCancelReason";
        /// <summary>
        /// FCANCELLERID
        /// </summary>
        public const string FCANCELLERID = "FCANCELLERID";
        /// <summary>
        /// FCANCELDATE
        /// </summary>
        public const string FCANCELDATE = "FCANCELDATE";
        /// <summary>
        /// FApproveDate
        /// </summary>
        public const string FApproveDate = "FApproveDate";
        /// <summary>
        /// FApproverId
        /// </summary>
        public const string FApproverId = "FApproverId";
        /// <summary>
        /// FCANCELSTATUS
        /// </summary>
        public const string FCANCELSTATUS = "FCANCELSTATUS";
        /// <summary>
        /// FAPPLYBANKID
        /// </summary>
        public const string FAPPLYBANKID = "FAPPLYBANKID";
        /// <summary>
        /// FBANKID
        /// </summary>
        public const string FBANKID = "FBANKID";
        /// <summary>
        /// FAccountProperty
        /// </summary>
        public const string FAccountProperty = "FAccountProperty";
        /// <summary>
        /// FCreateOrgId
        /// </summary>
        public const string FCreateOrgId = "FCreateOrgId";
        /// <summary>
        /// FUseOrgId
        /// </summary>
        public const string FUseOrgId = "FUseOrgId";
        /// <summary>
        ///  开户行详细地址FOPENADDRESSREC
        /// </summary>
        public const string FOPENADDRESSREC = "FOPENADDRESSREC";
        /// <summary>
        /// FProvince
        /// </summary>
        public const string FProvince = "FProvince";
        /// <summary>
        /// FCity
        /// </summary>
        public const string FCity = "FCity";
        /// <summary>
        /// FDistrict
        /// </summary>
        public const string FDistrict = "FDistrict";
        /// <summary>
        /// CreateDate
        /// </summary>
        public const string CreateDate = "CreateDate";
        #endregion
    }
}
