/*
 * Bundles the filter inputs for building a temporary table: a date range, currency, settlement
 * organisations, accounting system, organisation and policy, year and period, raw filter and
 * group-by strings, and many boolean switches. It holds values only and checks none of them.
 */
using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Object
{
    public class TempTableFilter
    {
        /// <summary>
        /// Nothing here checks that dtBeginDate is on or before dtEndDate.
        /// </summary>
        public DateTime dtBeginDate { get; set; }

        public DateTime dtEndDate { get; set; }

        public long currencyId { get; set; }

        /// <summary>
        /// This list is null until assigned, unlike an initialized field.
        /// </summary>
        public List<long> SettleOrgIdLst { get; set; }

        public long accountSystem { get; set; }

        public long accountOrg { get; set; }

        public long accountPolicy { get; set; }

        public long Year { get; set; }

        public long Period { get; set; }

        /// <summary>
        /// FilterString and GroupByString are raw text; nothing here validates or escapes them.
        /// </summary>
        public string FilterString { get; set; }

        public string GroupByString { get; set; }

        public bool ChxNoPayableClose { get; set; }

        public bool ChxNoTransfer { get; set; }

        public bool IsInclueExpBil { get; set; }

        public bool IsInclueAllExpBil { get; set; }

        public bool IsPurTaxInCost { get; set; }
        // 出库是否带入免税金额到发票
        public bool FIVTakeNoTaxAmount { get; set; }

        /// <summary>
        /// These paired switches are independent bools, so nothing stops NoPrePaymentOrPreReceive
        /// and OnlyShowPrePaymentAndPreReceive from both being true.
        /// </summary>
        public bool NoPrePaymentOrPreReceive { get; set; }

        public bool OnlyShowPrePaymentAndPreReceive { get; set; }

        public bool OnlyShowPayEvaluate_New { get; set; }

        public bool IncludePayEvaluate_New { get; set; }

        public bool ShowAmountInCost { get; set; }

        public bool SHOWPAYEVALUATENOREC { get; set; }

        public bool DisplayALLRec { get; set; }

        public bool ExcludeGiftEntry { get; set; }

        /// <summary>
        /// 是否含暂估红冲单
        /// </summary>
        public bool IncludeOtherBill { get; set; }

        public bool IncludeZCBill { get; set; }

        public string ContactUnitType { get; set; }
    }
}
