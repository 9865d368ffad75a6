/*
 * Returns row values as stored for display, with no formatting or lookup.
 */
using Kingdee.BOS.Core.Warn.Message;

namespace Kingdee.BOS.Core.Warn.Reader
{
    /// <summary>
    /// OriginValue value reader
    /// </summary>
    public class DefaultVariableReader : AbstractVariableReader
    {
        protected override bool TryGetDisplay(WarnRowData warnRowData, WarnVariableField wsField, out object val)
        {
            // Tries the selected field name, then the form field's FieldName, then its
            // PropertyName. The first existing column wins even if it holds null, and
            // GetFormatDisplayValue is not applied.
            if (warnRowData.IsExistsField(wsField.SelectFieldName))
            {
                val = warnRowData[wsField.SelectFieldName];
                return true;
            }
            else
            {
                var field = wsField.FormField;
                if (field != null)
                {
                    if (warnRowData.IsExistsField(field.FieldName))
                    {
                        val = warnRowData[field.FieldName];
                        return true;
                    }
                    else if (warnRowData.IsExistsField(field.PropertyName))
                    {
                        val = warnRowData[field.PropertyName];
                        return true;
                    }
                }
            }
            // False only when none of these columns exists.
            val = null;
            return false;
        }
    }
}
