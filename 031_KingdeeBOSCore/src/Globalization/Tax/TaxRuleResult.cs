/*
 * Result of a tax rule lookup: whether one was found, the default and candidate mix ids, a
 * fallback value and its source.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Globalization.Tax
{
    public class TaxRuleResult
    {
        public bool IsFind { get; set; }
        public string DefaultMixId { get; set; }
        public List<string> TaxMixIds { get; set; }
        public object DefaultValue { get; set; }
        public ResultFromType ResultFromType { get; set; }
    }
}
