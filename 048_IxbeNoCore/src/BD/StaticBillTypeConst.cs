namespace IxbeNo.Core.BD
{
    /// <summary>
    /// 内置单据类型内码
    /// </summary>
    public class BillTypeIDConst
    {
        /// <summary>
        /// 内置单据类型：期初入库单
        /// </summary>
        public const string PUR_InitMRB_BillTypeID = "9271E6430EF1471CB9F4520229EA2F78";

        /// <summary>
        /// 内置单据类型：退料申请单
        /// </summary>
        public const string PUR_MRAPP_BillTypeID = "51dba534927743e7b855272723d1561e";

        /// <summary>
        /// 内置单据类型：退料单,生产退料单
        /// </summary>
        public const string PUR_MRB_BillTypeID = "583ed26e77664a9d8346e78aa917ce08";

        /// <summary>
        /// 内置单据类型：采购订单变更单
        /// </summary>
        public const string PUR_POChange_BillTypeID = "d588ab5aeb23490aadbb665874b1eabf";

        /// <summary>
        /// 内置单据类型：采购订单
        /// </summary>
        public const string PUR_PurchaseOrder_BillTypeID = "83d822ca3e374b4ab01e5dd46a0062bd";

        /// <summary>
        /// 内置单据类型：采购收料单
        /// </summary>
        public const string PUR_ReceiveBill_BillTypeID = "7cd93c259999489c97798063f2f7bd70";

        /// <summary>
        /// 内置单据类型：请购单
        /// </summary>
        public const string PUR_Requisition_BillTypeID = "93591469feb54ca2b08eb635f8b79de3";

        /// <summary>
        /// 内置单据类型：报价单
        /// </summary>
        public const string SAL_QUOTATION_BillTypeID = "dde3ab8a6b714e9fa7039d065a169f92";

        /// <summary>
        /// 内置单据类型：发货通知单
        /// </summary>
        public const string SAL_DELIVERYNOTICE_BillTypeID = "193822715afc48aa9fa6d6beca7700ab";

        /// <summary>
        /// 内置单据类型：销售出库单
        /// </summary>
        public const string SAL_OUTSTOCK_BillTypeID = "ad0779a4685a43a08f08d2e42d7bf3e9";

        /// <summary>
        /// 内置单据类型：退货通知单
        /// </summary>
        public const string SAL_RETURNNOTICE_BillTypeID = "66fba68dd04b499e8860966f2ee60117";

        /// <summary>
        /// 内置单据类型：销售退货单
        /// </summary>
        public const string SAL_RETURNSTOCK_BillTypeID = "73383412199a402bb58439509e089077";

        /// <summary>
        /// 内置单据类型：销售订单
        /// </summary>
        public const string SAL_SaleOrder_BillTypeID = "eacb50844fc84a10b03d7b841f3a6278";

        /// <summary>
        /// 内置单据类型：销售订单变更单
        /// </summary>
        public const string SAL_SaleOrderChange_BillTypeID = "6e4b730a35eb4d0da8298ec1e5cc63f1";

        /// <summary>
        /// 内置单据类型：组装拆卸申请单
        /// </summary>
        public const string STK_AssembledApp_BillTypeID = "3441ac133848446f824d0ab760c8b3c7";

        /// <summary>
        /// 内置单据类型：期初入库单
        /// </summary>
        public const string STK_InitInStock_BillTypeID = "06A1A78EE28A4499AF9018D09127056A";

        /// <summary>
        /// 内置单据类型：采购入库
        /// </summary>
        public const string STK_InStock_BillTypeID = "a1ff32276cd9469dad3bf2494366fa4f";

        /// <summary>
        /// 内置单据类型：期初库存
        /// </summary>
        public const string STK_InvInit_BillTypeID = "74642AA9BA1E4EE98123C143BFAB788C";

        /// <summary>
        /// 内置单据类型：批号调整单
        /// </summary>
        public const string STK_LOTADJUST_BillTypeID = "529ee58f0f724f3590aab02a5f67310a";

        /// <summary>
        /// 内置单据类型：其他入库
        /// </summary>
        public const string STK_MISCELLANEOUS_BillTypeID = "d772ead981e748d69dda1caac7583f8c";

        /// <summary>
        /// 内置单据类型：其他出库
        /// </summary>
        public const string STK_MisDelivery_BillTypeID = "54533291F9A44D38809F70000499BEE9";

        /// <summary>
        /// 内置单据类型：状态转换单
        /// </summary>
        public const string STK_StatusConvert_BillTypeID = "623adc7b03e54c85b4645ce203620e7f";

        /// <summary>
        /// 内置单据类型：库存转换单
        /// </summary>
        public const string STK_StockConvert_BillTypeID = "88b415d4c17a42b99757f035808ea77c";

        /// <summary>
        /// 内置单据类型：盘点数据录入
        /// </summary>
        public const string STK_StockCountData_BillTypeID = "0DA6E5D628184E3A93DC7AABA28915FC";

        /// <summary>
        /// 内置单据类型：盘盈单
        /// </summary>
        public const string STK_StockCountGain_BillTypeID = "8a8d6788913e4de087ca8547fc23af6d";

        /// <summary>
        /// 内置单据类型：盘亏单
        /// </summary>
        public const string STK_StockCountLoss_BillTypeID = "2b3e316465314b4ebe43ff260ded68f4";

        /// <summary>
        /// 内置单据类型：调拨入库
        /// </summary>
        public const string STK_TRANSFERIN_BillTypeID = "e65a4f29743a44b7b67dc8145e1f9c92";

        /// <summary>
        /// 内置单据类型：调拨出库
        /// </summary>
        public const string STK_TRANSFEROUT_BillTypeID = "de3bcacc98434ec68a358aa5abcd9183";

        /// <summary>
        /// 内置单据类型：应收单
        /// </summary>
        public const string AR_RECEIVABLE_BillTypeID = "180ecd4afd5d44b5be78a6efe4a7e041";

        /// <summary>
        /// 内置单据类型：
        ///收款单
        /// </summary>
        public const string AR_RECEIVEBILL_BillTypeID = "36cf265bd8c3452194ed9c83ec5e73d2";
        /// <summary>
        /// 内置单据类型：退款单
        /// </summary>
        public const string AR_REFUNDBILL_BillTypeID = "ef06f87d394a462d9f96cb2397803372";
    }
    /// <summary>
    /// 内置单据类型编码
    /// </summary>
    public class BillTypeNumberConst
    {
        /// <summary>
        /// 内置单据编码：期初入库单
        /// </summary>
        public const string PUR_InitMRB_Number = "BZCSTLD";

        /// <summary>
        /// 内置单据编码：退料申请单
        /// </summary>
        public const string PUR_MRAPP_Number = "TLSQD001";

        /// <summary>
        /// 内置单据编码：退料单
        /// </summary>
        public const string PUR_MRB_Number = "TLD001";

        /// <summary>
        /// 内置单据编码：采购订单变更单
        /// </summary>
        public const string PUR_POChange_Number = "POBG0001";

        /// <summary>
        /// 内置单据编码：采购订单
        /// </summary>
        public const string PUR_PurchaseOrder_Number = "BZCGDD";

        /// <summary>
        /// 内置单据编码：采购收料单
        /// </summary>
        public const string PUR_ReceiveBill_Number = "SLD001";

        /// <summary>
        /// 内置单据编码：请购单
        /// </summary>
        public const string PUR_Requisition_Number = "TLSQD001";

        ///<summary>
        /// 内置单据编码：发货通知单
        /// </summary>
        public const string SAL_DELIVERYNOTICE_Number = "FHTZD001";

        /// <summary>
        /// 内置单据编码：销售出库单
        /// </summary>
        public const string SAL_OUTSTOCK_Number = "XSDD002";

        ///<summary>
        /// 内置单据编码：退货通知单
        /// </summary>
        public const string SAL_RETURNNOTICE_Number = "KCZTZH004";

        /// <summary>
        /// 内置单据编码：销售退货单
        /// </summary>
        public const string SAL_RETURNSTOCK_Number = "XSTH001";

        /// <summary>
        /// 内置单据编码：销售订单
        /// </summary>
        public const string SAL_SaleOrder_Number = "XSDD001";

        /// <summary>
        /// 内置单据编码：销售订单变更单
        /// </summary>
        public const string SAL_SaleOrderChange_Number = "XSDDBGD001";

        /// <summary>
        /// 内置单据编码：组装拆卸申请单
        /// </summary>
        public const string STK_AssembledApp_Number = "ZZCX001";

        /// <summary>
        /// 内置单据编码：期初入库单
        /// </summary>
        public const string STK_InitInStock_Number = "BZCSRK";

        /// <summary>
        /// 内置单据编码：采购入库
        /// </summary>
        public const string STK_InStock_Number = "BZCGRK";

        /// <summary>
        /// 内置单据编码：期初库存
        /// </summary>
        public const string STK_InvInit_Number = "CSKC001";

        /// <summary>
        /// 内置单据编码：批号调整单
        /// </summary>
        public const string STK_LOTADJUST_Number = "PHTZD001";

        /// <summary>
        /// 内置单据编码：其他入库
        /// </summary>
        public const string STK_MISCELLANEOUS_Number = "QTRKD001";

        /// <summary>
        /// 内置单据编码：其他出库
        /// </summary>
        public const string STK_MisDelivery_Number = "QTCKD001";

        /// <summary>
        /// 内置单据编码：状态转换单
        /// </summary>
        public const string STK_StatusConvert_Number = "XTZH001";

        /// <summary>
        /// 内置单据编码：库存转换单
        /// </summary>
        public const string STK_StockConvert_Number = "KCZTZH001";

        /// <summary>
        /// 内置单据编码：盘点数据录入
        /// </summary>
        public const string STK_StockCountData_Number = "WLPDB001";

        /// <summary>
        /// 内置单据编码：盘盈单
        /// </summary>
        public const string STK_StockCountGain_Number = "PY001";

        /// <summary>
        /// 内置单据编码：盘亏单
        /// </summary>
        public const string STK_StockCountLoss_Number = "PK001";

        /// <summary>
        /// 内置单据编码：调拨入库
        /// </summary>
        public const string STK_TRANSFERIN_Number = "DBRKD001";

        /// <summary>
        /// 内置单据编码：调拨出库
        /// </summary>
        public const string STK_TRANSFEROUT_Number = "DBCKD001";
    }

}
