/*
 * Reuses all of the parent's date arithmetic but writes BETWEEN ranges as quoted strings for
 * script filters instead of timestamp escapes.
 */
using System;

namespace Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis
{
    public class DateTimeScriptFunctions : DateTimeFunctions
    {
        public DateTimeScriptFunctions(Context ctx, DateTime? now = null) : base(ctx, now) { }

        /// <summary>
        /// 获取脚本的Between的日期/时间过滤表达式
        /// </summary>
        /// <param name="field"></param>
        /// <param name="minDateTime"></param>
        /// <param name="maxDateTime"></param>
        /// <returns></returns>
        public override string GetBetweenTimeString(string field, DateTime minDateTime, DateTime maxDateTime)
        {
            // Still half-open, e.g. (F1>= '2024-5-6 00:00:00' and F1<'2024-5-13 00:00:00').
            return "(" + field + ">= '" + GetDateTimeStringFormat(minDateTime) + "' and " + field + "<'" + GetDateTimeStringFormat(maxDateTime) + "')";
        }

        public string GetDateTimeStringFormat(DateTime dateTime)
        {
            // Month and day have no zero padding, so 2024-05-06 prints as 2024-5-6.
            return dateTime.ToString("yyyy-M-d HH:mm:ss");
        }
    }
}
