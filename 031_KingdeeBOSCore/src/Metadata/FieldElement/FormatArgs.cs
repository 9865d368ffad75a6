/*
 * Formatting options for field values: a culture, plus, for numbers, the decimal digits and
 * currency output.
 */
using System.Globalization;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 字段值格式化参数：按哪个区域（数字、日期格式）格式化
    /// </summary>
    public class FormatArgs
    {
        public FormatArgs(CultureInfo region)
        {
            // A null region falls back to the culture that is current at construction time, so
            // Region is never null.
            this.Region = region ?? CultureInfo.CurrentCulture;
        }

        public CultureInfo Region { get; private set; }
    }

    /// <summary>
    /// 数值格式化参数：精度，及金额、单价的货币符号
    /// </summary>
    public class NumberFormatArgs : FormatArgs
    {
        public NumberFormatArgs(CultureInfo region, int scale)
            : base(region)
        {
            // Only the digits come from the constructor; IsCurrency starts false and
            // CurrencySymbol null until they are set.
            this.Digits = scale;
        }

        /// <summary>小数位数</summary>
        public int Digits { get; set; }

        /// <summary>是否按货币格式输出</summary>
        public bool IsCurrency { get; set; }

        /// <summary>货币符号</summary>
        public string CurrencySymbol { get; set; }
    }
}
