namespace IxbeNo.Core
{
    /// <summary>
    /// 通用常量定义
    /// </summary>
    public static class PublicConst
    {
        #region 来源单据推送
        /// <summary>
        /// 来源单据推送
        /// </summary>
        public const string ForList_Push = "FORPUSH";
        #endregion

        /// <summary>
        /// 提货单开始序列
        /// </summary>
        public const int CST_TableSeqSeedStart = 99999;

        /// <summary>
        /// AR_转换表_销售清单转应收单
        /// </summary>
        public const string AR_TranListToReceivable = "AR_TranListToReceivable";

        /// <summary>
        /// AP_转换表_采购清单转应付单
        /// </summary>
        public const string AP_TranListToPayable = "AP_TranListToPayable";
    }
}
