/*
 * Converts DateTime values into Unix millisecond timestamps and into fixed text that does not
 * depend on culture, including KSQL timestamp literals. Also offers helpers for the bounds of a
 * day and for checking whether a date is valid.
 */
using System;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 时间格式工具
    /// </summary>
    public static class DateTimeFormatUtils
    {
        /// <summary>
        /// The epoch has UTC kind, so subtracting it from another UTC value needs no time zone
        /// shift.
        /// </summary>
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// 当前时间距1970-01-01 00:00:00 UTC的毫秒数
        /// </summary>
        public static long CurrentTimeMillis()
        {
            // The cast truncates, so any fraction of a millisecond is dropped.
            return (long)(DateTime.UtcNow - UnixEpoch).TotalMilliseconds;
        }

        /// <summary>
        /// 时间戳：该时间距1970-01-01 00:00:00 UTC的毫秒数（本地时间先转成UTC）
        /// </summary>
        public static long GetTimestamp(DateTime time)
        {
            // ToUniversalTime treats Unspecified and Local values as local time and leaves UTC
            // values unchanged. For example, a UTC time one day after the epoch gives 86,400,000.
            return (long)(time.ToUniversalTime() - UnixEpoch).TotalMilliseconds;
        }

        /// <summary>
        /// 日期文本 yyyy-MM-dd
        /// </summary>
        public static string ToString(DateTime value)
        {
            return ToString(value, "yyyy-MM-dd");
        }

        /// <summary>
        /// 按格式串（.NET日期格式，如yyyy-MM-dd）转成文本
        /// </summary>
        public static string ToString(DateTime value, string format)
        {
            // The invariant culture keeps separators and digits fixed whatever the thread's
            // culture is.
            return value.ToString(format, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// KSQL的时间常量文本：{ts'yyyy-MM-dd HH:mm:ss'}
        /// </summary>
        public static string ToKSQlFormat(this DateTime value)
        {
            // Milliseconds are dropped, and the hours use the 24-hour clock. For example,
            // 2:05:09.700 PM gives {ts'…14:05:09'}.
            return "{ts'" + value.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "'}";
        }

        /// <summary>
        /// KSQL的时间常量文本；null为NULL
        /// </summary>
        public static string ToKSQlFormat(this DateTime? value)
        {
            return value.HasValue ? ToKSQlFormat(value.Value) : "NULL";
        }

        /// <summary>
        /// 当天的开始：00:00:00
        /// </summary>
        public static DateTime BeginDateTimeOfDay(this DateTime value)
        {
            // Date keeps the value's Kind and sets the time to midnight.
            return value.Date;
        }

        /// <summary>
        /// 当天的结束：23:59:59
        /// </summary>
        public static DateTime EndDateTimeOfDay(this DateTime value)
        {
            // Midnight of the next day minus one second gives 23:59:59 with no fraction. A time
            // such as 23:59:59.5 is therefore later than this value.
            return value.Date.AddDays(1).AddSeconds(-1);
        }

        /// <summary>
        /// 是否有效日期：晚于1900-01-01（1900-01-01是解析失败时的缺省值，更早的日期和MinValue也无效）
        /// </summary>
        public static bool IsValidDate(this DateTime date)
        {
            // The comparison ignores Kind, and 1900-01-01 00:00 itself is not valid.
            return date > new DateTime(1900, 1, 1);
        }
    }
}
