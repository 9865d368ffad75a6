/*
 * Counts distinct non-null values by their string form, ignoring case under the invariant culture.
 */
using Kingdee.BOS.MessageCenter.Model.Summary;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.App.MessageCenter.Arithmetic.Summary
{
    public class CountSummary : AbstractSummary
    {
        public CountSummary(SummaryField filed)
            : base(filed)
        {
            // The set is case-insensitive, so inputs "A", "a" and "b" give a CountValue of 2.
            CountValues = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
        }

        public int CountValue
        {
            get;
            private set;
        }

        public override object Value
        {
            get
            {
                return CountValue;
            }
        }

        public override string ValueString
        {
            get
            {
                return CountValue.ToString();
            }
        }

        private HashSet<string> CountValues
        {
            get;
            set;
        }

        public override void SummaryValue(object val)
        {
            if (val == null)
            {
                return;
            }

            string key = val.ToString();
            // Only a first occurrence raises the count, so CountValue always equals the number of
            // entries in the set.
            if (!CountValues.Contains(key))
            {
                CountValues.Add(key);
                CountValue += 1;
            }
        }
    }
}
