/*
 * Builds a filter for the following week. GetWeek(1) moves seven days ahead and returns that
 * week's start, set by the week-start parameter, and its exclusive end. Long-date fields have both
 * bounds converted to system time. The pair goes through GetCompareDateTimeString, which accepts
 * BETWEEN only.
 */
using Kingdee.BOS.Core.Enums;

namespace Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis
{
    public class NEXTWEEKAnalysis : AbstractVariableAnalysisPlugin
    {
        public override string GetVariableFilter(ConditionVariableContext ctx)
        {
            var fnc = new DateTimeFunctions(ctx.Context, ctx.NowTime);
            // Example with a Sunday start: now Wednesday 2024-05-15 gives [05-19, 05-26).
            var nextWeek = fnc.GetWeek(1);
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.ToSystemDate(nextWeek.Item1), fnc.ToSystemDate(nextWeek.Item2));
            }
            else
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, nextWeek.Item1, nextWeek.Item2);
            }
        }

        public override string GetScriptFilter(ConditionVariableContext ctx)
        {
            // Script variant through DateTimeScriptFunctions, with quoted string bounds.
            var fnc = new DateTimeScriptFunctions(ctx.Context, ctx.NowTime);
            var nextWeek = fnc.GetWeek(1);
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.ToSystemDate(nextWeek.Item1), fnc.ToSystemDate(nextWeek.Item2));
            }
            else
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, nextWeek.Item1, nextWeek.Item2);
            }
        }
    }
}
