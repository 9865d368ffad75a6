/*
 * Turns raw report cell values into display values by looking up the runtime type of the grid
 * column's field in a static formatter map, which the static constructor fills once. Date-time,
 * date and time fields become fixed-pattern strings. DBNull becomes an empty string. Any other
 * value is returned unchanged.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Mobile.Report;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Mobile.Web.Report
{
    class FormatValueService
    {

        private static Dictionary<Type, FormatValue> _dicFormatValueDele;

        static FormatValueService()
        {
            _dicFormatValueDele = new Dictionary<Type, FormatValue>();
            _dicFormatValueDele.Add(typeof(DateTimeField), FormatDateTimeFieldValue);
            _dicFormatValueDele.Add(typeof(DateField), FormatDateFieldValue);
            _dicFormatValueDele.Add(typeof(TimeField), FormatTimeFieldValue);
        }
        public static object FormatFieldValue(GridField gridField, object value)
        {
            if (gridField == null)
            {
                throw new ArgumentNullException("gridField");
            }
            if (gridField.Field == null)
            {
                throw new ArgumentNullException("gridField.Field");
            }
            // DBNull is handled before the lookup because Convert.ToDateTime throws on it, so a
            // null date cell in a date column would otherwise fail.
            if (value is DBNull)
            {
                return string.Empty;
            }
            Kingdee.BOS.Core.Metadata.FieldElement.Field field = gridField.Field;
            FormatValue formatValueDele = null;
            // The lookup uses the exact runtime type, so a class derived from one of the three
            // registered field types finds no formatter and its value passes through as is.
            if (_dicFormatValueDele.TryGetValue(field.GetType(), out formatValueDele))
            {
                return formatValueDele(value);
            }
            return value;
        }

        private delegate Object FormatValue(object value);

        private static object FormatDateTimeFieldValue(object value)
        {
            return Convert.ToDateTime(value).ToString("yyyy-MM-dd HH:mm:ss");
        }

        private static object FormatDateFieldValue(object value)
        {
            return Convert.ToDateTime(value).ToString("yyyy-MM-dd");
        }

        private static object FormatTimeFieldValue(object value)
        {
            return Convert.ToDateTime(value).ToString("HH:mm:ss");
        }

        private static object FormatAmountFieldValue(object value)
        {
            return string.Format("{0:N}", value);
        }
    }
}
