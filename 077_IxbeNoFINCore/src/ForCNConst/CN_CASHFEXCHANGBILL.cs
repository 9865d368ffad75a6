/*
 * Holds the string keys for the fields and entry of a foreign currency exchange bill; each value
 * equals its constant's name except CASHFEXCHANGBILLENTRY.
 */
using System.Diagnostics.Contracts;

namespace IxbeNo.FIN.Core.ForCNConst
{
    /// <summary>
    /// 外币兑换和管理单
    /// </summary>
    public class CN_CASHFEXCHANGBILL
    {
        public const string FBILLTYPEID = "FBILLTYPEID";
        public const string FPAYORGID = "FPAYORGID";
        public const string FBillNo = "FBillNo";
        public const string FDate = "FDate";
        public const string FMAINBOOKID = "FMAINBOOKID";
        public const string FEXCHANGETYPE = "FEXCHANGETYPE";
        /// <summary>
        /// 单据状态
        /// </summary>
        public const string FDocumentStatus = "FDocumentStatus";
        public const string FCANCELSTATUS = "FCANCELSTATUS";
        public const string FCASHFEXCHANGBILLENTRY = "FCASHFEXCHANGBILLENTRY";
        /// <summary>
        /// Same entry name without the leading F, the form the refund bill uses for its Orm entry
        /// keys, so it cannot stand in for FCASHFEXCHANGBILLENTRY.
        /// </summary>
        public const string CASHFEXCHANGBILLENTRY = "CASHFEXCHANGBILLENTRY";
        public const string FSETTLETYPEID = "FSETTLETYPEID";
        public const string FOUTCASHACCTID = "FOUTCASHACCTID";
        /// <summary>
        /// The IN and OUT keys come in matching sets of cash account, currency, amount, exchange
        /// type and LOC amount, one set per side.
        /// </summary>
        public const string FINCASHACCTID = "FINCASHACCTID";
        public const string FINCURRENCYID = "FINCURRENCYID";
        public const string FINAMOUNT = "FINAMOUNT";
        public const string FOUTCURRENCYID = "FOUTCURRENCYID";
        public const string FOUTAMOUNT = "FOUTAMOUNT";
        public const string FINEXCHANGETYPE = "FINEXCHANGETYPE";
        public const string FOUTEXCHANGETYPE = "FOUTEXCHANGETYPE";
        public const string FCOMMENT_P = "FCOMMENT_P";
        public const string FOUTAMOUNTLOC = "FOUTAMOUNTLOC";
        public const string FSETTLENO = "FSETTLENO";
        public const string FINAMOUNTLOC = "FINAMOUNTLOC";
        public const string FISPOST = "FISPOST";
    }
}
