/*
 * Shows an organization field as the display property of its referenced organization record, which
 * is stored under the field key plus "_Ref".
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Warn.Message;

namespace Kingdee.BOS.Core.Warn.Reader
{
    public class OrgFieldVariableReader : AbstractVariableReader
    {
        protected override bool TryGetDisplay(WarnRowData warnRowData, WarnVariableField wsField, out object val)
        {
            // The "_Ref" column alone decides success; there is no fallback to the property name.
            if (warnRowData.IsExistsField(wsField.FormField.Key + "_Ref"))
            {
                var baseField = wsField.FormField as OrgField;
                val = this.GetRefValue(warnRowData, baseField);
                return true;
            }
            val = null;
            return false;
        }

        public string GetRefValue(WarnRowData warnRowData, BaseDataField baseField)
        {
            DynamicObject value = warnRowData[baseField.Key + "_Ref"] as DynamicObject;
            if (value == null)
            {
                return string.Empty;
            }
            // The property to show is derived from the field's SrcDisplayFieldName. An empty
            // property name, a missing object or a null value gives an empty string.
            string objName = baseField.GetRefPropertyNameByKey(baseField.SrcDisplayFieldName);
            if (!StringUtils.IsEmpty(objName))
            {
                return (value[objName] ?? "").ToString();
            }
            return string.Empty;
        }
    }
}
