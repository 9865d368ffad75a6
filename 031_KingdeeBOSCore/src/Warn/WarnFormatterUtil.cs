/*
 * Parses numeric text and formats decimals to a given precision for warning output.
 * TryParseDecimal strips thousands separators before parsing. GetFormatValue either pads to a
 * fixed number of decimals or, with precision -1, prints up to ten decimal places with trailing
 * zeros removed.
 */
using System;

namespace Kingdee.BOS.Core.Warn
{
    /// <summary>
    /// 格式工具类
    /// </summary>
    public class WarnFormatterUtil
    {
        /// <summary>
        /// 格式字符串参数
        /// </summary>
        /// <param name="value"></param>
        /// <param name="deciamlValue"></param>
        /// <returns></returns>
        public static bool TryParseDecimal(string value, out decimal deciamlValue)
        {
            deciamlValue = 0m;
            // Blank or whitespace-only text fails before parsing.
            if (value.Trim().Length == 0)
            {
                return false;
            }
            // Example: "1,234.50" becomes "1234.50" and parses to 1234.50.
            value = value.Replace(",", "");
            decimal val = 0m;
            if (decimal.TryParse(value, out val))
            {
                deciamlValue = val;
                return true;
            }
            return false;
        }	
        /// <summary>
        /// 格式化输出
        /// </summary>
        /// <param name="deciamlValue"></param>
        /// <param name="precision"></param>
        /// <returns></returns>
        public static string GetFormatValue(decimal deciamlValue,int precision)
        {
            string formatValue = string.Empty;
            if (precision == -1)
            {
                // Example: 12.50 gives "12.5"; zero gives an empty string, which is turned into
                // "0" below.
                formatValue = deciamlValue.ToString("#.##########");
                formatValue = GetReallyPrecisionString(formatValue);
            }
            else
            {
                // Example: precision 2 turns 19.5604424999 into "19.56".
                formatValue = string.Format("{0:F" + precision + "}", deciamlValue);
            }
            return formatValue;
        }
        /// <summary>
        /// 格式化数量精度后，去掉末尾为0，补上0的问题
        /// </summary>
        /// <param name="strvalue"></param>
        /// <returns></returns>
        private static string GetReallyPrecisionString(string strvalue)
        {
            if (strvalue.Length == 0)
            {
                return "0";
            }
            return strvalue;
        }
    }
}
