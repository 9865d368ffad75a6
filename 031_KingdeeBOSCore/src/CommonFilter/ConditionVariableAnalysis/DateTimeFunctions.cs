/*
 * Turns the filter's base time into day, week, month and year ranges and writes them as filter
 * text. The `now` value given to the constructor anchors every overload that takes only an offset.
 * The System variants also pass each bound through ToSystemDate, using the context's time zones.
 * Ranges are half-open pairs of start and exclusive end. GetCompareDateTimeString turns a pair
 * into text through the virtual GetBetweenTimeString, so a subclass can change the output syntax
 * and still reuse all of the date arithmetic.
 */
using System;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis
{
    public class DateTimeFunctions
    {
        /// <summary>
        /// Base time for the offset-only overloads; calling any of them while this is null throws
        /// InvalidOperationException from Nullable.Value.
        /// </summary>
        private DateTime? now;

        /// <summary>
        /// Supplies the time zones for ToSystemDate and the week-start parameter read by GetWeek.
        /// </summary>
        private Context context;

        public DateTimeFunctions(Context ctx, DateTime? now = null)
        {
            this.context = ctx;
            this.now = now;
        }

        /// <summary>
        /// Joins field, operator and timestamp with no spaces, e.g. F1, "&lt;=" and 2024-05-15
        /// 23:59:59 give F1&lt;={ts'2024-05-15 23:59:59'}.
        /// </summary>
        public string GetUnaryString(string field, string operater, DateTime dateTime)
        {
            return field + operater +	GetKSQlFormat(dateTime);
        }

        /// <summary>
        /// 获取Between的日期/时间过滤表达式
        /// </summary>
        /// <param name="field"></param>
        /// <param name="minDateTime"></param>
        /// <param name="maxDateTime"></param>
        /// <returns></returns>
        public virtual string GetBetweenTimeString(string field, DateTime minDateTime, DateTime maxDateTime)
        {
            // Half-open: min is included and max is excluded, so the day range [05-15, 05-16)
            // matches all of 05-15 without needing a 23:59:59 bound.
            return "(" + field + ">=" + GetKSQlFormat(minDateTime) + " and " + field + "<" + GetKSQlFormat(maxDateTime) + ")";
        }
        /// <summary>
        /// 获取With连接符的日期/时间过滤表达式
        /// </summary>
        /// <param name="field"></param>
        /// <param name="operator1"></param>
        /// <param name="datetimes"></param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException"></exception>
        public string GetCompareDateTimeString(string field, string operator1, params DateTime[] datetimes)
        {
            // Upper-casing makes the operator match regardless of case. Only BETWEEN is handled,
            // and it reads the first two datetimes as start and exclusive end, so fewer than two
            // throws IndexOutOfRangeException.
            var op1 = operator1.ToUpperInvariant();
            switch (op1)
            {
                case "BETWEEN":
                    return GetBetweenTimeString(field, datetimes[0], datetimes[1]);
                default:
                    // Any other operator, unary ones included, is rejected here.
                    throw new NotSupportedException();
            }
        }

        public string GetKSQlFormat(DateTime dateTime)
        {
            // Writes an ODBC-style timestamp escape with zero-padded fields, e.g. {ts'2024-05-06
            // 00:00:00'}.
            return "{ts'" + dateTime.ToString("yyyy-MM-dd HH:mm:ss") + "'}";
        }

        public DateTime ToSystemDate(DateTime datetime)
        {
            // Treats the value as the current user's wall-clock time and converts it into the
            // system time zone held by the context.
            return context.CurrentUserTimeZone.ConvertTime(datetime, context.SystemTimeZone);
        }

        public DateTime GetSystemDate(DateTime dateTime, int diff)
        {
            // Truncates to midnight before shifting, so the input's time of day never reaches the
            // result.
            DateTime shiftedDate = dateTime.Date.AddDays(diff);
            return ToSystemDate(shiftedDate);
        }

        public DateTime GetSystemDate(int diff)
        {
            return GetSystemDate(now.Value, diff);
        }

        public DateTime GetDate(DateTime dateTime, int diff)
        {
            // Same day arithmetic as GetSystemDate but with no time-zone conversion.
            return dateTime.Date.AddDays(diff);
        }
        public DateTime GetDate(int diff)
        {
            return GetDate(now.Value, diff);
        }

        public Tuple<DateTime, DateTime> GetSystemWeek(int diff)
        {
            // Week bounds here always start on Sunday, whatever the week-start setting. sysWeekEnd
            // is the next Sunday, used as an exclusive end.
            DateTime day0 = now.Value.Date.AddDays(diff * 7);
            DateTime sysWeekStart, sysWeekEnd;
            // Example: Wednesday 2024-05-15 (DayOfWeek 3) gives start 05-12 and exclusive end
            // 05-19.
            sysWeekStart = day0.AddDays(-(int)day0.DayOfWeek);
            sysWeekEnd = day0.AddDays(7 - (int)day0.DayOfWeek);
            return new Tuple<DateTime, DateTime>(ToSystemDate(sysWeekStart), ToSystemDate(sysWeekEnd));
        }
        public Tuple<DateTime, DateTime> GetWeek(int diff)
        {
            // The week start comes from a system parameter that is read through the context on
            // every call.
            System.Boolean isFirstDayOfWeekIsMonday = Kingdee.BOS.Core.Util.SysParameterUtils.GetFirstDayOfWeekIsMonday(this.context);
            Int32 firstDay = isFirstDayOfWeekIsMonday ? 1 : 0;
            Int32 lastDay = isFirstDayOfWeekIsMonday ? 8 : 7;
            DateTime day0 = now.Value.Date.AddDays(diff * 7);
            Int32 dayOfweek = (Int32)day0.DayOfWeek;
            // With a Monday start, Sunday (DayOfWeek 0) is moved to 7 so that it ends its week
            // instead of starting the next one.
            if (isFirstDayOfWeekIsMonday && dayOfweek == 0)
            {
                dayOfweek = 7;
            }

            DateTime weekStart, weekEnd;
            // Example with a Monday start: Sunday 2024-05-12 gives weekStart = 05-06 and
            // weekEnd = 05-13, which is exclusive.
            weekStart = day0.AddDays(-(dayOfweek - firstDay));
            weekEnd = day0.AddDays(lastDay - dayOfweek);
            return new Tuple<DateTime, DateTime>(weekStart, weekEnd);
        }

        public Tuple<DateTime, DateTime> GetSystemMonth(int diff)
        {
            DateTime day0, sysMonthStart, sysMonthEnd;
            day0 = now.Value.Date.AddMonths(diff);
            // Bounds are built in user time as midnights and only then converted.
            sysMonthStart = new DateTime(day0.Year, day0.Month, 1);
            sysMonthEnd = sysMonthStart.AddMonths(1);
            return new Tuple<DateTime, DateTime>(ToSystemDate(sysMonthStart), ToSystemDate(sysMonthEnd));
        }

        public Tuple<DateTime, DateTime> GetMonth(int diff)
        {
            DateTime day0, monthStart, monthEnd;
            // AddMonths clamps the day, e.g. 2024-01-31 with diff 1 gives 2024-02-29; only year
            // and month are kept, so the range is 02-01 to 03-01.
            day0 = now.Value.Date.AddMonths(diff);
            monthStart = new DateTime(day0.Year, day0.Month, 1);
            monthEnd = monthStart.AddMonths(1);
            return new Tuple<DateTime, DateTime>(monthStart, monthEnd);
        }

        public Tuple<DateTime, DateTime> GetSystemYear(int diff)
        {
            DateTime day0, sysYearStart, sysYearEnd;
            day0 = now.Value.Date.AddYears(diff);
            // Runs from January 1 of the shifted year to January 1 of the year after.
            sysYearStart = new DateTime(day0.Year, 1, 1);
            sysYearEnd = sysYearStart.AddYears(1);
            return new Tuple<DateTime, DateTime>(ToSystemDate(sysYearStart), ToSystemDate(sysYearEnd));
        }

        public ConstantsEnum GetConstantsEnumString(string campareValue)
        {
            // Compares each member's name with the input, exactly and case-sensitively.
            foreach (ConstantsEnum item in GetEnumValues(typeof(ConstantsEnum)))
            {
                if (item.ToString().Equals(campareValue))
                    return item;
            }
            // Raises a business exception with a localized message when no member matches.
            throw new KDBusinessException("", ResManager.LoadKDString("未知的比较类型", "002024030011350", SubSystemType.BOS));  // "未知的比较类型"
        }

        static Object[] GetEnumValues(Type enumType)
        {
            // An enum's members are its static fields, so this collects every member's underlying
            // constant; the caller's foreach unboxes each one back to ConstantsEnum.
            var fields = enumType.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            Object[] values = new Object[fields.Length];
            for (int i = 0; i < fields.Length; i++)
            {
                values[i] = fields[i].GetRawConstantValue();
            }
            return values;
        }
    }
}
