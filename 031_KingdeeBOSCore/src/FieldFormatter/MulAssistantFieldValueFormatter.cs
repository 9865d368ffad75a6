/*
 * Formats multi-select assistant data fields by joining the display text of each selected entry
 * with semicolons, through FieldValueFormatterUtils.GetMulDataFieldDisplayValue.
 */
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;


namespace Kingdee.BOS.Core.FieldFormatter
{
    /// <summary>
    /// 多选辅助资料字段值格式化
    /// </summary>
    public class MulAssistantFieldValueFormatter : AbstractFieldValueFormatter
    {
        protected override bool TryGetDisplayFormatValue(FieldValueFormatterContext formatterContext, out object val)
        {
            val = formatterContext.Value;
            // Only a DynamicObjectCollection is formatted. Any other value is left as is and false
            // is returned.
            if (formatterContext.Value is DynamicObjectCollection)
            {
                var subDyCollection = formatterContext.Value as DynamicObjectCollection;
                val = FieldValueFormatterUtils.GetMulDataFieldDisplayValue(subDyCollection, formatterContext.Field as MulAssistantField);
                return true;
            }
            return false;
        }
    }
}
