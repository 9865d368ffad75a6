/*
 * Shows an organisation field as text taken from its referenced record, with the property chosen
 * by the field's SrcDisplayFieldName.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.FieldFormatter
{
    /// <summary>
    /// 业务单元格式化
    /// </summary>
    public class OrgFieldValueFormatter : AbstractFieldValueFormatter
    {
        protected override bool TryGetDisplayFormatValue(FieldValueFormatterContext formatterContext, out object val)
        {
            val = formatterContext.Value;
            if (val == null) { return false; }
            OrgField orgField = formatterContext.Field as OrgField;
            // If the field is not an OrgField, the raw value is kept but true is still returned.
            if (orgField != null)
            {
                // The referenced record comes from the formatter context, not from the value
                // itself.
                DynamicObject objRef = formatterContext.BaseDataRefData;
                val = this.GetRefValue(objRef, orgField);
            }
            return true;
        }
        /// <summary>
        /// Gets the ref value.
        /// </summary>
        /// <param name="objRef">The object ref.</param>
        /// <param name="baseField">The base field.</param>
        /// <returns></returns>
        public string GetRefValue(DynamicObject objRef, BaseDataField baseField)
        {
            if (objRef == null) { return string.Empty; }
            // SrcDisplayFieldName is mapped to a property name inside the referenced record. A
            // null record, an empty property name or a null property value all show as an empty
            // string.
            string nameKey = baseField.GetRefPropertyNameByKey(baseField.SrcDisplayFieldName);
            if (!StringUtils.IsEmpty(nameKey))
            {
                return (objRef[nameKey] ?? "").ToString();
            }
            return string.Empty;
        }
    }
}
