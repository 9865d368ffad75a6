/*
 * Formats a discount rate with two fixed decimals, so 0.5 shows as "0.50"; values that do not
 * parse as decimal are returned as they are.
 */
using System;

namespace Kingdee.BOS.Core.Warn.Reader
{
    public class DiscountRateVariableReader : AbstractVariableReader
    {

        public override object GetFormatDisplayValue(WarnVariableField wsField, object value)
        {
            if (value == null)
            {
                return value;
            }

            decimal tem = 0;
            if (decimal.TryParse(value.ToString(), out tem))
            {
                return String.Format("{0:F2}", tem);
            }
            return value;
        }
    }
}
