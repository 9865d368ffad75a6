/*
 * Carries the settings for splitting an invoice: amount and line limits, a tax calculation method
 * name, rounding digits, flags, and a dictionary of named decimal values; the class only stores
 * these values.
 */
using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Object.IV.GoldenTax
{
    public class SplitInvoicePara
    {
        public string RemainUnchangedField { get; set; }

        public bool AllowSplitEntryRow { get; set; }

        public decimal InvoiceAmountLimit { get; set; }

        public decimal diskInvoiceAmountLimit { get; set; }
        public int lineLimit { get; set; }

        public string taxAmountCaculateMethod { get; set; }

        public bool isSplitIVByTotalAmount { get; set; }

        public bool isUseRule { get; set; }

        public int roundNumber { get; set; }

        /// <summary>
        /// Has no initializer, so it is null until assigned.
        /// </summary>
        public Dictionary<string, decimal> diskVerifyParamPairs { get; set; }
    }
}
