/*
 * Tracks the smallest value among inputs that parse as decimal; null and unparseable values are
 * ignored.
 */
using Kingdee.BOS.MessageCenter.Model.Summary;

namespace Kingdee.BOS.App.MessageCenter.Arithmetic.Summary
{
    public class MinSummary : AbstractSummary
    {
        /// <summary>
        /// Without this flag MinValue would start at 0 and never move for positive inputs. With it,
        /// inputs 7 and 3 give 3.
        /// </summary>
        private bool hasValue;

        public MinSummary(SummaryField filed)
            : base(filed)
        {
        }

        public decimal MinValue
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
                return MinValue;
            }
        }

        public override string ValueString
        {
            get
            {
                return MinValue.ToString();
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
                if (!this.hasValue || this.MinValue > decVal)
                {
                    this.MinValue = decVal;
                    this.hasValue = true;
                }
            }
        }
    }
}
