/*
 * Formats multi-select combo fields by asking the MulComboField for the item names of the stored
 * value.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.FieldFormatter
{
    /// <summary>
    /// 多选下拉列表字段值格式化
    /// </summary>
    public class MulComboFieldValueFormatter : AbstractFieldValueFormatter
    {
        /// <summary>
        /// Tries the get display format value.
        /// </summary>
        /// <param name="formatterContext">The formatter context.</param>
        /// <param name="val">The val.</param>
        /// <returns></returns>
        protected override bool TryGetDisplayFormatValue(FieldValueFormatterContext formatterContext, out object val)
        {
            val = formatterContext.Value;
            // A null value stays null and false is returned. Every non-null value is handed to
            // GetMulEnumItemName and counts as formatted.
            if (val != null)
            {
                MulComboField mulComboField = formatterContext.Field as MulComboField;
                val = mulComboField.GetMulEnumItemName(val);
                return true;
            }
            return false;
        }
    }
}
