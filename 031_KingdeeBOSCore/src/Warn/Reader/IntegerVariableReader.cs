/*
 * Shows whole-number row values as plain text.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Warn.Message;

namespace Kingdee.BOS.Core.Warn.Reader
{
    public class IntegerVariableReader : AbstractVariableReader
    {

        protected override bool TryGetDisplay(WarnRowData warnRowData, WarnVariableField wsField, out object val)
        {
            val = null;
            // Only a value read by field key is converted to long and formatted; values found by
            // SelectFieldName or PropertyName are returned raw.
            if (warnRowData.IsExistsField(wsField.FormField.Key))
            {
                val = warnRowData[wsField.FormField.Key];
                if (val != null)
                {
                    // 0L is passed as the default for the conversion, and subclasses can change
                    // the text by overriding GetFormatDisplayValue.
                    long num = VariableReaderUtils.Convert<long>(val, 0L);
                    val = GetFormatDisplayValue(num, this.LCID);
                }
            }
            else if (warnRowData.IsExistsField(wsField.SelectFieldName))
            {
                val = warnRowData[wsField.SelectFieldName];
            }
            else if (warnRowData.IsExistsField(wsField.FormField.PropertyName))
            {
                val = warnRowData[wsField.FormField.PropertyName];
            }
            return val != null;
        }

        public virtual string GetFormatDisplayValue(long value, int lcid = 2052)
        {
            return value.ToString();
        }
    }
}
