/*
 * Shows a non-null combo value as its enum item name from ComboField.GetEnumItemName; a null value
 * fails and is returned unchanged.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.FieldFormatter
{
	public class ComboFieldValueFormatter : AbstractFieldValueFormatter
	{
        protected override bool TryGetDisplayFormatValue(FieldValueFormatterContext formatterContext, out object val) {
            val = formatterContext.Value;
            if (val != null)
            {
                ComboField comboField = formatterContext.Field as ComboField;
                val = comboField.GetEnumItemName(val);
                return true;
            }
            return false;
        }
	}
}
