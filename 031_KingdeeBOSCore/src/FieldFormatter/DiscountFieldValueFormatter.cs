/*
 * Formats a discount with exactly ten decimals, e.g. 0.5 becomes 0.5000000000; text that does not
 * parse as a decimal is still reported as success but left unchanged, and null fails.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.FieldFormatter
{
	public class DiscountFieldValueFormatter : AbstractFieldValueFormatter
	{
        protected override bool TryGetDisplayFormatValue(FieldValueFormatterContext formatterContext, out object val) {
            val = formatterContext.Value;
            if (val == null)
                return false;

            decimal decValue = new decimal(0);

            //解析成功
            if (decimal.TryParse(val.ToString(), out decValue))
            {
                val = string.Format("{0:0.0000000000}", decValue);

            }

            return true;
        }
    }
}
