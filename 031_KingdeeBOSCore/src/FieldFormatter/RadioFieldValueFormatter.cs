/*
 * Shows a radio field as localized yes or no text, depending on whether its value equals the
 * field's EnumValue.
 */
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.FieldFormatter
{
    /// <summary>
    /// 单选字段值格式化
    /// </summary>
    public class RadioFieldValueFormatter : AbstractFieldValueFormatter
    {
        protected override bool TryGetDisplayFormatValue(FieldValueFormatterContext formatterContext, out object val)
        {
            val = formatterContext.Value;
            if (val != null)
            {
                var yesStr =ResManager.LoadKDString("是", "002022030011815", SubSystemType.BASE);
                var noStr = ResManager.LoadKDString("否", "002022030011812", SubSystemType.BASE);
                //如果不是和控件字段的与枚举值相同，则为否
                RadioField rdField = formatterContext.Field as RadioField;
                if (rdField.EnumValue != null)
                {
                    // The text of the stored value is compared with EnumValue ignoring case. A
                    // field without an EnumValue always shows no.
                    val = StringUtils.EqualsIgnoreCase(rdField.EnumValue, val.ToString()) ? yesStr : noStr;
                }
                else
                {
                    val = noStr;
                }
                return true;
            }
            // Unlike most formatters here, a null value still counts as formatted and shows as no
            // rather than staying raw.
            var noStr1 = ResManager.LoadKDString("否", "002022030011812", SubSystemType.BASE);
            val = noStr1;
            return true;
            
        }
    }
}
