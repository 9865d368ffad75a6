namespace IxbeNo.FIN.Core.ForCNConst
{
    /// <summary>
    /// 收款结算单
    /// </summary>
    public class SC_ReceiveSettleProper
    {
        /// <summary>
        /// 单据头
        /// </summary>
        public const string FBillHead = "FBillHead";

        /// <summary>
        /// 融资机构
        /// </summary>
        public const string FFundsOrgID = "FFundsOrgID";

        /// <summary>
        /// The _ID constants in this class read the referenced record's id rather than the object.
        /// </summary>
        public const string FFundsOrgID_ID = "FFundsOrgID_ID";

        /// <summary>
        /// 收款日期
        /// </summary>
        public const string FDate = "FDate";

        /// <summary>
        /// 实际收款金额（原币）
        /// </summary>
        public const string FREALRECAMOUNTFOR = "FREALRECAMOUNTFOR";

        /// <summary>
        /// 财务账簿
        /// </summary>
        public const string FMAINBOOKID = "FMAINBOOKID";
        /// <summary>
        /// This is the id of the financial book.
        /// </summary>
        public const string FMAINBOOKID_ID = "FMAINBOOKID_ID";

        /// <summary>
        /// 汇率类型
        /// </summary>
        public const string FEXCHANGETYPE = "FEXCHANGETYPE";
        /// <summary>
        /// This is the id of the exchange rate type.
        /// </summary>
        public const string FEXCHANGETYPE_ID = "FEXCHANGETYPE_ID";

        /// <summary>
        /// 汇率
        /// </summary>
        public const string FEXCHANGERATE = "FEXCHANGERATE";

        /// <summary>
        /// 往来单位
        /// </summary>
        public const string FPAYUNIT = "FPAYUNIT";
        /// <summary>
        /// This is the id of the contact unit. Its type comes from FPAYUNITTYPE.
        /// </summary>
        public const string FPAYUNIT_ID = "FPAYUNIT_ID";

        /// <summary>
        /// 往来单位类型
        /// </summary>
        public const string FPAYUNITTYPE = "FPAYUNITTYPE";

        #region 分录

        /// <summary>
        /// 收款结算单明细
        /// </summary>
        public const string RECEIVESETTLEBILLENTRY = "RECEIVESETTLEBILLENTRY";
        /// <summary>
        /// 结算方式
        /// </summary>
        public const string FSETTLETYPEID_ID = "FSETTLETYPEID_ID";

        /// <summary>
        /// 实际收款金额（原币）
        /// </summary>
        public const string FREALRECAMOUNTFOR_E = "FREALRECAMOUNTFOR_E";

        /// <summary>
        /// 剩余未核销金额(原币)
        /// </summary>
        public const string FPARLEFTAMOUNTFOR = "FPARLEFTAMOUNTFOR";

        /// <summary>
        /// 原始单据编号
        /// </summary>
        public const string FBILLID = "FBILLID";
        /// <summary>
        /// This is the id of the original bill on a settlement detail row.
        /// </summary>
        public const string FBILLID_ID = "FBILLID_ID";

        /// <summary>
        /// 收款计划明细
        /// </summary>
        public const string RECESETTLEENTRY = "RECESETTLEENTRY";

        /// <summary>
        ///计划收款金额
        /// </summary>
        public const string FSETTLEAMOUNTFOR = "FSETTLEAMOUNTFOR";


        #endregion


    }
}
