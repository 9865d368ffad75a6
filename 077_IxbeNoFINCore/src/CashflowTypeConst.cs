namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 现金流量相关编码
    /// </summary>
    public class CashflowTypeConst
    {
        #region 现金流量表ID（通用）

        /// <summary>
        /// 经营活动产生的现金流量
        /// </summary>
        public const string OperateCashNetAmount = "CI01ZZZZ";

        /// <summary>
        /// 投资活动产生的现金流量
        /// </summary>
        public const string InvestCashNetAmount = "CI02ZZZZ";

        /// <summary>
        /// 筹资活动产生的现金流量
        /// </summary>
        public const string FinanceCashNetAmount = "CI03ZZZZ";

        /// <summary>
        /// 汇率变动对现金及现金等价物的影响
        /// </summary>
        public const string TranslationGains = "CI04ZZZZ";

        /// <summary>
        /// 现金及现金等价物净增加额
        /// </summary>
        public const string CashNetIncrease = "CI04ZZZZZ";

        /// <summary>
        /// 加：现金及现金等价物的期初余额
        /// </summary>
        public const string PlusBeginCashBalance = "CI04ZZZZZ.01";

        /// <summary>
        /// 现金及现金等价物的期末余额
        /// </summary>
        public const string EndCashBalance = "CI04ZZZZZ1";

        /// <summary>
        /// 经营活动产生的现金流量净额
        /// </summary>
        public const string NetCashFromOperate = "CI05.01ZZZ";

        /// <summary>
        ///补充 项目
        /// </summary>
        public const string Supplementary = "CI04ZZZZZZ";

        #endregion

        #region 现金流量补充资料（通用）

        /// <summary>
        /// 汇率变动对现金及现金等价物的影响
        /// </summary>
        public const string NetIncreaseOfCashAndEquInfo = "ZZ01";

        

        /// <summary>
        /// 现金的期末余额
        /// </summary>
        public const string CashEndingBal = "ZZ01.01";

        /// <summary>
        /// 减:现金的期初余额
        /// </summary>
        public const string LessCashBeginningBal = "ZZ01.02";

        /// <summary>
        /// 加:现金等价物的期末余额
        /// </summary>
        public const string PlusCashEquEndingBal = "ZZ01.03";

        /// <summary>
        /// 减:现金等价物的期初余额
        /// </summary>
        public const string LessCashEquBeginningBal = "ZZ01.04";

        /// <summary>
        /// 现金及现金等价物净增加额
        /// </summary>
        public const string NetIncreaseOfCashAndEqu = "ZZ01ZZZ";

        #endregion
    }
}
