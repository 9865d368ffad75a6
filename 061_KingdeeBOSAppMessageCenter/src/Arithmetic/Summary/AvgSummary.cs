/*
 * Computes a running average by keeping a decimal total and a count of the non-null values
 * received.
 */
using Kingdee.BOS.MessageCenter.Model.Summary;

namespace Kingdee.BOS.App.MessageCenter.Arithmetic.Summary
{
    public class AvgSummary : AbstractSummary
    {
        public AvgSummary(SummaryField filed)
            : base(filed)
        {
            this.SummValue = decimal.Zero;
            this.Count = 0;
        }

        public decimal SummValue
        {
            get;
            private set;
        }

        public int Count { get; set; }

        public override object Value
        {
            get
            {
                // With no values yet it returns 0 rather than dividing by zero.
                if (Count == 0)
                {
                    return 0;
                }

                return SummValue / Count;
            }
        }

        public override string ValueString
        {
            get
            {
                return this.Value.ToString();
            }
        }

        public override object GetValue()
        {
            if (Count == 0)
            {
                return 0;
            }

            return SummValue / Count;
        }

        public override void SummaryValue(object val)
        {
            if (val == null)
            {
                return;
            }

            decimal decVal = decimal.Zero;
            if (decimal.TryParse(val.ToString(), out decVal))
            {
                this.SummValue += decVal;
            }

            // A non-null value that fails to parse adds nothing to the total but still counts.
            // Inputs 4, "x" and 8 therefore average to 12 / 3 = 4.
            this.Count += 1;
        }
    }
}
