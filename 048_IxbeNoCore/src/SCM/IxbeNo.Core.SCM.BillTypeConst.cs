/*
 * String identifiers for bill types: asset, fee and standard purchase requisitions, asset
 * receipts, zero-value receipts, asset returns and zero-value returns.
 */
namespace IxbeNo.Core.SCM
{
    /// <summary>
    /// Holds only constants, grouped by region into purchase requisition, asset purchase and asset
    /// return types.
    /// </summary>
    public class BillTypeConst
    {
        #region 资产采购请求
        /// <summary>
        /// 资产采购申请
        /// </summary>
        public const string AssetPurchaseRequisition = "60d2460b0e5742d58432f70a06f193b6";
        /// <summary>
        /// 费用采购申请
        /// </summary>
        public const string FeePurchaseRequisition = "328992b1afd946fea02eb63b91abe3b5";
        /// <summary>
        /// 标准采购申请
        /// </summary>
        public const string StandPurchaseRequisition = "93591469feb54ca2b08eb635f8b79de3";
        #endregion
        #region 资产采购
        /// <summary>
        /// 资产收货单
        /// </summary>
        public const string AssetsReceivedSingle = "777f5fd25084498a9e77e1ef2a72e645";

        /// <summary>
        /// 0元收货
        /// </summary>
        public const string ZeroReceive = "e634313fdebb43259fcb9db7b528260b";
        #endregion

        #region 资产退货
        /// <summary>
        /// 资产退货单
        /// </summary>
        public const string AssetReturnSingle = "ef17d378e9bc46beb2b216944688d45b";

        /// <summary>
        ///  0元退货
        /// </summary>
        public const string ZeroInstock = "5b91410d323043f3b4f3a7079aad3c68";



        #endregion
    }
}
