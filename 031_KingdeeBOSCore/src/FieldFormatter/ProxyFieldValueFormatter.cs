/*
 * Shows a proxy field as localized yes or no text.
 */
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.FieldFormatter
{
    /// <summary>
    /// 代理字段值格式化
    /// </summary>
    public class ProxyFieldValueFormatter : AbstractFieldValueFormatter
    {
        protected override bool TryGetDisplayFormatValue(FieldValueFormatterContext formatterContext, out object val)
        {
            val = formatterContext.Value;
            if (val != null)
            {
                var yesStr =ResManager.LoadKDString("是", "002022030011815", SubSystemType.BASE);
                var noStr = ResManager.LoadKDString("否", "002022030011812", SubSystemType.BASE);
                // Only the text "true", in any letter case, shows as yes. Any other non-null value
                // shows as no, while null is left unformatted.
                val = StringUtils.EqualsIgnoreCase(val.ToString(), "true") ? yesStr : noStr;
                return true;
            }
            return false;
        }
    }
}
