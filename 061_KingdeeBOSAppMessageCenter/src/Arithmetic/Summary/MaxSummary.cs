/*
 * Tracks the largest value among inputs that parse as decimal; null and unparseable values are
 * ignored.
 */
using Kingdee.BOS.MessageCenter.Model.Summary;

namespace Kingdee.BOS.App.MessageCenter.Arithmetic.Summary
{
    public class MaxSummary : AbstractSummary
    {
        /// <summary>
        /// Set by the first parsed value, so that value is taken even when it is below the default
        /// 0. Inputs -5 and -2 give -2, not 0.
        /// </summary>
        private bool hasValue;

        public MaxSummary(SummaryField filed)
            : base(filed)
        {
        }

        public decimal MaxValue
        {
            get;
            private set;
        }

        /// <summary>
        /// Reads 0 when no value has parsed.
        /// </summary>
        public override object Value
        {
            get
            {
                return MaxValue;
            }
        }

        public override string ValueString
        {
            get
            {
                return MaxValue.ToString();
            }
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
                if (!this.hasValue || this.MaxValue < decVal)
                {
                    this.MaxValue = decVal;
                    this.hasValue = true;
                }
            }
        }
    }
}
