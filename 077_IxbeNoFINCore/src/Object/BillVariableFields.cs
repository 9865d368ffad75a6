/*
 * Maps a bill form id to the names of the entry fields that hold amounts, prices, quantity, tax
 * rate, discount, exchange rate and currency, so other code can reach those fields by name
 * whatever the bill type. The constructor chooses one of two name sets. With isPush true it calls
 * SetFieldValuesByPush, which gives names that mostly drop the leading F. With isPush false it
 * calls SetFieldValuesByBill, which gives F-prefixed keys and an entry key, and then fills
 * FamountChangeFields with nine of those names. The decimal *Value fields are never assigned here,
 * so they stay 0 until a caller fills them.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;

namespace IxbeNo.FIN.Core.Object
{
    /// <summary>
    /// 单据分录金额变化属性值对象
    /// ● 由于不同单据的分录金额所要对应的单据体字段不一样，定义该类
    /// </summary>
    public class BillVariableFields
    {
        #region 属性

        /// <summary>
        /// Like every string property here, this holds a field key such as FALLAMOUNTFOR_D for
        /// AP_Payable, not an amount.
        /// </summary>
        public string FallAmountFor
        {
            get;
            set;// 价税合计(原币) / 分录价税总额原币
        }
        public string FallAmount
        {
            get;
            set; // 价税合计(本位币) / 分录价税总额本位币
        }
        public string FtaxAmountFor
        {
            get;
            set; // 税额原币
        }
        public string FtaxAmount
        {
            get;
            set; // 税额本位币
        }
        public string FNotaxAmountFor
        {
            get;
            set; // 不含税金额(原币) / 分录不含税总额原币
        }
        public string FNotaxAmount
        {
            get;
            set; // 不含税金额(本位币) / 分录不含税总额本位币
        }
        /// <summary>
        /// Holds the value of the field named by FTaxPrice; this class never writes it.
        /// </summary>
        public decimal FTaxPriceValue;
        public string FTaxPrice
        {
            get;
            set; // 含税单价
        }
        /// <summary>
        /// Value of the field named by FPriceQty; left at 0 by this class.
        /// </summary>
        public decimal FPriceQtyValue;
        public string FPriceQty
        {
            get;
            set; // 计价数量
        }
        /// <summary>
        /// Value of the field named by FPriceCoefficient; for forms where that name is empty it has
        /// no field to come from.
        /// </summary>
        public decimal FPriceCoefficientValue;
        public string FPriceCoefficient
        {
            get;
            set; // 换算系数
        }
        /// <summary>
        /// Value of the field named by FDiscountAmountFor; left at 0 by this class.
        /// </summary>
        public decimal FDiscountAmountForValue;
        public string FDiscountAmountFor
        {
            get;
            set; // 折扣额
        }
        /// <summary>
        /// Value of the field named by FEntryDiscountRate; left at 0 by this class.
        /// </summary>
        public decimal fEntryDiscountRateValue;
        public string FEntryDiscountRate
        {
            get;
            set; // 折扣率(%)
        }
        /// <summary>
        /// Value of the field named by FEntryTaxRate; left at 0 by this class.
        /// </summary>
        public decimal FEntryTaxRateValue;
        public string FEntryTaxRate
        {
            get;
            set; // 税率(%)
        }
        /// <summary>
        /// The constructor sets this before calling a Set method, and SetFieldValuesByPush
        /// overwrites it for AP_Payable and AR_receivable (FEXCHANGERATE) and for the
        /// IV_SALES/IV_PURCHASE group.
        /// </summary>
        public string FExchangeRate
        {
            get;
            set; //汇率
        }

        /// <summary>
        /// Set only by the constructor: CURRENCYID_ID with isPush, FCURRENCYID without it.
        /// </summary>
        public string FcurrencyId //单据币别
        {
            get;
            set;
        }
        public string FBookCurrencyId //账簿
        {
            get;
            set;
        }

        public string FentryName //单据分录名称
        {
            get;
            set;
        }

        /// <summary>
        /// Every known form id sets this: mixed case "FAllAmountIsByTaxPrice" for push, upper case
        /// for bill.
        /// </summary>
        public string FAllAmountIsByTaxPrice //分录价税合计是否根据含税单价计算
        {
            get;
            set;
        }
        public string FisTax //是否含税
        {
            get;
            set;
        }
        /// <summary>
        /// Empty string for forms that lack this field (IV_SALESIC, IV_PURCHASEIC, IV_SALEEXVATIN,
        /// IV_PUREXVATIN), so callers must test for empty before using it.
        /// </summary>
        public string FisPriceExcludeTax //单价是否含税
        {
            get;
            set;
        }

        /// <summary>
        /// These four values are not assigned in this class.
        /// </summary>
        public decimal FTAXAMOUNTFOR_DValue;
        public decimal FTAXAMOUNT_DValue;
        public decimal FALLAMOUNTFOR_DValue;
        public decimal FALLAMOUNT_DValue;
        #endregion

        /// <summary>
        /// 分录字段列表，源单和目标单只有一个单据编码下会对应同一个分录
        /// </summary>
        public List<string> FamountChangeFields = new List<string>();

        /// <summary>
        /// Assigned at the end of the constructor, after the Set method has run; it stays "" with
        /// the parameterless constructor.
        /// </summary>
        public string Formid = "";

        /// <summary>
        /// Only SetFieldValuesByBill assigns it, so after a push construction it stays "".
        /// </summary>
        public string FEntryKey = "";//分录Key

        /// <summary>
        /// Leaves every field name null; only Formid and FEntryKey are "", and FamountChangeFields
        /// is empty.
        /// </summary>
        public BillVariableFields() { }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="FormID">单据编码</param>
        public BillVariableFields(Context ctx, string FormID,string FentryName,bool isPush)
        {
            // Chooses between the push name set and the bill name set; the common names are set
            // first because neither Set method assigns tax flag, currency or book currency.
            if (isPush)
            {
                this.FisTax = "ISTAX";
                this.FentryName = FentryName;
                this.FExchangeRate = "EXCHANGERATE";
                this.FcurrencyId = "CURRENCYID_ID";
                this.FBookCurrencyId = "MAINBOOKSTDCURRID_ID";
                // On the push path FamountChangeFields is never filled and stays empty.
                SetFieldValuesByPush(FormID);
            }
            else
            {
                this.FisTax = "FISTAX";
                this.FentryName = FentryName;
                this.FExchangeRate = "FEXCHANGERATE";
                this.FcurrencyId = "FCURRENCYID";
                this.FBookCurrencyId = "FMAINBOOKSTDCURRID";
                
                // Must run before the Adds below, because they read the names it sets; for an
                // unknown FormID those names are still null and nulls get added.
                SetFieldValuesByBill(FormID);

                // Nine names are added in this fixed order with no filtering, so empty strings
                // (for example FisPriceExcludeTax for IV_SALESIC) and nulls go into the list too.
                FamountChangeFields.Add(this.FisTax);
                FamountChangeFields.Add(this.FTaxPrice);
                FamountChangeFields.Add(this.FPriceQty);
                FamountChangeFields.Add(this.FcurrencyId);
                FamountChangeFields.Add(this.FEntryTaxRate);
                FamountChangeFields.Add(this.FExchangeRate);
                FamountChangeFields.Add(this.FisPriceExcludeTax);
                FamountChangeFields.Add(this.FDiscountAmountFor);
                FamountChangeFields.Add(this.FEntryDiscountRate);
            }
            // Set last; neither Set method reads it.
            this.Formid = FormID;

        }

        /// <summary>
        /// 根据单据类型获取费用发票单据体字段名称
        /// </summary>
        /// <param name="FormID"></param>
        public void SetFieldValuesByBill(string FormID)
        {

            // Matching is exact and case-sensitive, so "AR_receivable" must arrive with that
            // casing or it falls to default.
            switch (FormID)
            {
                case "AP_Payable":
                case "AR_receivable":  //如果是应收单和应付单
                    this.FTaxPrice = "FTAXPRICE";
                    this.FPriceQty = "FPRICEQTY";
                    this.FallAmount = "FALLAMOUNT_D";
                    this.FallAmountFor = "FALLAMOUNTFOR_D";
                    this.FtaxAmount = "FTAXAMOUNT_D";
                    this.FtaxAmountFor = "FTAXAMOUNTFOR_D";
                    this.FNotaxAmount = "FNOTAXAMOUNT_D";
                    this.FNotaxAmountFor = "FNOTAXAMOUNTFOR_D";
                    this.FEntryTaxRate = "FENTRYTAXRATE";
                    this.FPriceCoefficient = "FPRICECOEFFICIENT";
                    this.FDiscountAmountFor = "FDISCOUNTAMOUNTFOR";
                    this.FEntryDiscountRate = "FENTRYDISCOUNTRATE";
                    this.FisPriceExcludeTax = "FISPRICEEXCLUDETAX";
                    this.FAllAmountIsByTaxPrice = "FALLAMOUNTISBYTAXPRICE";
                    // Both AP_Payable and AR_receivable get the same entry key.
                    this.FEntryKey = "AP_PAYABLEENTRY";
                    break;
                // The four ids share one name set; the two ifs below then adjust
                // FisPriceExcludeTax and FEntryKey.
                case "IV_SALESIC":   //如果是销售发票、销售出库、采购发票、采购入库
                case "IV_SALESOC":
                case "IV_PURCHASEIC":
                case "IV_PURCHASEOC":
                    this.FTaxPrice = "FAUXTAXPRICE";
                    this.FPriceQty = "FPRICEQTY";
                    this.FallAmount = "FALLAMOUNT";
                    this.FallAmountFor = "FALLAMOUNTFOR";
                    this.FtaxAmount = "FDETAILTAXAMOUNT";
                    this.FtaxAmountFor = "FDETAILTAXAMOUNTFOR";
                    this.FNotaxAmount = "FNOTAXAMOUNT";
                    this.FNotaxAmountFor = "FAMOUNTFOR";
                    this.FEntryTaxRate = "FTAXRATE";
                    this.FPriceCoefficient = "FPRICECOEFFICIENT";
                    this.FDiscountAmountFor = "FDISCOUNTAMOUNTFOR";
                    this.FEntryDiscountRate = "FENTRYDISCOUNTRATE";
                    this.FisPriceExcludeTax = "FISPRICEEXCLUDETAX";
                    this.FAllAmountIsByTaxPrice = "FALLAMOUNTISBYTAXPRICE";
                    // Default entry key for the group. Example: IV_SALESOC keeps
                    // FISPRICEEXCLUDETAX and ends with SALESICENTRY, while IV_PURCHASEIC gets an
                    // empty FisPriceExcludeTax and keeps PURCHASEICENTRY.
                    this.FEntryKey = "PURCHASEICENTRY";

                    //销售发票/采购发票没有单价是否含税字段
                    if (FormID == "IV_SALESIC" || FormID == "IV_PURCHASEIC")
                    {
                        this.FisPriceExcludeTax = "";
                    }
                    if (FormID == "IV_SALESIC" || FormID == "IV_SALESOC")
                    {
                        this.FEntryKey = "SALESICENTRY";
                    }
                    break;

                // The export forms have no price coefficient, discount amount or discount rate, so
                // those names are empty.
                case "IV_SALEEXINV":   //如果是外销出口增值税专票
                case "IV_SALEEXVATIN":  //如果是外销出口增值税普票
                    this.FTaxPrice = "FAUXTAXPRICE";
                    this.FPriceQty = "FPRICEQTY";
                    this.FallAmount = "FALLAMOUNT";
                    this.FallAmountFor = "FALLAMOUNTFOR";
                    this.FtaxAmount = "FDETAILTAXAMOUNT";
                    this.FtaxAmountFor = "FDETAILTAXAMOUNTFOR";
                    this.FNotaxAmount = "FNOTAXAMOUNT";
                    this.FNotaxAmountFor = "FAMOUNTFOR";
                    this.FEntryTaxRate = "FTAXRATE";
                    this.FPriceCoefficient = "";
                    this.FDiscountAmountFor = "";
                    this.FEntryDiscountRate = "";
                    this.FisPriceExcludeTax = "";
                    this.FAllAmountIsByTaxPrice = "FALLAMOUNTISBYTAXPRICE";

                    //外销出口增值税专票有单价含税选项
                    if (FormID == "IV_SALEEXINV")
                    {
                        // Only IV_SALEEXINV gets back the price-includes-tax name; IV_SALEEXVATIN
                        // keeps "".
                        this.FisPriceExcludeTax = "FISPRICEEXCLUDETAX";
                    }
                    // Both export forms share this entry key.
                    this.FEntryKey = "SALEEXINVENTRY";
                    break;

                // This form uses its own names: unit price stands in the tax price slot, plain
                // quantity in the priced-quantity slot, and the deductible-tax fields hold the tax
                // amounts.
                case "IV_PUREXVATIN":   //进项增值税专用发票
                    this.FTaxPrice = "FUNITPRICE";
                    this.FPriceQty = "FQTY";
                    this.FallAmount = "FAMOUNT_D";
                    this.FallAmountFor = "FAMOUNTFOR_D";
                    this.FtaxAmount = "FDEDUCTIBLETAX_D";
                    this.FtaxAmountFor = "FDEDUCTIBLETAXFOR_D";
                    this.FNotaxAmount = "FHEADAUXPRICE_D";
                    this.FNotaxAmountFor = "FHEADAUXPRICEFOR_D";
                    this.FEntryTaxRate = "FTAXRATE";
                    this.FPriceCoefficient = "";
                    this.FDiscountAmountFor = "";
                    this.FEntryDiscountRate = "";
                    this.FisPriceExcludeTax = "";
                    this.FAllAmountIsByTaxPrice = "FALLAMOUNTISBYTAXPRICE";
                    this.FEntryKey = "PUREXPINVENTRY";
                    break;
                // Unmatched ids assign nothing, so the names keep their earlier values: null on a
                // new instance, or the last result if the method is called again.
                default:
                    break;
            }
        }
        /// <summary>
        /// 根据单据类型获取费用发票的单据体字段名称
        /// </summary>
        /// <param name="FormID"></param>
        public void SetFieldValuesByPush(string FormID)
        {

            // Same form groups as SetFieldValuesByBill but with different names, and FEntryKey is
            // never set here.
            switch (FormID)
            {
                case "AP_Payable":
                case "AR_receivable":  //如果是应收单和应付单
                    this.FTaxPrice = "TAXPRICE";
                    this.FPriceQty = "PRICEQTY";
                    this.FallAmount = "ALLAMOUNT";
                    // Some push names keep the F prefix and _D suffix while their neighbours drop
                    // them.
                    this.FallAmountFor = "FALLAMOUNTFOR_D";
                    this.FtaxAmount = "FTAXAMOUNT_D";
                    this.FtaxAmountFor = "FTAXAMOUNTFOR_D";
                    this.FNotaxAmount = "NOTAXAMOUNT";
                    this.FNotaxAmountFor = "FNOTAXAMOUNTFOR_D";
                    this.FEntryTaxRate = "ENTRYTAXRATE";
                    // Overrides the EXCHANGERATE that the constructor set on the push path.
                    this.FExchangeRate = "FEXCHANGERATE";
                    this.FPriceCoefficient = "PRICECOEFFICIENT";
                    this.FDiscountAmountFor = "FDISCOUNTAMOUNTFOR";
                    this.FEntryDiscountRate = "ENTRYDISCOUNTRATE";
                    this.FisPriceExcludeTax = "ISPRICEEXCLUDETAX";
                    this.FAllAmountIsByTaxPrice = "FAllAmountIsByTaxPrice";
                    break;
                case "IV_SALESIC":   //如果是销售发票、销售出库、采购发票、采购入库
                case "IV_SALESOC":
                case "IV_PURCHASEIC":
                case "IV_PURCHASEOC":
                    this.FTaxPrice = "AUXTAXPRICE";
                    this.FPriceQty = "PRICEQTY";
                    this.FallAmount = "ALLAMOUNT";
                    this.FallAmountFor = "ALLAMOUNTFOR";
                    this.FtaxAmount = "DETAILTAXAMOUNT";
                    this.FtaxAmountFor = "DETAILTAXAMOUNTFOR";
                    this.FNotaxAmount = "NOTAXAMOUNT";
                    this.FNotaxAmountFor = "AMOUNTFOR";
                    this.FEntryTaxRate = "TAXRATE";
                    // Same value the constructor already set on the push path.
                    this.FExchangeRate = "EXCHANGERATE";
                    this.FPriceCoefficient = "PRICECOEFFICIENT";
                    this.FDiscountAmountFor = "DISCOUNTAMOUNTFOR";
                    this.FEntryDiscountRate = "ENTRYDISCOUNTRATE";
                    this.FisPriceExcludeTax = "ISPRICEEXCLUDETAX";
                    this.FAllAmountIsByTaxPrice = "FAllAmountIsByTaxPrice";
                    //销售发票/采购发票没有单价是否含税字段
                    if (FormID == "IV_SALESIC" || FormID == "IV_PURCHASEIC")
                    {
                        this.FisPriceExcludeTax = "";
                    }
                    break;

                case "IV_SALEEXINV":   //如果是外销出口增值税专票
                case "IV_SALEEXVATIN":  //如果是外销出口增值税普票
                    this.FTaxPrice = "AUXTAXPRICE";
                    this.FPriceQty = "PRICEQTY";
                    this.FallAmount = "ALLAMOUNT";
                    this.FallAmountFor = "ALLAMOUNTFOR";
                    this.FtaxAmount = "DETAILTAXAMOUNT";
                    this.FtaxAmountFor = "DETAILTAXAMOUNTFOR";
                    this.FNotaxAmount = "NOTAXAMOUNT";
                    this.FNotaxAmountFor = "AMOUNTFOR";
                    this.FEntryTaxRate = "TAXRATE";
                    // Empty names mark fields these forms do not have.
                    this.FPriceCoefficient = "";
                    this.FDiscountAmountFor = "";
                    this.FEntryDiscountRate = "";
                    this.FisPriceExcludeTax = "";
                    this.FAllAmountIsByTaxPrice = "FAllAmountIsByTaxPrice";
                    //外销出口增值税专票有单价含税选项
                    if (FormID == "IV_SALEEXINV")
                    {
                        this.FisPriceExcludeTax = "ISPRICEEXCLUDETAX";
                    }
                    break;

                case "IV_PUREXVATIN":   //进项增值税专用发票
                    this.FTaxPrice = "UNITPRICE";
                    this.FPriceQty = "QTY";
                    // This case mixes suffixes: AMOUNT_D and DEDUCTIBLETAX_D keep _D, while
                    // AMOUNTFOR and DEDUCTIBLETAXFOR drop it.
                    this.FallAmount = "AMOUNT_D";
                    this.FallAmountFor = "AMOUNTFOR";
                    this.FtaxAmount = "DEDUCTIBLETAX_D";
                    this.FtaxAmountFor = "DEDUCTIBLETAXFOR";
                    // This is the only name in this case that keeps the F prefix.
                    this.FNotaxAmount = "FHEADAUXPRICE_D";
                    this.FNotaxAmountFor = "HEADAUXPRICEFOR";
                    this.FEntryTaxRate = "TAXRATE";
                    this.FPriceCoefficient = "";
                    this.FDiscountAmountFor = "";
                    this.FEntryDiscountRate = "";
                    this.FisPriceExcludeTax = "";
                    this.FAllAmountIsByTaxPrice = "FAllAmountIsByTaxPrice";
                    break;
                // Unmatched ids leave earlier values untouched, as in SetFieldValuesByBill.
                default:
                    break;
            }
        }

    }
}
