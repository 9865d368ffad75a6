/*
 * Converts a decimal to display text under a scale, an optional format string and an optional
 * culture. Convert takes the culture-free path when Region is null, where Scale drives standard N
 * formatting and DispalyFormat or DisplayByReallyPrecision override it. Otherwise it takes the
 * culture path, where FieldFormatterUtil formats with Region and Scale.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Util;
using Region = System.Globalization.CultureInfo;

namespace Kingdee.BOS.Core.FieldFormatter
{
    public class DecimalDispalyConvertor
    {
        public int Scale { get; set; }
        public string DispalyFormat { get; set; }

        public bool DisplayByReallyPrecision { get; set; }

        public Region Region { get; set; }

        public DecimalDispalyConvertor()
        {
            // The default scale is ten decimal places, and a null DispalyFormat means no custom
            // format.
            this.Scale = 10;
            this.DisplayByReallyPrecision = false;
            this.DispalyFormat = null;
        }

        public string Convert(decimal decValue)
        {
            if (this.Region == null)
                return this.GetDecimalFormatStringForNotRegion(decValue);
            else
                return this.GetDecimalFormatStringForRegion(decValue);
        }

        private string GetDecimalFormatStringForNotRegion(decimal decValue)
        {
            var extDecimalFormatString = "{0:N10}";
            // A positive Scale builds a standard N format, e.g. Scale 2 renders 1234.5 as 1,234.50
            // with the current culture's separators; a zero or negative Scale skips it and runs
            // FieldFormatterUtil.GetNoZeroString on the plain ToString text.
            if (Scale > 0)
                extDecimalFormatString = "{0:N" + Scale + "}";
            else
                extDecimalFormatString = "";

            string decimalDisplay = string.Empty;
            if (!StringUtils.IsEmpty(extDecimalFormatString))
            {
                decimalDisplay = string.Format(extDecimalFormatString, decValue);
            }
            else
            {
                decimalDisplay = FieldFormatterUtil.GetNoZeroString(decValue.ToString());
            }

            //格式化显示格式= 按真实精度展示的格式优先
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.DispalyFormat))
            {
                decimalDisplay = decValue.ToString(this.DispalyFormat);
            }
            //特殊处理：按照真实精度展示数据
            else if (DisplayByReallyPrecision)
            {
                decimalDisplay = FieldFormatterUtil.GetNoZeroString(decValue.ToString());
            }

            return decimalDisplay;
        }

        private string GetDecimalFormatStringForRegion(decimal decVal)
        {
            string decimalDisplay;
            if (Region != null)
            {
                NumberFormatArgs decimalFormatArgs = new NumberFormatArgs(Region, this.Scale);
                decimalDisplay = FieldFormatterUtil.GetDecimalFormatString(decVal, decimalFormatArgs);
            }
            else
            {
                decimalDisplay = decVal.ToString();
            }

            //特殊处理：按照真实精度展示数据
            if (this.DisplayByReallyPrecision)
            {
                decimalDisplay = FieldFormatterUtil.GetNoZeroString(decimalDisplay);
            }

            return decimalDisplay;
        }
    }
}
