/*
 * Shows a bill status field's stored value as its status name through
 * BillStatusField.GetStatusName; a null value fails, and a field of another type defers to the
 * base formatter.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.FieldFormatter
{
	public class BillStatusFieldValueFormatter : AbstractFieldValueFormatter
    {
        protected override bool TryGetDisplayFormatValue(FieldValueFormatterContext formatterContext, out object val) {
            val = formatterContext.Value;
            if (val == null)
                return false;
            BillStatusField billStatusField = formatterContext.Field as BillStatusField;
            if (billStatusField != null)
            {
                val = billStatusField.GetStatusName(val);
                return true;
            }
            return base.TryGetDisplayFormatValue(formatterContext, out val);
        }
    }
}
