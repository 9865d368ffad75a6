/*
 * Builds a spreadsheet-style currency format string from a currency symbol, a decimal count and a
 * red-negative option. GetCurrencyFormat first builds a positive pattern, or a positive;negative
 * pattern, and widens it with decimal zeros. It then prefixes every section with the symbol. A
 * symbol other than "$" first goes through GetCultureName and CultureNameToId to get the id placed
 * in a [$symbol-id] token.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using Kingdee.BOS.SyveDor.Pivot;

namespace Kingdee.BOS.SyveDor.Pivot
{
    /// <summary>
    /// 货币样式类
    /// </summary>
    public class PivotCurrencyCellType : PivotBaseCellType
    {
        #region  属性
        /// <summary>
        /// 货币符号
        /// </summary>
        [DefaultValue("")]
        public string CurrencySymbol { get; set; }
        /// <summary>
        /// 小数位数
        /// </summary>
        [DefaultValue(2)]
        public int DecimalPlaces { get; set; }
        /// <summary>
        /// 是否显示负数红色
        /// </summary>
        [DefaultValue(false)]
        public bool NegativeRed { get; set; }
        /// <summary>
        /// 负数显示格式
        /// </summary>
        [DefaultValue("")]
        public string NegativeFormat { get; set; }
        #endregion

        #region  方法
        /// <summary>
        /// Example: with NegativeRed true, a NegativeFormat other than three spaces, two decimals
        /// and "$", the pattern goes from "#,##0;[Red]-#,##0" to "#,##0.00;[Red]-#,##0.00". It
        /// returns "$#,##0.00;[Red]$-#,##0.00".
        /// </summary>
        public string GetCurrencyFormat()
        {
            string format = "#,##0";
            if (this.NegativeRed)
            {
                // Exactly three spaces gives a red negative section without a minus sign. Any
                // other value, including empty or null, keeps the minus.
                if (NegativeFormat == "   ")
                    format = "#,##0;[Red]#,##0";
                else
                    format = "#,##0;[Red]-#,##0";
            }
            string sign = this.CurrencySymbol;
            if (this.DecimalPlaces > 0)
            {
                string str = "";
                for (int i = 0; i < this.DecimalPlaces; i++)
                {
                    str = str + '0';
                }
                // Each section holds one "#0", so every section gets the same decimal part. Zero
                // or negative DecimalPlaces leaves whole numbers.
                format = Regex.Replace(format, "#0", "#0." + str, RegexOptions.Compiled);
            }
            #region 处理货币
            string[] formatArr = format.Split(';');
            string name = GetCultureName(this.CurrencySymbol);
            string id = CultureNameToId(name);

            // A null, empty or whitespace symbol returns the plain number pattern with no currency
            // token.
            if (string.IsNullOrWhiteSpace(sign))
                return format;

            if (sign == "$")
            {
                format = "";
                string newSign = "$";
                for (int i = 0; i < formatArr.Length; i++)
                {
                    string item = formatArr[i];
                    int pos = item.IndexOf("[Red]");
                    const int Length = 5;
                    // When a section has the "[Red]" tag, the symbol goes after those five
                    // characters so the colour code stays first. For example, "[Red]-#,##0"
                    // becomes "[Red]$-#,##0".
                    if (pos != -1)
                    {
                        string newFormt = item.Substring(0, pos + Length) + newSign + item.Substring(pos + Length);
                        format += newFormt + ";";
                    }
                    else
                    {
                        format += newSign + item + ";";
                    }
                }
            }
            else
            {
                format = "";
                for (int i = 0; i < formatArr.Length; i++)
                {
                    string item = formatArr[i];
                    int pos = item.IndexOf("[Red]");
                    const int Length = 5;
                    if (pos != -1)
                    {
                        string newFormt = item.Substring(0, pos + Length) + "[$" + sign + '-' + id + ']' + item.Substring(pos + Length);
                        format += newFormt + ";";
                    }
                    else
                    {
                        // Example: "¥" maps to "zh-CHS", which matches no case in CultureNameToId,
                        // so the default "804" is used and a section becomes "[$¥-804]#,##0".
                        format += "[$" + sign + '-' + id + ']' + item + ";";
                    }
                }
            }

            // Every section was appended with a trailing ';', so the last one is cut to keep the
            // section count unchanged.
            if (format != "" && format[format.Length - 1] == ';')
            {
                format = format.Substring(0, format.Length - 1);
            }
            return format;
            #endregion
        }

        private static string GetCultureName(string currencySymbol)
        {
            string result = "zh-CHS";

            if (!string.IsNullOrWhiteSpace(currencySymbol))
            {
                if (currencySymbol == "¥")
                    result = "zh-CHS";
                else if (currencySymbol == "$")
                    result = "en-US";
                else if (currencySymbol == "£")
                    result = "en-GB";
                else if (currencySymbol == "₩")
                    result = "ko-kr";

            }
            return result;
        }

        private static string CultureNameToId(string cultureName)
        {
            // Only names equal to a case label change the result. For example, "ko-kr" from "₩"
            // gives "412", while "zh-CHS", "en-US" and "en-GB" fall to the default.
            string result = "804";
            switch (cultureName)
            {
                case "zh-cn":
                    result = "804";
                    break;
                case "ja-jp":
                    result = "411";
                    break;
                case "ko-kr":
                    result = "412";
                    break;
                default:
                    break;
            }

            return result;
        }
        #endregion
    }
}
