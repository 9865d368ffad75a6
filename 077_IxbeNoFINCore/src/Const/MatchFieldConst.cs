/*
 * Defines one shared spelling for each string key used to read and write bill fields: quantities,
 * amounts in original and local currency, source-bill references, precision and rounding settings,
 * and debit and credit markers. OperationOptionConst adds one option key. Every member is a const
 * string, so the C# compiler copies each value into any assembly that uses it at build time. A
 * changed value only takes effect in such an assembly after it is rebuilt. Renaming a member
 * leaves its key unchanged, and only the key string is matched against field names.
 */
namespace IxbeNo.FIN.Core.Const
{
    public class MatchFieldConst
    {
        /// <summary>
        /// These member names are upper case, but their keys are mixed case, for example
        /// FSpecialQTY. Any comparison or lookup sees the key string, so case matters wherever the
        /// lookup is case-sensitive.
        /// </summary>
        public const string SPECIALQTY = "FSpecialQTY";
        public const string SPECIALAMOUNTFOR = "FSpecialAmountFor";
        /// <summary>
        /// In this member and the next, the key is not a plain form of the member name:
        /// PREPAIDTABLENNAME holds FPrepaidTablenName and ISADJBILL holds FIsAdiBill. Code that
        /// builds keys from literals must use these exact strings.
        /// </summary>
        public const string PREPAIDTABLENNAME = "FPrepaidTablenName";
        public const string ISADJBILL = "FIsAdiBill";
        public const string PREPAIDENTRYID = "FPrepaidEntryId";
        public const string FAMOUNTDIR = "FAmountDir";
        public const string THEMATCHIVAMOUNT = "FTheMatchIvAmount";//本次匹配发票金额
        public const string HADMATCHAMOUNTFOR = "FHadMatchAmountFor";//已匹配发票原币金额总和

        public const string FNoTaxAmount = "FNoTaxAmount"; // 不含金额
        public const string FMatchNoTaxAmount = "FMatchNoTaxAmount"; // 匹配不含金额
        public const string FValuationQty = "FValuationQty";
        public const string FConversionRate = "FConversionRate";              //计价换算率

        public const string FJOINQTY = "FJOINQTY";                     //暂估已关联应付数量
        public const string FBUYIVQTY = "FBUYIVQTY";                    //外购发票关联数量
        public const string FJOINAMOUNT = "FJOINAMOUNT";                  //暂估已关联应付金额
        /// <summary>
        /// Each precision key is the unit key with Digits appended: FBASICUNITID becomes
        /// FBASICUNITIDDigits, and FPRICEUNITID becomes FPRICEUNITIDDigits. The two keys of a pair
        /// stay linked only by this spelling.
        /// </summary>
        public const string FBASICUNITIDDigits = "FBASICUNITIDDigits";
        public const string FPRICEUNITIDDigits = "FPRICEUNITIDDigits";
        public const string FPRICEUNITID = "FPRICEUNITID";

        public const string Amount_LCDigits = "FAmount_LCDigits";        //本位币金额精度
        public const string AmountDigits = "FAmountDigits";            //原币金额精度
        public const string FAmountRoundType = "FAmountRoundType";      //原币金额舍入
        public const string FAmount_LCRoundType = "FAmount_LCRoundType";      //本位币金额舍入
        public const string PURPOSEID = "FPURPOSEID";

        public const string MatchFieldName = "FMatchFieldName";
        public const string IsExpenseBill = "FIsExpenseBill";
        public const string IsAmtOpposite = "FIsAmtOpposite";

        public const string BillSelect = "FBillSelect";

        public const string FACCTSYSTEMID = "FACCTSYSTEMID";
        public const string FBASICUNITID = "FBASICUNITID";
        public const string FBUSINESSDEPTID = "FBUSINESSDEPTID";
        public const string FBUSINESSERID = "FBUSINESSERID";
        public const string FBUSINESSGROUPID = "FBUSINESSGROUPID";
        public const string FBUSINESSORGID = "FBUSINESSORGID";
        public const string FCONTACTUNIT = "FCONTACTUNIT";
        public const string FCONTATCTMASTERID = "FCONTATCTMASTERID";
        public const string FCONTACTUNITTYPE = "FCONTACTUNITTYPE";
        public const string FCURRENCYID = "FCURRENCYID";
        public const string FDate = "FDate";
        public const string FDOCUMENTSTATUS = "FDOCUMENTSTATUS";
        public const string FEndDate = "FEndDate";
        public const string FEXCHANGERATE = "FEXCHANGERATE";
        public const string FEXCHANGETYPE = "FEXCHANGETYPE";
        public const string FExpenseId = "FExpenseId";

