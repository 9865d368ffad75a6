namespace IxbeNo.FIN.Core.Const
{
    /// <summary>
    /// 免征应收单据
    /// </summary>
    public class OutStockNoARConst
    {
        /// <summary>
        /// 期初应收明细表
        /// </summary>
        public const string INITOUTSTOCKNOTRECBILL = "INITOutStockNotRecBill";
        /// <summary>
        /// 出库单免收应收明细表
        /// </summary>
        public const string OUTSTOCKNOTRECBILL = "OutStockNotRecBill";
        /// <summary>
        /// 直接出库签收单免收应收明细表
        /// </summary>
        public const string IOSSETOUTSTOCKBILL = "IOSSetOutStockBill";
        /// <summary>
        /// 退库签收单免收应收明细表
        /// </summary>
        public const string IOSSETRETURNSTOCKBILL = "IOSSetReturnStockBill";
        /// <summary>
        /// 出库退库免收应收明细表
        /// </summary>
        public const string OUTSTOCKRETURNNOTRECBILL = "OutStockReturnNotRecBill";
        /// <summary>
        /// 调拨出库免收应收明细表
        /// </summary>
        public const string STKTRANSFEROUTBILL = "StkTransferOutBill";
        /// <summary>
        ///调拨入库免收应收明细表
        /// </summary>
        public const string STKTRANSFERINBILL = "StkTransferInBill";
        /// <summary>
        /// 寄售结算免收应收明细表
        /// </summary>
        public const string CONSIGNMENTSETTLEBILL = "ConsignmentSettleBill";
        /// <summary>
        /// 寄售退料结算免收应收明细表
        /// </summary>
        public const string CONSIGNMENTSETTLERETBILL = "ConsignmentSettleRetBill";
        /// <summary>
        /// 外销出库免收应收明细表
        /// </summary>
        public const string EXCONSUMENOTRECBILL = "ExConSumeNotRecBill";
        /// <summary>
        /// 寄售退货结算免收应收明细表
        /// </summary>
        public const string CONSIGNMENTSETTLENOTICERETBILL = "ConsignmentSettleNoticeRetBill";
    }
}
