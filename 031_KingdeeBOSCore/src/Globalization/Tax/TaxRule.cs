/*
 * Describes one tax rule: its id, candidate tax mix ids with a default, the using organization, a
 * validity period, a match condition, a tax type and where the result came from.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Globalization.Tax
{
    public class TaxRule
    {
        public TaxRule() {
            // A new rule reports TaxRule as its result source unless a caller overrides it.
            ResultFromType = ResultFromType.TaxRule;
        }
        public string Id { get; set; }
        public List<string> TaxMixIds { get; set; }
        public string DefaultTaxMixId { get; set; }
        public int UseOrg { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public TaxRuleCondition TaxRuleCondition { get; set; }
        public TaxType TaxType { get; set; }
        public ResultFromType ResultFromType { get; set; }
    }
}
