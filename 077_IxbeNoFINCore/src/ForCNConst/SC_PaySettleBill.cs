namespace IxbeNo.FIN.Core.ForCNConst
{
    /// <summary>
    /// 付款结算单
    /// </summary>
    public class SC_PaySettleBill
    {
        /// <summary>
        /// 单据头
        /// </summary>
        public const string FBillHead = "FBillHead";

        #region Entry

        /// <summary>
        /// The _ORM value has no F prefix and is for reading the entry collection from the data
        /// object. The F-prefixed value is the key used in the form model.
        /// </summary>
        public const string FPAYSETTLEBILLENTRY_ORM = "PAYSETTLEBILLENTRY";
        public const string FPAYSETTLEBILLENTRY = "FPAYSETTLEBILLENTRY";

        /// <summary>
        /// 结算方式分录
        /// </summary>
        public const string FPAYSETTLEENTRY = "FPAYSETTLEENTRY";

        /// <summary>
        /// The same split as above applies to the settlement type entry: this is the object-side
        /// name.
        /// </summary>
        public const string FPAYSETTLEENTRY_ORM = "PAYSETTLEENTRY";

        #endregion

        #region 单据头

        /// <summary>
        /// 单据编号
        /// </summary>
        public const string FBillNo = "FBillNo";

        /// <summary>
        /// 付款日期
        /// </summary>
        public const string FDate = "FDate";

        /// <summary>
        /// 财务账簿
        /// </summary>
        public const string FMAINBOOKID = "FMAINBOOKID";

        /// <summary>
        /// The _id suffix reads the referenced record's internal id, not the base data object. The
        /// casing of the suffix varies across this class and is kept as written.
        /// </summary>
        public const string FMAINBOOKID_id = "FMAINBOOKID_id";

        /// <summary>
        /// 币别
        /// </summary>
        public const string FCURRENCYID = "FCURRENCYID";
        /// <summary>
        /// The ID suffix here is upper case, unlike FMAINBOOKID_id. Keep it as written.
        /// </summary>
        public const string FCURRENCYID_ID = "FCURRENCYID_ID";

        /// <summary>
        /// 融资机构
        /// </summary>
        public const string FFundsOrgID = "FFUNDSORGID";

        /// <summary>
        /// The value is upper case, FFUNDSORGID_ID, although the constant name is mixed case.
        /// </summary>
        public const string FFundsOrgID_ID = "FFUNDSORGID_ID";

        /// <summary>
        /// 应付金额合计
        /// </summary>
        public const string FPAYTOTALAMOUNT = "FPAYTOTALAMOUNT";

        /// <summary>
        /// 应付金额合计(原币)
        /// </summary>
        public const string FPAYTOTALAMOUNTFOR = "FPAYTOTALAMOUNTFOR";

        /// <summary>
        /// 实付金额
        /// </summary>
        public const string FREALPAYAMOUNT = "FREALPAYAMOUNT";

        /// <summary>
        /// 实付金额（原币）
        /// </summary>
        public const string FREALPAYAMOUNTFOR = "FREALPAYAMOUNTFOR";

        /// <summary>
        /// 实际付款金额
        /// </summary>
        public const string FREALSETTLEAMOUNT = "FREALSETTLEAMOUNT";

        /// <summary>
        /// 剩余结算金额
        /// </summary>
        public const string FLEFTSETTLEAMOUNT = "FLEFTSETTLEAMOUNT";

        /// <summary>
        /// 单据类型
        /// </summary>
        public const string FBillTypeID = "FBillTypeID";

        /// <summary>
        /// 单据状态
        /// </summary>
        public const string FDocumentStatus = "DocumentStatus";

        /// <summary>
        /// 制单人
        /// </summary>
        public const string FCreatorId = "FCreatorId";

        /// <summary>
        /// 修改人
        /// </summary>
        public const string FModifierId = "FModifierId";

        /// <summary>
        /// 制单日期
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
        /// 汇率
        /// </summary>
        public const string FEXCHANGERATE = "FEXCHANGERATE";

        /// <summary>
        /// 往来单位类型
        /// </summary>
        public const string FRECTUNITTYPE = "FRECTUNITTYPE";

        /// <summary>
        /// 往来单位
        /// </summary>
        public const string FRECTUNIT = "FRECTUNIT";

        #endregion

        #region 付款结算单明细

        /// <summary>
        /// 结算方式
        /// </summary>
        public const string FSettleTypeID = "FSETTLETYPEID";

        /// <summary>
        /// The plan entry constant FSETTLETYPEID_S holds the same key text, FSETTLETYPEID, as this
        /// one. Which entry it refers to depends on the row being read.
        /// </summary>
        public const string FSettleTypeID_id = "FSETTLETYPEID_id";

        /// <summary>
        /// 付款金额
        /// </summary>
        public const string FAMOUNT = "FAMOUNT";

        /// <summary>
        /// 付款金额（原币）
        /// </summary>
        public const string FAMOUNTFOR = "FAMOUNTFOR";

        /// <summary>
        /// 实际付款金额
        /// </summary>
        public const string FREALPAYAMOUNT_P = "FREALPAYAMOUNT";

        /// <summary>
        /// 实际付款金额（原币）
        /// </summary>
        public const string FPAYTOTALAMOUNTFOR_P = "FREALPAYAMOUNTFOR";

        /// <summary>
        /// 手续费
        /// </summary>
        public const string FHANDLINGCHARGE = "FHANDLINGCHARGE";

        /// <summary>
        /// 手续费(原币)
        /// </summary>
        public const string FHANDLINGCHARGEFOR = "FHANDLINGCHARGEFOR";

        /// <summary>
        /// 内部银行账号
        /// </summary>
        public const string FENTRYBANKACTID = "FENTRYBANKACTID";

        /// <summary>
        /// This is the id of the internal bank account on a detail row.
        /// </summary>
        public const string FENTRYBANKACTID_id = "FENTRYBANKACTID_id";

        /// <summary>
        /// 内部现金账号
        /// </summary>
        public const string FENTRYCASHACTID = "FENTRYCASHACTID";

        /// <summary>
        /// This is the id of the internal cash account on a detail row.
        /// </summary>
        public const string FENTRYCASHACTID_id = "FENTRYCASHACTID_id";

        /// <summary>
        /// 结算落实号
        /// </summary>
        public const string FSETTLENUMBER = "FSETTLENUMBER";

        /// <summary>
        /// 原始单据编号
        /// </summary>
        public const string FBILLID = "FBILLID";

        /// <summary>
        /// This is the id of the original bill referenced by the row.
        /// </summary>
        public const string FBILLID_id = "FBILLID_id";

        /// <summary>
        /// 计划付款金额
        /// </summary>
        public const string FKDBPPARAMOUNT = "FKDBPPARAMOUNT";

        /// <summary>
        /// 计划付款金额（原币）
        /// </summary>
        public const string FBPBILLPARAMOUNTFOR = "FBPBILLPARAMOUNTFOR";

        /// <summary>
        /// 核销单据编号
        /// </summary>
        public const string FRECEIVEBLEBILLID = "FRECEIVEBLEBILLID";

        /// <summary>
        /// This is the id of the write-off bill referenced by the row.
        /// </summary>
        public const string FRECEIVEBLEBILLID_id = "FRECEIVEBLEBILLID_id";

        /// <summary>
        /// 核销金额
        /// </summary>
        public const string FPARAMOUNT = "FPARAMOUNT";

        /// <summary>
        /// 剩余未付款金额
        /// </summary>
        public const string FLEFTPARAMOUNT = "FLEFTPARAMOUNT";

        #endregion

        #region 付款计划明细

        /// <summary>
        /// 结算组织
        /// </summary>
        public const string FSETTLEORGID = "FSETTLEORGID";

        /// <summary>
        /// This is the id form of the settlement organisation on a plan row.
        /// </summary>
        public const string FSETTLEORGID_ID = "FSETTLEORGID_ID";

        /// <summary>
        /// 往来单位类型
        /// </summary>
        public const string FCONTACTUNITTYPE = "FCONTACTUNITTYPE";

        /// <summary>
        /// 往来账户
        /// </summary>
        public const string FCONTACTUNIT = "FCONTACTUNIT";

        /// <summary>
        /// 结算方式
        /// </summary>
        public const string FSETTLETYPEID_S = "FSETTLETYPEID";

        /// <summary>
        /// The value is FSETTLETYPEID_ID, not FSETTLETYPEID_S_ID. The _S only tells this constant
        /// apart within the class.
        /// </summary>
        public const string FSETTLETYPEID_S_ID = "FSETTLETYPEID_ID";

        /// <summary>
        /// 计划付款金额
        /// </summary>
        public const string FSETTLEAMOUNT = "FSETTLEAMOUNT";

        /// <summary>
        /// 本次关联金额
        /// </summary>
        public const string FSETTLERELATAMOUNT = "FSETTLERELATAMOUNT";

        /// <summary>
        /// Internal account on a plan row. The _ID variant below holds its id.
        /// </summary>
        public const string FINNERACCOUNTID = "FINNERACCOUNTID";

        /// <summary>
        /// The id form of FINNERACCOUNTID.
        /// </summary>
        public const string FINNERACCOUNTID_ID = "FINNERACCOUNTID_ID";

        #endregion
    }
}
