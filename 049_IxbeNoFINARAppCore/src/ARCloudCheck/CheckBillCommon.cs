/*
 * Turns a parameter string into a CheckParameter, then maps that parameter's match type and bill
 * type to a CheckFields object holding the table and column names for that kind of write-off.
 * GetCheckParameter reads the FMACHTYPE, FBILLTYPE and FBILLBEGINDATE pairs from the text.
 * GetCheckField is meant to run after it: it picks one of four private builders by match type.
 * Each builder first fills the log-table and status names shared by its match type, then adds
 * bill-table and amount names for the bill type. Unknown match or bill types leave the matching
 * properties null instead of failing.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace IxbeNo.FIN.AR.App.Core.ARCloudCheck
{
    /// <summary>
    /// 公共函数
    /// </summary>
    public class CheckBillCommon
    {
        /// <summary>
        /// 解析参数，获取核销类型、单据类型等数据
        /// </summary>
        public CheckParameter GetCheckParameter(string strFParamter)
        {
            // The model is returned even for null or blank input, with every property left null.
            CheckParameter aModel = new CheckParameter();
            if (!string.IsNullOrWhiteSpace(strFParamter))
            {
                // "||".ToCharArray() yields two '|' characters, so Split breaks on every single
                // '|'; "FMACHTYPE=3||FBILLTYPE=AR_RECEIVABLE" gives "FMACHTYPE=3", "" and
                // "FBILLTYPE=AR_RECEIVABLE", and the empty middle piece is dropped by the length
                // check below.
                var parm = strFParamter.Split("||".ToCharArray());
                for (int i = 0; i < parm.Count(); i++)
                {
                    // Split cuts at every '=', and only the first two pieces are read, so a value
                    // that itself contains '=' is cut short; pieces with no '=' are ignored.
                    var p1 = parm[i].Split('=');
                    if (p1.Count() > 1)
                    {
                        // Keys are compared upper-cased, so "fbilltype=" also matches, but they
                        // are not trimmed and values keep their case; a repeated key overwrites
                        // the earlier value.
                        switch (p1[0].ToUpperInvariant())
                        {
                            // The key text is FMACHTYPE, and the value is stored unchanged;
                            // GetCheckField only recognises "1" to "4".
                            case "FMACHTYPE"://核销类型1-应付核销；2-应付开票核销；3-应收核销；4-应收开票核销
                                aModel.FMatchType = p1[1];
                                break;
                            case "FBILLTYPE":
                                aModel.FBillType = p1[1];
                                break;
                            case "FBILLBEGINDATE":
                                // An unparsable date is skipped silently and FBillBeginDate stays
                                // null, so a caller cannot tell a bad date from an absent one.
                                if (DateTime.TryParse(p1[1], out var d))
                                {
                                 
                                    // The text is parsed again with the current culture, the time
                                    // part is dropped and month and day are zero-padded; the
                                    // braces, "ts" and quotes become part of the stored string.
                                    aModel.FBillBeginDate = "{ts'" + Convert.ToDateTime(p1[1]).ToString("yyyy-MM-dd")+"'}";

                                }
                        
                                break;
                        }
                    }
                }
            }
            return aModel;
        }

        /// <summary>
        /// 解析参数，获取单据核销相关表、及相关字段的名称
        /// </summary>
        public CheckFields GetCheckField(CheckParameter ckParameter)
        {
            // This empty instance is what comes back when FMatchType is null or not one of the
            // four cases, so every name is null; a null ckParameter throws here.
            CheckFields aModel = new CheckFields();
            // Values are compared as exact strings: "1" AP write-off, "2" AP billing write-off,
            // "3" AR write-off, "4" AR billing write-off, matching the codes noted in
            // GetCheckParameter.
            switch (ckParameter.FMatchType)
            {
                case "1":
                    aModel = GetApMatchCheckField(ckParameter.FBillType);
                    break;
                case "2":
                    aModel = GetApBillCheckField(ckParameter.FBillType);
                    break;
                case "3":
                    aModel = GetArMatchCheckField(ckParameter.FBillType);
                    break;
                case "4":
                    aModel = GetArBillCheckField(ckParameter.FBillType);
                    break;
            }

            return aModel;
        }

        /// <summary>
        /// Builds names for AR receipt write-off: log head and entry tables, write-off status and
        /// current/bill amounts in both transaction and local currency, then bill-specific names
        /// chosen by billType.
        /// </summary>
        private CheckFields GetArMatchCheckField(string billType)
        {
            CheckFields aModel = new CheckFields();
            // 核销日志单体、子单表字段
            aModel.FTableLogHead = "T_AR_RECMACTHLOG";
            aModel.FTableLogEntry = "T_AR_RECMACTHLOGENTRY";
            aModel.FMatchStatus = "FWRITTENOFFSTATUS";
            aModel.FAmountForLogMatch = "FCURWRITTENOFFAMOUNTFOR";
            aModel.FAmountForLogMatchLocal = "FCURWRITTENOFFAMOUNT";
            aModel.FAmountForLogBillMatchLocal = "FBILLWRITTENOFFAMOUNT";
            aModel.FAmountForBillMatch = "FWRITTENOFFAMOUNTFOR";
            aModel.FAmountForBillMatchLocal = "FWRITTENOFFAMOUNT";
            aModel.FQtyNoMatch = "FNOINVOICEQTY";
            aModel.FIvNoMatchAmount = "FNOINVOICEAMOUNT";
            aModel.FNoRecAmount = "FNORECEIVEAMOUNT";
            aModel.FNoAmountForBillMatch = "FNOTVERIFICATEAMOUNT";
            // billType is matched case-sensitively, while GetCheckParameter keeps the value's
            // case, so "ar_receivable" falls through and the bill-table properties stay null.
            switch (billType)
            {
                case "AR_RECEIVABLE":
                    aModel.FTableBillHead = "T_AR_RECEIVABLE";
                    aModel.FTableBillEntry = "T_AR_RECEIVABLEPLAN";
                    aModel.FAmountForBillHead = "FALLAMOUNTFOR";
                    aModel.FAmountForBillEntry = "FPAYAMOUNTFOR";
                    aModel.FAmountForBillEntryLocal = "FPAYAMOUNT";
                    aModel.FAmountForBillLink = "FRELATEHADPAYAMOUNT";
                    // The form id includes its single quotes, so the value can go straight into a
                    // quoted list.
                    aModel.FSourceFormID = "'AR_receivable'";
                    break;
                // This case leaves FAmountForBillEntry null, and AR_REFUNDBILL below leaves
                // FAmountForBillLink null; code reading these names has to cope with nulls.
                case "AR_OTHERRECABLE":
                    aModel.FTableBillHead = "T_AR_OTHERRECABLE";
                    aModel.FTableBillEntry = "T_AR_OTHERRECABLEENTRY";
                    aModel.FAmountForBillHead = "FAMOUNTFOR";
                    aModel.FAmountForBillEntryLocal = "FAMOUNT";
                    aModel.FAmountForBillLink = "FRELATEHADPAYAMOUNT";
                    aModel.FSourceFormID = "'AR_OtherRecAble'";
                    break;
                case "AR_RECEIVEBILL":
                    aModel.FTableBillHead = "T_AR_RECEIVEBILL";
                    aModel.FTableBillEntry = "T_AR_RECEIVEBILLEntry";
                    aModel.FAmountForBillHead = "FRECEIVEAMOUNTFOR";
                    aModel.FAmountForBillEntry = "FRECTOTALAMOUNTFOR";
                    aModel.FAmountForBillEntryLocal = "FRECTOTALAMOUNT";
                    aModel.FAmountForBillLink = "FREFUNDAMOUNT";
                    aModel.FSourceFormID = "'AR_RECEIVEBILL'";
                    break;
                case "AR_REFUNDBILL":
                    aModel.FTableBillHead = "T_AR_REFUNDBILL";
                    aModel.FTableBillEntry = "T_AR_REFUNDBILLEntry";
                    aModel.FAmountForBillHead = "FREFUNDTOTALAMOUNTFOR";
                    aModel.FAmountForBillEntry = "FREFUNDAMOUNTFOR";
                    aModel.FAmountForBillEntryLocal = "FREFUNDAMOUNT";
                    aModel.FSourceFormID = "'AR_REFUNDBILL'";
                    break;
            }

            return aModel;
        }

        /// <summary>
        /// Builds names for AR billing write-off; unlike the receipt builder it sets quantity
        /// columns (current, matched, not invoiced) and leaves all local-currency amount names
        /// null.
        /// </summary>
        private CheckFields GetArBillCheckField(string billType)
        {
            CheckFields aModel = new CheckFields();
            // 核销日志单体、子单表字段
            aModel.FTableLogHead = "T_AR_BILLINGMATCHLOG";
            aModel.FTableLogEntry = "T_AR_BILLINGMATCHLOGENTRY";
            aModel.FMatchStatus = "FOPENSTATUS";
            aModel.FAmountForLogMatch = "FCurOpenAmountFor";
            aModel.FAmountForBillMatch = "FOpenAmountFor";
            aModel.FQtyLogMatch = "FCurOpenQty";
            aModel.FQtyBillMatch = "FOpenQty";
            aModel.FQtyNoMatch = "FNOINVOICEQTY";
            aModel.FIvNoMatchAmount = "FNOINVOICEAMOUNT";
            aModel.FNoRecAmount = "FNORECEIVEAMOUNT";
            aModel.FNoAmountForBillMatch = "FNOTVERIFICATEAMOUNT";
            switch (billType)
            {
                // The receivable entry table and its quantity columns are used here, whereas
                // receipt write-off uses the receivable plan table.
                case "AR_RECEIVABLE":
                    aModel.FTableBillHead = "T_AR_RECEIVABLE";
                    aModel.FTableBillEntry = "T_AR_RECEIVABLEEntry";
                    aModel.FAmountForBillHead = "FAllAmountFor";
                    aModel.FAmountForBillEntry = "FAllAmountFor";
                    aModel.FQtyBillLink = "FBuyIVBasicQty";
                    aModel.FQtyBill = "FBasicUnitQty";
                    aModel.FSourceFormID = "'AR_receivable'";
                    break;
                case "IV_SALE":
                    aModel.FTableBillHead = "T_IV_SALESIC";
                    aModel.FTableBillEntry = "T_IV_SALESICEntry";
                    aModel.FAmountForBillHead = "FAFTERTOTALTAXFOR";
                    aModel.FAmountForBillEntry = "FAllAmountFor";
                    aModel.FQtyBill = "FBasicUnitQty";
                    // Two quoted form ids separated by a comma, so this value is a list rather
                    // than a single id.
                    aModel.FSourceFormID = "'IV_SALESIC','IV_SALESOC'";
                    break;
            }
            return aModel;
        }

        /// <summary>
        /// Same layout as the AR receipt builder but on the AP pay-match log tables, with the same
        /// status and amount column names.
        /// </summary>
        private CheckFields GetApMatchCheckField(string billType)
        {
            CheckFields aModel = new CheckFields();
            // 核销日志单体、子单表字段
            aModel.FTableLogHead = "T_AP_PAYMATCHLOG";
            aModel.FTableLogEntry = "T_AP_PAYMATCHLOGENTRY";
            aModel.FMatchStatus = "FWRITTENOFFSTATUS";
            aModel.FAmountForLogMatch = "FCURWRITTENOFFAMOUNTFOR";
            aModel.FAmountForLogMatchLocal = "FCURWRITTENOFFAMOUNT";
            aModel.FAmountForLogBillMatchLocal = "FBILLWRITTENOFFAMOUNT";
            aModel.FAmountForBillMatch = "FWRITTENOFFAMOUNTFOR";
            aModel.FAmountForBillMatchLocal = "FWRITTENOFFAMOUNT";
            aModel.FQtyNoMatch = "FNOINVOICEQTY";
            aModel.FIvNoMatchAmount = "FNOINVOICEAMOUNT";
            aModel.FNoRecAmount = "FNORECEIVEAMOUNT";
            aModel.FNoAmountForBillMatch = "FNOTVERIFICATEAMOUNT";
            switch (billType)
            {
                case "AP_PAYABLE":
                    aModel.FTableBillHead = "T_AP_PAYABLE";
                    aModel.FTableBillEntry = "T_AP_PAYABLEPLAN";
                    aModel.FAmountForBillHead = "FALLAMOUNTFOR";
                    aModel.FAmountForBillEntry = "FPAYAMOUNTFOR";
                    aModel.FAmountForBillEntryLocal = "FPAYAMOUNT";
                    aModel.FAmountForBillLink = "FRELATEHADPAYAMOUNT";
                    aModel.FSourceFormID = "'AP_Payable'";
                    break;
                // Head and entry amount both point at FTOTALAMOUNTFOR here, so the same column
                // serves both roles.
                case "AP_OTHERPAYABLE":
                    aModel.FTableBillHead = "T_AP_OTHERPAYABLE";
                    aModel.FTableBillEntry = "T_AP_OTHERPAYABLEENTRY";
                    aModel.FAmountForBillHead = "FTOTALAMOUNTFOR";
                    aModel.FAmountForBillEntry = "FTOTALAMOUNTFOR";
                    aModel.FAmountForBillEntryLocal = "FTOTALAMOUNT";
                    aModel.FAmountForBillLink = "FRELATEHADPAYAMOUNT";
                    aModel.FSourceFormID = "'AP_OtherPayable'";
                    break;
                case "AP_PAYBILL":
                    aModel.FTableBillHead = "T_AP_PAYBILL";
                    aModel.FTableBillEntry = "T_AP_PAYBILLEntry";
                    // Only this case sets FTableBillEntry_O; for every other match and bill type
                    // it stays null.
                    aModel.FTableBillEntry_O = "T_AP_PAYBILLEntry_O";
                    aModel.FAmountForBillHead = "FPAYTOTALAMOUNTFOR";
                    aModel.FAmountForBillEntry = "FPAYTOTALAMOUNTFOR";
                    aModel.FAmountForBillEntryLocal = "FPAYTOTALAMOUNT";
                    aModel.FAmountForBillLink = "FREFUNDAMOUNT";
                    aModel.FSourceFormID = "'AP_PAYBILL'";
                    break;
                // No FAmountForBillLink is set for AP refunds, matching the AR refund case.
                case "AP_REFUNDBILL":
                    aModel.FTableBillHead = "T_AP_REFUNDBILL";
                    aModel.FTableBillEntry = "T_AP_REFUNDBILLEntry";
                    aModel.FAmountForBillHead = "FREFUNDTOTALAMOUNTFOR";
                    aModel.FAmountForBillEntry = "FREFUNDAMOUNTFOR";
                    aModel.FAmountForBillEntryLocal = "FREFUNDAMOUNT";
                    aModel.FSourceFormID = "'AP_REFUNDBILL'";
                    break;
            }
            return aModel;
        }

        /// <summary>
        /// AP counterpart of the AR billing builder, using the AP billing-match log tables with
        /// quantity columns and no local-currency names.
        /// </summary>
        private CheckFields GetApBillCheckField(string billType)
        {
            CheckFields aModel = new CheckFields();
            // 核销日志单体、子单表字段
            aModel.FTableLogHead = "T_AP_BILLINGMATCHLOG";
            aModel.FTableLogEntry = "T_AP_BILLINGMATCHLOGENTRY";
            aModel.FMatchStatus = "FOPENSTATUS";
            aModel.FAmountForLogMatch = "FCurOpenAmountFor";
            aModel.FAmountForBillMatch = "FOpenAmountFor";
            aModel.FQtyLogMatch = "FCurOpenQty";
            aModel.FQtyBillMatch = "FOpenQty";
            aModel.FQtyNoMatch = "FNOINVOICEQTY";
            aModel.FIvNoMatchAmount = "FNOINVOICEAMOUNT";
            aModel.FNoRecAmount = "FNORECEIVEAMOUNT";
            aModel.FNoAmountForBillMatch = "FNOTVERIFICATEAMOUNT";
            switch (billType)
            {
                case "AP_PAYABLE":
                    aModel.FTableBillHead = "T_AP_PAYABLE";
                    aModel.FTableBillEntry = "T_AP_PAYABLEENTRY";
                    aModel.FAmountForBillHead = "FAllAmountFor";
                    aModel.FAmountForBillEntry = "FAllAmountFor";
                    // Unlike the AR receivable billing case, this one also sets
                    // FAmountForBillLink.
                    aModel.FAmountForBillLink = "FRELATEHADPAYAMOUNT";
                    aModel.FQtyBillLink = "FBuyIVBasicQty";
                    aModel.FQtyBill = "FBasicUnitQty";
                    aModel.FSourceFormID = "'AP_Payable'";
                    break;
                case "IV_PURCHAS":
                    aModel.FTableBillHead = "T_IV_PURCHASEIC";
                    aModel.FTableBillEntry = "T_IV_PURCHASEICEntry";
                    aModel.FAmountForBillHead = "FAFTERTOTALTAXFOR";
                    aModel.FAmountForBillEntry = "FAllAmountFor";
                    aModel.FQtyBill = "FBasicUnitQty";
                    // As with sales invoices, two quoted purchase invoice form ids are joined into
                    // one list value.
                    aModel.FSourceFormID = "'IV_PURCHASEIC','IV_PURCHASEOC'";
                    break;
            }
            return aModel;
        }
    }

    /// <summary>
    /// Holds only names of tables and columns plus quoted form ids, never data; each builder sets a
    /// different subset and leaves the rest null.
    /// </summary>
    public class CheckFields
    {
        /// <summary>
        /// Bill head and entry tables; FTableBillEntry_O is filled only for AP pay bills.
        /// </summary>
        public string FTableBillHead { get; set; }
        public string FTableBillEntry { get; set; }
        public string FTableBillEntry_O { get; set; }
        /// <summary>
        /// Write-off log head and entry tables, picked by match type alone.
        /// </summary>
        public string FTableLogHead { get; set; }
        public string FTableLogEntry { get; set; }
        /// <summary>
        /// Status column on the bill: FWRITTENOFFSTATUS for receipt/payment write-off, FOPENSTATUS
        /// for billing write-off.
        /// </summary>
        public string FMatchStatus { get; set; }
        /// <summary>
        /// Already wrapped in single quotes and possibly a comma-separated list of several ids.
        /// </summary>
        public string FSourceFormID { get; set; }
        public string FAmountForBillHead { get; set; }
        public string FAmountForBillEntry { get; set; }
        public string FAmountForBillEntryLocal { get; set; }
        public string FQtyBill { get; set; }
        /// <summary>
        /// Amount and quantity already written off, as stored on the bill; the local-currency name
        /// is set only for receipt/payment write-off.
        /// </summary>
        public string FAmountForBillMatch { get; set; }
        public string FAmountForBillMatchLocal { get; set; }
        public string FQtyBillMatch { get; set; }
        /// <summary>
        /// Amount and quantity written off per log entry; the two local-currency names are set only
        /// for receipt/payment write-off.
        /// </summary>
        public string FAmountForLogMatch { get; set; }
        public string FAmountForLogMatchLocal { get; set; }
        public string FAmountForLogBillMatchLocal { get; set; }
        public string FQtyLogMatch { get; set; }
        /// <summary>
        /// Linked-amount and linked-quantity column names, set only for some bill types.
        /// </summary>
        public string FAmountForBillLink { get; set; }
        public string FQtyBillLink { get; set; }
        /// <summary>
        /// The four not-yet-matched column names are identical across all four match types.
        /// </summary>
        public string FQtyNoMatch { get; set; }
        public string FIvNoMatchAmount { get; set; }
        public string FNoRecAmount { get; set; }
        public string FNoAmountForBillMatch{ get; set; }
    }

    /// <summary>
    /// 参数实体
    /// </summary>
    public class CheckParameter
    {
        /// <summary>
        /// 核销类型
        /// </summary>
        public string FMatchType { get; set; }
        /// <summary>
        /// 单据类型
        /// </summary>
        public string FBillType { get; set; }
        /// <summary>
        /// 开始日期
        /// </summary>
        public string FBillBeginDate { get; set; }
        /// <summary>
        /// 参数
        /// </summary>
        public Dictionary<string, string> dtDic { get; set; }
    }
}
