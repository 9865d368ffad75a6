/*
 * Builds a filter for the next calendar month. GetMonth(1) gives the range from the first of next
 * month to the first of the month after. Long-date fields have both bounds converted to system
 * time. The range goes through GetCompareDateTimeString, so the operator must be BETWEEN.
 */
using Kingdee.BOS.Core.Enums;

namespace Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis
{
    public class NEXTMONTHAnalysis : AbstractVariableAnalysisPlugin
    {
        public override string GetVariableFilter(ConditionVariableContext ctx)
        {
            var fnc = new DateTimeFunctions(ctx.Context, ctx.NowTime);
            // Example: now 2024-01-31 gives [2024-02-01, 2024-03-01) even though AddMonths clamps
            // to 02-29.
            var nextMonth = fnc.GetMonth(1);
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.ToSystemDate(nextMonth.Item1), fnc.ToSystemDate(nextMonth.Item2));
            }
            else
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, nextMonth.Item1, nextMonth.Item2);
            }
        }

        public override string GetScriptFilter(ConditionVariableContext ctx)
        {
            // Script variant, same range written as quoted strings.
            var fnc = new DateTimeScriptFunctions(ctx.Context, ctx.NowTime);
            var nextMonth = fnc.GetMonth(1);
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.ToSystemDate(nextMonth.Item1), fnc.ToSystemDate(nextMonth.Item2));
            }
            else
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, nextMonth.Item1, nextMonth.Item2);
            }
        }
    }
}
