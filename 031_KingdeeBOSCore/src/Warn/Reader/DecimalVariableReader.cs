/*
 * Formats numeric row values by the scale settings of their DecimalField, reading by field key and
 * then by property name.
 */
using System;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Warn.Message;

namespace Kingdee.BOS.Core.Warn.Reader
{
    public class DecimalVariableReader : AbstractVariableReader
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
                val = GetFormatDisplayValue(
                    wsField.FormField as DecimalField,
                    val.ToString(), this.LCID);
            }

            return val != null;
        }

        public static string GetFormatDisplayValue(DecimalField field, string value, int lcid = 2052)
        {
            decimal tem = 0;
            if (!decimal.TryParse(value, out tem))
            {
                return value;
            }

            string result = value;

            // Values with exactly two digits after the point are kept as read. For "12.34" the
            // count is 5 - 2 - 1 = 2, so it stays, while "12.3" gives 1 and is reformatted.
            if (value.Trim().Length != 0 && (value.Length - value.IndexOf(".") - 1) != 2)
            {

                // Real-precision display drops trailing zeros, so 1.50 becomes "1.5". Otherwise
                // FieldScale fixes the digits, and a scale of 3 turns 1.5 into "1.500".
                if (field.DisplayByReallyPrecision == true)
                {
                    result = GetReallyPrecisionString(tem.ToString("#.##########"));
                }
                else
                {
                    int precision = field.FieldScale;

                    result = String.Format("{0:F" + precision + "}", tem);
                }
            }

            return result;
        }

        /// <summary>
        /// The "#.##########" format renders zero as an empty string, which is mapped back to "0"
        /// here.
        /// </summary>
        public static string GetReallyPrecisionString(string strvalue)
        {
            if (strvalue.Length == 0)
            {
                return "0";
            }

            return strvalue;
        }
    }
}
