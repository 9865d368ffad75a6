namespace IxbeNo.FIN.Core.ForCNConst
{
    /// <summary>
    /// 借款利息调整单
    /// </summary>
    public class SC_BorrowInterestProper
    {
        /// <summary>
        /// 单据类型
        /// </summary>
        public const string FBillTypeID_Id = "FBillTypeID_Id";
        /// <summary>
        /// 单据日期
        /// </summary>
        public const string FDate = "FDate";
        /// <summary>
        /// 银行ID
        /// </summary>
        public const string FBankID_Id = "FBankID_Id";
        /// <summary>
        /// 银行账号ID
        /// </summary>
        public const string FBankActID_Id = "FBankActID_Id";
        /// <summary>
        /// 币别
        /// </summary>
        public const string FCURRENCYID_Id = "FCURRENCYID_Id";
        /// <summary>
        /// 账簿
        /// </summary>
        public const string FMAINBOOKID_Id = "FMAINBOOKID_Id";
        /// <summary>
        /// 单据编号
        /// </summary>
        public const string FCREDITBILLNO = "FCREDITBILLNO";
        /// <summary>
        /// 计息范围
        /// </summary>
        public const string FInterestExtent = "FInterestExtent";
        /// <summary>
        /// 计息天数
        /// </summary>
        public const string FInterestDays = "FInterestDays";
        /// <summary>
        /// 止息天数
        /// </summary>
        public const string FStopDays = "FStopDays";
        /// <summary>
        /// 显示利率
        /// </summary>
        public const string FRateShow = "FRateShow";
        /// <summary>
        /// 汇率类型ID
        /// </summary>
        public const string FEXCHANGETYPE_Id = "FEXCHANGETYPE_Id";
        /// <summary>
        /// 汇率
        /// </summary>
        public const string FEXCHANGERATE = "FEXCHANGERATE";
        /// <summary>
        /// 免息额度
        /// </summary>
        public const string FFreeAmout = "FFreeAmout";
        /// <summary>
        /// 借款金额
        /// </summary>
        public const string FBORROWAMOUNT = "FBORROWAMOUNT";
        /// <summary>
        /// 融资机构ID
        /// </summary>
        public const string FFundsOrgID_Id = "FFundsOrgID_Id";
        /// <summary>
        /// 担保机构
        /// </summary>
        public const string FAssureOrgId = "FAssureOrgId";
        /// <summary>
        /// 备注
        /// </summary>
        public const string FDESCRIPTION = "FDESCRIPTION";
        /// <summary>
        /// 分录总折算系数
        /// </summary>
        public const string FTOTALFACTOR = "FTOTALFACTOR";
        /// <summary>
        /// 本次应收/付利差
        /// </summary>
        public const string FPAYTOTALAMOUNTFOR = "FPAYTOTALAMOUNTFOR";
        /// <summary>
        /// 本次应付利差
        /// </summary>
        public const string FPAYTOTALAMOUNT = "FPAYTOTALAMOUNT";

        #region 分录
        /// <summary>
        /// Name of the interest adjustment entry collection. It has no F prefix, and the entry keys
        /// that follow belong to its rows, not to the bill header.
        /// </summary>
        public const string BORROWINTERESTENTRY = "BORROWINTERESTENTRY";//利息调整明细

        /// <summary>
        /// 序列号
        /// </summary>
        public const string Seq = "Seq";
        /// <summary>
        /// 调整类型
        /// </summary>
        public const string FINTERESTTYPE = "FINTERESTTYPE";
        /// <summary>
        /// 开始日期
        /// </summary>
        public const string FBEGINDATE = "FBEGINDATE";
        /// <summary>
        /// 到期日
        /// </summary>
        public const string FENDDATE = "FENDDATE";
        /// <summary>
        /// 天数
        /// </summary>
        public const string FDAYS = "FDAYS";
        /// <summary>
        /// 折算系数
        /// </summary>
        public const string FFACTOR = "FFACTOR";
        /// <summary>
        /// 年利率
        /// </summary>
        public const string FYEARRATE = "FYEARRATE";
        /// <summary>
        /// 利息差金额(原币)
        /// </summary>
        public const string FPAYAMOUNTFOR = "FPAYAMOUNTFOR";
        /// <summary>
        /// 利息差金额(账簿)
        /// </summary>
        public const string FPAYAMOUNT = "FPAYAMOUNT";
        #endregion
    }
}
