/*
 * Fallback formatter that always succeeds and returns the value unchanged, null included.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.FieldFormatter
{
	public class DefaultFieldValueFormatter : AbstractFieldValueFormatter
	{
        protected override bool TryGetDisplayFormatValue(FieldValueFormatterContext formatterContext, out object val) {
            val = formatterContext.Value;
            return true;
        }
    }
}
