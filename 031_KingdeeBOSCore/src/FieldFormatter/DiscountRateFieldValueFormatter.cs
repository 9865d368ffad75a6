/*
 * Formats a rate with two decimals when its text parses as a decimal, and otherwise keeps it; null
 * fails.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.FieldFormatter
{
	public class DiscountRateFieldValueFormatter : AbstractFieldValueFormatter
	{
        protected override bool TryGetDisplayFormatValue(FieldValueFormatterContext formatterContext, out object val) {
            val = formatterContext.Value;
            if (val == null)
                return false;

            decimal decValue = new decimal(0);

            //解析成功
            if (decimal.TryParse(val.ToString(), out decValue))
            {
                // The original object, not decValue, is formatted: decimal 0.5 gives .50 because #
                // drops a leading zero.
                val = string.Format("{0:#.00}", val);

            }

            return true;
        }
    }
}