        public const string FLOCALCURRID = "FLOCALCURRID";
        /// <summary>
        /// FMatchAmount and FMatchAmountLocal form a pair in which the Local suffix marks the
        /// local-currency key. Elsewhere the local-currency marker is _LC, as in FAmount_LCDigits.
        /// </summary>
        public const string FMatchAmount = "FMatchAmount";
        public const string FMatchAmountLocal = "FMatchAmountLocal";
        public const string FALLAMOUNT = "FALLAMOUNT";
        public const string FMatchQty = "FMatchQty";
        public const string FMATERIALID = "FMATERIALID";
        public const string FMaxMatchAmount = "FMaxMatchAmount";
        public const string FMaxMatchQty = "FMaxMatchQty";
        /// <summary>
        /// The quantity key uses the prefix NO and the amount key uses NOT (FNOMatchQty against
        /// FNOTMatchAmount), so neither key can be derived from the other.
        /// </summary>
        public const string FNOMatchQty = "FNOMatchQty";
        public const string FNOTMatchAmount = "FNOTMatchAmount";
        public const string FOTHERCONTACTUNIT = "FOTHERCONTACTUNIT";
        public const string FSETTLEORGID = "FSETTLEORGID";
        public const string FSETTLETYPEID = "FSETTLETYPEID";
        public const string FSOURCETYPE = "FSOURCETYPE";
        public const string FSRCBILLID = "FSRCBILLID";
        public const string FSRCBILLNO = "FSRCBILLNO";
        public const string FSRCROWID = "FSRCROWID";
        public const string FSRCSEQ = "FSRCSEQ";
        public const string FTheIsMatch = "FTheIsMatch";
        public const string FTheMatchAmount = "FTheMatchAmount";
        public const string FTheMatchNoTaxAmount = "FTheMatchNoTaxAmount";
        public const string FTheMatchQty = "FTheMatchQty";
        public const string FWriteMatchAmount = "FWriteMatchAmount";                //核销单核销金额   
        public const string FOpenAmount = "FOpenAmount";
        public const string FCurOpenAmount = "FCurOpenAmount";
        public const string FNoTaxAmountLocal = "FNoTaxAmountLocal";
        public const string FMatchNotTaxAmtLocal = "FMatchNotTaxAmtLocal";
        /// <summary>
        /// The member FCurNoTaxAmount holds the key FCurMatchNotTaxAmount. It writes Not and Amount
        /// in full, whereas FMatchNotTaxAmtLocal shortens Amount to Amt.
        /// </summary>
        public const string FCurNoTaxAmount = "FCurMatchNotTaxAmount";
        public const string FWriteMatchQty = "FWriteMatchQty";                    //核销单核销数量
        public const string FWRITTENOFFSTATUS = "FWRITTENOFFSTATUS";             //核销状态
        public const string FAccountSystem_Id = "FAccountSystem_Id";
        public const string FReportDate = "FReportDate";
        public const string FSRCDATE = "FSRCDATE";
        public const string FPrice = "FPrice";

        public const string FNewEndDate = "FNewEndDate"; // 付款截止日期
        public const string FNewDate = "FNewDate"; // 收款截止日期
        public const string FOffsetAmount = "FOffsetAmount"; // 预收预付公共匹配预付可用金额
        public const string FRemark = "FRemark";

        public const string FAbstract = "FAbstract"; // 核销摘要
        public const string FCurMatchSumAmountFor = "FCurMatchSumAmountFor";

        public const string FJOINRECEIVBILLNO = "FJOINRECEIVBILLNO";//赊销应收单关联应付金额      
        public const string FRETAMOUNT = "FRETAMOUNT";                //外购发票关联退货金额


        public const string FDebitEntry = "FDebitEntry"; //借方
        public const string FCreditEntry = "FCreditEntry";//贷方
        public const string FTheIsMatchD = "FTheIsMatchD";//借方已核销
        public const string FTheIsMatchC = "FTheIsMatchC";//贷方已核销

        public const string FIVMATCHAMOUNTFOR = "FIVMATCHAMOUNTFOR";
        public const string FSOURCEFORMID = "FSOURCEFORMID";
        public const string FINCONTACTUNIT = "FINCONTACTUNIT";
    }

    /// <summary>
    /// 操作选项
    /// </summary>
    public class OperationOptionConst
    {
        /// <summary>
        /// The key equals the member name, SubSystemId. FieldValueARAPConst.CST_SubSystem holds the
        /// different string SubSystem, so the two cannot be swapped.
        /// </summary>
        public const string SubSystemId = "SubSystemId";
    }
}
