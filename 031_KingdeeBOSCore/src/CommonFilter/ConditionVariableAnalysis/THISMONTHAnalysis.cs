/*
 * Builds a filter for the current calendar month. GetMonth(0) gives the first of this month up to
 * the first of next month, e.g. now 2024-05-15 gives [2024-05-01, 2024-06-01). Long-date fields
 * have both bounds converted to system time. The range becomes a half-open BETWEEN expression, and
 * any other operator throws.
 */
using Kingdee.BOS.Core.Enums;

namespace Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis
{
    public class THISMONTHAnalysis : AbstractVariableAnalysisPlugin
    {
        public override string GetVariableFilter(ConditionVariableContext ctx)
        {
            var fnc = new DateTimeFunctions(ctx.Context, ctx.NowTime);
            var thismonth = fnc.GetMonth(0);
            // Conversion happens only for long-date fields; date-only fields compare in user time.
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.ToSystemDate(thismonth.Item1), fnc.ToSystemDate(thismonth.Item2));
            }
            else
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, thismonth.Item1, thismonth.Item2);
            }
        }

        public override string GetScriptFilter(ConditionVariableContext ctx)
        {
            // Script variant, same range written as quoted strings.
            var fnc = new DateTimeScriptFunctions(ctx.Context, ctx.NowTime);
            var thismonth = fnc.GetMonth(0);
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.ToSystemDate(thismonth.Item1), fnc.ToSystemDate(thismonth.Item2));
            }
            else
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, thismonth.Item1, thismonth.Item2);
            }
        }
    }
}
