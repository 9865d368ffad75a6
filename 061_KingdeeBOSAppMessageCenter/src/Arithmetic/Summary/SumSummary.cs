/*
 * Adds up every input that parses as a decimal from its ToString form.
 */
using Kingdee.BOS.MessageCenter.Model.Summary;

namespace Kingdee.BOS.App.MessageCenter.Arithmetic.Summary
{
    public class SumSummary : AbstractSummary
    {
        public SumSummary(SummaryField filed)
            : base(filed)
        {
        }

        public decimal SummValue
        {
            get;
            private set;
        }

        public override object Value
        {
            get
            {
                return SummValue;
            }
        }

        public override string ValueString
        {
            get
            {
                return SummValue.ToString();
            }
        }

        /// <summary>
        /// Returns the same total as Value.
        /// </summary>
        public override object GetValue()
        {
            return SummValue;
        }

        public override void SummaryValue(object val)
        {
            if (val == null)
            {
                return;
            }

            decimal decVal = decimal.Zero;
            // Unparseable text is skipped without error, so "3", "x" and 4.5 total 7.5. Parsing
            // follows the current culture's number format.
            if (decimal.TryParse(val.ToString(), out decVal))
            {
                this.SummValue += decVal;
            }
        }
    }
}
