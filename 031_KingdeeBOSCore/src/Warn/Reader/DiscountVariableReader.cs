/*
 * Formats a discount with ten fixed decimals, so 0.5 shows as "0.5000000000"; null and non-numeric
 * values are returned unchanged.
 */
using System;

namespace Kingdee.BOS.Core.Warn.Reader
{
    public class DiscountVariableReader : AbstractVariableReader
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
                return String.Format("{0:0.0000000000}", tem);
            }
            return value;
        }
    }
}
