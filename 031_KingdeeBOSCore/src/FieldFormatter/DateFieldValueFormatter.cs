/*
 * Formats DateTime values of date-like fields as fixed-pattern text; a null or non-DateTime value
 * fails with the value left as given. Subclasses change the fallback pattern by overriding
 * GetFormatDisplayValue.
 */
using System;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.FieldFormatter
{
	public class DateFieldValueFormatter : AbstractFieldValueFormatter
	{
        protected override bool TryGetDisplayFormatValue(FieldValueFormatterContext formatterContext, out object val) {
            val = formatterContext.Value;
            if (val == null)
                return false;
            var type = val.GetType();
            // Only a boxed DateTime is formatted, so a string holding a date returns false.
            if (type != typeof(DateTime))
                return false;

            DateTimeField dateTimeField = formatterContext.Field as DateTimeField;
            if (dateTimeField != null)
            {
                // ElementType 5 and 4 read IsConvertDate in opposite ways: for 5 it means date
                // only and otherwise date with time, for 4 it means date with time and otherwise
                // date only; every other element type uses GetFormatDisplayValue.
                if (dateTimeField.ElementType == 5)
                {
                    if (dateTimeField.IsConvertDate)
                        val = ((DateTime)val).ToString("yyyy-MM-dd");
                    else
                        val = ((DateTime)val).ToString("yyyy-MM-dd HH:mm:ss");
                }
                else if (dateTimeField.ElementType == 4)
                {
                    if (dateTimeField.IsConvertDate)
                        val = ((DateTime)val).ToString("yyyy-MM-dd HH:mm:ss");
                    else
                        val = ((DateTime)val).ToString("yyyy-MM-dd");
                }
                else
                {
                    val = GetFormatDisplayValue((DateTime)val);
                }
            }
            else
            {
                // For a field that is not a DateTimeField, a TimeField uses GetFormatDisplayValue
                // and anything else defers to the base formatter.
                if (formatterContext.Field is TimeField)
                {
                    val = GetFormatDisplayValue((DateTime)val);
                    return true;
                }
                else
                {
                    return base.TryGetDisplayFormatValue(formatterContext, out val);
                }
            }

            return true;
        }

        /// <summary>
        /// Date-only yyyy-MM-dd pattern used by all fallback branches above.
        /// </summary>
        public virtual string GetFormatDisplayValue(DateTime value)
        {
            return value.ToString("yyyy-MM-dd");
        }
    }
}
