namespace IxbeNo.FIN.Core.Const
{
    /// <summary>
    /// ARAP -付款申请单应收应付单常量共用
    /// </summary>
    public class ARAPAbleFieldConst
    {
        #region 表与实体映射
        /// <summary>
        /// FENDDATE_H 累计已转金额
        /// </summary>
        public const string ORM_FENDDATE_H = "FENDDATE_H";

        /// <summary>
        /// FALLAMOUNTFOR 价税合计（原币）
        /// </summary>
        public const string ORM_FALLAMOUNTFOR = "FALLAMOUNTFOR";

        /// <summary>
        /// FORMID
        /// </summary>
        public const string ORM_FORMID = "FORMID";

        /// <summary>
        /// FALLAMOUNT
        /// </summary>
        public const string ORM_FALLAMOUNT = "FALLAMOUNT";

        /// <summary>
        /// FNOTAXAMOUNTFOR
        /// </summary>
        public const string ORM_NoTaxAmountFor= "NoTaxAmountFor";

        /// <summary>
        /// FNOTAXAMOUNT
        /// </summary>
        public const string ORM_NoTaxAmount = "NoTaxAmount";

        /// <summary>
        /// FTAXAMOUNTFOR
        /// </summary>
        public const string ORM_TaxAmountFor  = "TaxAmountFor";

        /// <summary>
        /// FTAXAMOUNT
        /// </summary>
        public const string ORM_TaxAmount= "TaxAmount";

        /// <summary>
        /// FSaleOrderFinance
        /// </summary>
        public const string ORM_FSaleOrderFinance= "FSaleOrderFinance";

        /// <summary>
        /// FRecConditionId
        /// </summary>
        public const string ORM_FRecConditionId = "FRecConditionId";

        /// <summary>
        /// 价税合计（原币）_D
        /// </summary>
        public const string ORM_FALLAMOUNTFOR_D = "FALLAMOUNTFOR_D";

        /// <summary>
        /// 价税合计（本位币）
        /// </summary>
        public const string ORM_ALLAMOUNT= "ALLAMOUNT";

        /// <summary>
        /// 应收付单编号
        /// </summary>
        public const string SOURCEBILLNO = "SourceBillNo";

        /// <summary>
        /// 税额（原币）_D
        /// </summary>
        public const string ORM_FTAXAMOUNTFOR_D = "FTAXAMOUNTFOR_D";

        /// <summary>
        /// 税额（本位币）_D
        /// </summary>
        public const string ORM_FTAXAMOUNT_D = "FTAXAMOUNT_D";

        /// <summary>
        /// 不含税金额（原币）_D
        /// </summary>
        public const string ORM_FNoTaxAmountFor_D = "FNoTaxAmountFor_D";

        /// <summary>
        /// 不含税金额（本位币）
        /// </summary>
        public const string ORM_NOTAXAMOUNT = "NOTAXAMOUNT";

        /// <summary>
        /// 现金折扣（原币）
        /// </summary>
        public const string ORM_FDISCOUNTAMOUNTFOR = "FDISCOUNTAMOUNTFOR";

        /// <summary>
        /// 现金折扣（本位币）
        /// </summary>
        public const string ORM_DISCOUNTAMOUNT = "DISCOUNTAMOUNT";

        /// <summary>
        /// 截至日期
        /// </summary>
        public const string ORM_ENDDATE = "ENDDATE";
        /// <summary>
        /// 	本次付款(原币)
        /// </summary>
        public const string ORM_PAYAMOUNTFOR = "PAYAMOUNTFOR";

        /// <summary>
        /// 本次付款(本位币)
        /// </summary>
        public const string ORM_PAYAMOUNT = "PAYAMOUNT";

        /// <summary>
        /// ORM_FPAYRATE
        /// </summary>
        public const string ORM_FPAYRATE = "FPAYRATE";

        /// <summary>
        /// 未核销金额(原币)
        /// </summary>
        public const string ORM_NOTWRITTENOFFAMOUNTFOR_P = "NOTWRITTENOFFAMOUNTFOR_P";

        /// <summary>
        /// 特殊业务反结算标记
        /// </summary>
        public const string FEXPENSEIV = "FEXPENSEIV";
        #endregion

        #region 动态实体属性名

        /// <summary>
        /// FID
        /// </summary>
        public const string FID = "FID";

