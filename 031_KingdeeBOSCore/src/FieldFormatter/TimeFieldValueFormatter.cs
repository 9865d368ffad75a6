/*
 * Shows time fields as 24-hour hours, minutes and seconds, so a value of 2:05:09 PM displays as
 * "14:05:09".
 */
using System;
using Kingdee.BOS;

namespace Kingdee.BOS.Core.FieldFormatter
{
    /// <summary>
    /// 时间字段值格式化
    /// </summary>
    public class TimeFieldValueFormatter : DateFieldValueFormatter
    {
        /// <summary>
        /// 格式化展示日期
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public override string GetFormatDisplayValue(DateTime value)
        {
            return value.ToString("HH:mm:ss");
        }
    }
}
