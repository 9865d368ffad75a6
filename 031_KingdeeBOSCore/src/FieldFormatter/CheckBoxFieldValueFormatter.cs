/*
 * Shows a checkbox value as localized yes or no text: a value whose string form equals true,
 * ignoring case, gives yes, any other non-null value gives no, and null fails.
 */
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.FieldFormatter
{
	public class CheckBoxFieldValueFormatter : AbstractFieldValueFormatter
	{
        protected override bool TryGetDisplayFormatValue(FieldValueFormatterContext formatterContext, out object val) {
            val = formatterContext.Value;
            if (val != null)
            {
                string yesDesc = ResManager.LoadKDString("是", "002022030011815", SubSystemType.BOS, new object[0]);
                string noDesc = ResManager.LoadKDString("否", "002022030011812", SubSystemType.BOS, new object[0]);
                val = StringUtils.EqualsIgnoreCase(val.ToString(), "true") ? yesDesc : noDesc;
                return true;
            }
            else
                return false;
        }
    }
}
