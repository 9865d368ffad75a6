/*
 * Formats DateTime row values as date or date-time text for warning messages, reading by field key
 * and then by property name.
 */
using System;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Warn.Message;

namespace Kingdee.BOS.Core.Warn.Reader
{
    public class DateVariableReader : AbstractVariableReader
    {

        protected override bool TryGetDisplay(WarnRowData warnRowData, WarnVariableField wsField, out object val)
        {
            val = null;
            if (warnRowData.IsExistsField(wsField.FormField.Key))
            {
                val = warnRowData[wsField.FormField.Key];
            }
            else if (warnRowData.IsExistsField(wsField.FormField.PropertyName))
            {
                val = warnRowData[wsField.FormField.PropertyName];
            }

            if (val != null)
            {
                var field = wsField.FormField;
                // A field that is not a DateTimeField leaves the raw value unformatted.
                var dataField = field as DateTimeField;
                if (dataField != null)
                {
                    // ElementType 4 shows the time only when IsConvertDate is set, and 5 shows it
                    // only when IsConvertDate is not set. Any other type goes to the overridable
                    // GetFormatDisplayValue, which DateTimeVariableReader replaces.
                    switch (dataField.ElementType)
                    {
                        case 4:

                            val = dataField.IsConvertDate
                                ? ((DateTime)val).ToString("yyyy-MM-dd HH:mm:ss")
                                : ((DateTime)val).ToString("yyyy-MM-dd");
                            break;
                        case 5:
                            val = dataField.IsConvertDate
                                ? ((DateTime)val).ToString("yyyy-MM-dd")
                                : ((DateTime)val).ToString("yyyy-MM-dd HH:mm:ss");
                            break;
                        default:
                            val = GetFormatDisplayValue((DateTime)val, this.LCID);
                            break;
                    }
                }
            }
            // True whenever a non-null value was found, formatted or not.
            return val != null;
        }

        public virtual string GetFormatDisplayValue(DateTime value, int lcid = 2052)
        {
            return value.ToString("yyyy-MM-dd");
        }
    }
}
