/*
 * Builds a filter for the current week. GetWeek(0) returns the start of the week containing now,
 * Monday or Sunday depending on the system parameter, and the following week start as an exclusive
 * end. Long-date fields have both bounds converted to system time. The pair must be used with
 * BETWEEN.
 */
using Kingdee.BOS.Core.Enums;

namespace Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis
{
    public class THISWEEKAnalysis : AbstractVariableAnalysisPlugin
    {
        public override string GetVariableFilter(ConditionVariableContext ctx)
        {
            var fnc = new DateTimeFunctions(ctx.Context, ctx.NowTime);
            // The week-start parameter is read through the context on this call.
            var thisweek = fnc.GetWeek(0);
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.ToSystemDate(thisweek.Item1), fnc.ToSystemDate(thisweek.Item2));
            }
            else
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, thisweek.Item1, thisweek.Item2);
            }
        }

        public override string GetScriptFilter(ConditionVariableContext ctx)
        {
            // Script variant through DateTimeScriptFunctions.
            var fnc = new DateTimeScriptFunctions(ctx.Context, ctx.NowTime);
            var thisweek = fnc.GetWeek(0);
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.ToSystemDate(thisweek.Item1), fnc.ToSystemDate(thisweek.Item2));
            }
            else
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, thisweek.Item1, thisweek.Item2);
            }
        }
    }
}