        /// <summary>
        /// 编号 FBillNo
        /// </summary>
        public const string FBILLNO = "FBillNo";

        /// <summary>
        /// 客户 FCustomerID
        /// </summary>
        public const string FCUSTOMERID = "FCUSTOMERID";

        /// <summary>
        /// 供应商 FSupplierID
        /// </summary>
        public const string FSUPPLIERID =  "FSUPPLIERID";

        /// <summary>
        /// 是否含税 FIsTax
        /// </summary>
        public const string FISTAX = "FISTAX";

        /// <summary>
        /// 结算组织 FSettleOrgID
        /// </summary>
        public const string FSETTLEORGID = "FSETTLEORGID";

        /// <summary>
        /// 结算组织 SettleOrgID_Id
        /// </summary>
        public const string SETTLEORGID_Id = "SETTLEORGID_Id";

        /// <summary>
        /// 销售组织 FSaleOrgID
        /// </summary>
        public const string FSALEORGID = "FSALEORGID";

        /// <summary>
        /// 付款方 PayOrgId_Id
        /// </summary>
        public const string FPAYORGID_Id = "FPAYORGID_Id";

        /// <summary>
        /// FCurrencyID
        /// </summary>
        public const string FCURRENCYID = "FCURRENCYID";

        /// <summary>
        /// 汇率 FExchangeRate
        /// </summary>
        public const string FExchangeRate = "FExchangeRate";

        /// <summary>
        /// 付款计划明细 FEntityDetail
        /// </summary>
        public const string FENTITYDETAIL = "FEntityDetail";

        /// <summary>
        /// 物料编码 FMaterialID
        /// </summary>
        public const string FMATERIALID = "FMATERIALID";

        /// <summary>
        /// 交货数量 FPriceQty
        /// </summary>
        public const string FPRICEQTY = "FPriceQty";

        /// <summary>
        /// 不含税单价 FPrice
        /// </summary>
        public const string FPRICE = "FPrice";

        /// <summary>
        /// 含税单价 FTaxPrice
        /// </summary>
        public const string FTaxPrice =  "FTaxPrice";

        /// <summary>
        /// 税率% FEntryTaxRate
        /// </summary>
        public const string FEntryTaxRate =  "FEntryTaxRate";

        /// <summary>
        /// 现金折扣率(%)  FEntryDiscountRate
        /// </summary>
        public const string FEntryDiscountRate = "FEntryDiscountRate";

        /// <summary>
        /// 现金折扣（原币） FDISCOUNTAMOUNTFOR
        /// </summary>
        public const string FDISCOUNTAMOUNTFOR =  "FDISCOUNTAMOUNTFOR";

        /// <summary>
        /// 不含税金额（原币）_D FNoTaxAmountFor_D
        /// </summary>
        public const string FNoTaxAmountFor_D = "FNoTaxAmountFor_D";

        /// <summary>
        /// 税额（原币）_D FTAXAMOUNTFOR_D
        /// </summary>
        public const string FTAXAMOUNTFOR_D = "FTAXAMOUNTFOR_D";

        /// <summary>
        /// 价税合计（原币）_D FALLAMOUNTFOR_D
        /// </summary>
        public const string FALLAMOUNTFOR_D = "FALLAMOUNTFOR_D";

        /// <summary>
        /// 前一次单据分录的实际税率 FPrEntryTaxRate
        /// </summary>
        public const string FPRENTRYTAXRATE = "FPRENTRYTAXRATE";

        /// <summary>
        /// 来源类型 FSOURCETYPE
        /// </summary>
        public const string FSOURCETYPE = "FSOURCETYPE";

        /// <summary>
        /// 截至日期 FENDDATE
        /// </summary>
        public const string FENDDATE = "FENDDATE";

        /// <summary>
        /// 本次付款 FPAYAMOUNTFOR
        /// </summary>
        public const string FPAYAMOUNTFOR = "FPAYAMOUNTFOR";

        /// <summary>
        /// 分录 AP_PAYABLEENTRY
        /// </summary>
        public const string AP_PAYABLEENTRY = "AP_PAYABLEENTRY";

        /// <summary>
        /// 账期分录 AP_PAYABLEPLAN
        /// </summary>
        public const string AP_PAYABLEPLAN = "AP_PAYABLEPLAN";

        /// <summary>
        /// FEntityPlan
        /// </summary>
        public const string FENTITYPLAN = "FEntityPlan";

        #endregion

    }
}
