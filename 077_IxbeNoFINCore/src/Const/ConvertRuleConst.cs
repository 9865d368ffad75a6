/*
 * Holds string keys that pick rule-based conversions from one bill type to another, mostly into
 * bank payment bills. Each key is a public const, so other assemblies copy its value when they are
 * compiled and must be rebuilt if a value changes.
 */
namespace IxbeNo.FIN.Core.Const
{
    public class ConvertRuleConst
    {
        public const string WB_PayBillToHistoryBankInfo = "WB_PayBillToHistoryBankInfo"; //付款单生成银行信息转换
        public const string WB_BankTransferToBankPay = "WB_BankTransferToBankPay"; //转账单生成银行付款单转换
        /// <summary>
        /// The _More keys sit beside a base key with the same stem and, per their comments, serve
        /// the batch lookup by account.
        /// </summary>
        public const string WB_BankTransferToBankPay_More = "WB_BankTransferToBankPay_More"; //转账单生成银行付款单转换（批量账号下查）
        public const string WB_ElectCheckToBankCheck = "WB_ElectCheckToBankCheck"; //电票签发生成银行支票
        public const string WB_PayBillToBankPay = "WB_PayBillToBankPay"; //付款单生成银行付款单
        public const string WB_PayBillToBankPay_More = "WB_PayBillToBankPay_More"; //付款单生成银行付款单（批量账号下查）
        public const string WB_PayBillToBankPay_Entry = "WB_PayBillToBankPay_Entry"; //付款明细生成银行付款单明细
        public const string WB_RefundToBankPay = "WB_RefundToBankPay"; //退款单生成银行付款单
        public const string WB_RefundToBankPay_More = "WB_RefundToBankPay_More"; //退款单生成银行付款单(批量款单生成银行下查）

        /// <summary>
        /// 资金上划单生成银行付款单
        /// </summary>
        public const string SC_FundsUpToWB_BankPayBill = "SC_FundsUpToWB_BankPayBill";

        /// <summary>
        /// 资金调拨单生成银行付款单
        /// </summary>
        public const string SC_FundsTransferToWB_BankPayBill = "SC_FundsTransfToWB_BankPayBill";
        /// <summary>
        /// The value spells Transf where the name spells Transfer, here and in the key just above,
        /// so lookups must go through the constant rather than a retyped name.
        /// </summary>
        public const string SC_FundsTransferToWB_BankPayBill_More = "SC_FundsTransfToWB_BankPayBill_More";

        /// <summary>
        /// 资金调拨单生成付款单（调拨还款）
        /// </summary>
        public const string SC_TransferRepayToBankPayBill = "SC_TransferRepayToBankPayBill";
        public const string SC_TransferRepayToBankPayBill_More = "SC_TransferRepayToBankPayBill_More";

        /// <summary>
        /// 资金下拨单生成银行付款单
        /// </summary>
        public const string SC_FundsDownToWB_BankPayBill = "SC_FundsDownToWB_BankPayBill";
        /// <summary>
        /// The _More keys for the up and down bills are grouped here, away from their base keys.
        /// </summary>
        public const string SC_FundsUpToWB_BankPayBill_More = "SC_FundsUpToWB_BankPayBill_More";
        public const string SC_FundsDownToWB_BankPayBill_More = "SC_FundsDownToWB_BankPayBill_More";
        public const string CN_InnerAccountAdjustToBankPay = "CN_InnerAccountAdjustToBankPay";
        public const string CN_InnerAccountAdjustToBankPay_More = "CN_InnerAccountAdjustToBankPay_More";
        public const string WB_PaySettleBillToBankPay = "WB_PaySettleBillToBankPay";
        public const string WB_PaySettleBillToBankPay_More = "WB_PaySettleBillToBankPay_More";
        /// <summary>
        /// These three values drop the SC_ prefix and are upper case, unlike their names.
        /// </summary>
        public const string SC_LINKPAYBILLToWB_BankPayBill = "LINKPAYBILLTOWB_BankPay";//关联单生成银行付款单
        public const string SC_LINKPAYBILLToAP_PAYBILL = "LINKPAYBILLTOAP_PAYBILL";//关联单生成付款单
        public const string SC_LINKPAYBILLToAR_RECEIVEBILL = "LINKPAYBILLTOAR_RECEIVEBILL";//关联单生成收款单

        public const string WB_PayBillToBankPay_MoreRec = "WB_PayBillToBankPay_MoreRec";

        public const string CN_BillRecToAR_ReceiveBillByAudit = "CN_BillRecToAR_ReceiveBillByAudit";//应收票据生成收款单

        public const string CN_BillPayableToAP_PayBill = "CN_BillPayableToAP_PayBill";//应付票据生成付款单

        /// <summary>
        /// The value is fully upper case and keeps the Funs spelling of the name.
        /// </summary>
        public const string SC_FunsTransToFunsInterest = "FUNSTRANSTOFUNSINTEREST";
    }
}
