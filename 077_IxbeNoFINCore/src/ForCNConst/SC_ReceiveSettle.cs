namespace IxbeNo.FIN.Core.ForCNConst
{
    /// <summary>
    /// 收款结算单
    /// </summary>
    public class SC_ReceiveSettle
    {
        /// <summary>
        /// 融资机构
        /// </summary>
        public const string FFundsOrgID = "FFundsOrgID";
    
        /// <summary>
        /// 收款日期
        /// </summary>
        public const string FDate = "FDate";

        /// <summary>
        /// 币别
        /// </summary>
        public const string FCURRENCYID = "FCURRENCYID";

        /// <summary>
        /// 往来单位类型
        /// </summary>
        public const string FPAYUNITTYPE = "FPAYUNITTYPE";

        /// <summary>
        /// 往来单位
        /// </summary>
        public const string FPAYUNIT = "FPAYUNIT";

        /// <summary>
        /// 汇率
        /// </summary>
        public const string FEXCHANGERATE = "FEXCHANGERATE";

        /// <summary>
        /// 财务账簿
        /// </summary>
        public const string FMAINBOOKID = "FMAINBOOKID";

        /// <summary>
        /// 汇率类型
        /// </summary>
        public const string FEXCHANGETYPE = "FEXCHANGETYPE";

        /// <summary>
        /// 实际收款金额（原币）
        /// </summary>
        public const string FREALRECAMOUNTFOR = "FREALRECAMOUNTFOR";


        #region 单据体

        /// <summary>
        /// 收款结算单明细
        /// </summary>
        public const string BILLENTRY = "FRECEIVESETTLEBILLENTRY";

        /// <summary>
        /// 结算方式
        /// </summary>
        public const string FSETTLETYPEID = "FSETTLETYPEID";

        /// <summary>
        /// 收款金额(原币)
        /// </summary>
        public const string FRECAMOUNTFOR_E = "FRECAMOUNTFOR_E";

        /// <summary>
        /// 手续费(原币)
        /// </summary>
        public const string FHANDLINGCHARGEFOR = "FHANDLINGCHARGEFOR";

        /// <summary>
        /// 收款结算内部账户
        /// </summary>
        public const string FACCOUNTID = "FACCOUNTID";

        /// <summary>
        /// 收款结算内部现金账户
        /// </summary>
        public const string FCASHACCOUNTID = "FCASHACCOUNTID";

        /// <summary>
        /// 原始单据编号
        /// </summary>
        public const string FBILLID = "FBILLID";

        /// <summary>
        /// 实际收款金额
        /// </summary>
        public const string FREALRECAMOUNTFOR_E = "FREALRECAMOUNTFOR_E";

        /// <summary>
        /// 剩余未核销金额(原币)
        /// </summary>
        public const string FPARLEFTAMOUNTFOR = "FPARLEFTAMOUNTFOR";

        /// <summary>
        /// 对方开户行账号
        /// </summary>
        public const string FOPPOSITEBANKACCOUNT = "FOPPOSITEBANKACCOUNT";

        /// <summary>
        /// 对方开户行名称
        /// </summary>
        public const string FOPPOSITEBANKNAME = "FOPPOSITEBANKNAME";

        /// <summary>
        /// 对方账户名称
        /// </summary>
        public const string FOPPOSITECCOUNTNAME = "FOPPOSITECCOUNTNAME";

        #endregion

        #region 收款计划明细

        /// <summary>
        /// 收款计划明细
        /// </summary>
        public const string SETTLEENTRY = "FRECESETTLEENTRY";

        /// <summary>
        /// 结算组织
        /// </summary>
        public const string FSETTLEORGID = "FSETTLEORGID";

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
        public const string FSETTLETYPEID_S = "FSETTLETYPEID_S";

        /// <summary>
        /// 计划收款金额
        /// </summary>
        public const string FSETTLEAMOUNTFOR = "FSETTLEAMOUNTFOR";

        /// <summary>
        /// 本次关联金额
        /// </summary>
        public const string FRELATEAMOUNTFOR = "FRELATEAMOUNTFOR";

        /// <summary>
        /// 业务说明
        /// </summary>
        public const string FCOMMENT_S = "FCOMMENT_S";

        #endregion

    }
}
