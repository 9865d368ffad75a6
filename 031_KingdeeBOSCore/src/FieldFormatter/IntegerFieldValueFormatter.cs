/*
 * Formats integer fields by showing the whole-number value rather than applying display precision.
 */
using Kingdee.BOS;
using System;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.FieldFormatter
{
    /// <summary>
    /// 整型字段值格式化
    /// </summary>
    public class IntegerFieldValueFormatter : DecimalFieldValueFormatter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IntegerFieldValueFormatter"/> class.
        /// </summary>
        public IntegerFieldValueFormatter()
            : base()
        {
            // Switched on for every instance at construction, before any formatting call.
            this.DisplayByReallyPrecision = true;
        }
        /// <summary>
        /// Tries the get display format value.
        /// </summary>
        /// <param name="formatterContext">The formatter context.</param>
        /// <param name="val">The val.</param>
        /// <returns></returns>
        protected override bool TryGetDisplayFormatValue(FieldValueFormatterContext formatterContext, out object val)
        {
            val = formatterContext.Value;
            if (val == null)
            {
                return false;
            }
            //不参与显示精度控制，显示真实数值
            long longValue = FieldValueFormatterUtils.Convert<long>(val, 0);
            val = longValue.ToString();

            // Returns true for every non-null value, even when the conversion fell back to 0.
            return true;
        }
    }
}
