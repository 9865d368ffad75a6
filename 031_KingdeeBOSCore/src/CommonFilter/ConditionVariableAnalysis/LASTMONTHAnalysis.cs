/*
 * Builds a filter for the previous calendar month. GetMonth(-1) gives the half-open range from the
 * first of last month to the first of the current month, e.g. now 2024-03-15 gives [2024-02-01,
 * 2024-03-01). Long-date fields have both bounds converted to system time first. The range goes
 * through GetCompareDateTimeString, so the operator must be BETWEEN.
 */
using Kingdee.BOS.Core.Enums;

namespace Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis
{
    public class LASTMONTHAnalysis : AbstractVariableAnalysisPlugin
    {
        public override string GetVariableFilter(ConditionVariableContext ctx)
        {
            var fnc = new DateTimeFunctions(ctx.Context, ctx.NowTime);
            var lastMonth = fnc.GetMonth(-1);
            // The field row decides whether the bounds are compared in system time or left in user
            // time.
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.ToSystemDate(lastMonth.Item1), fnc.ToSystemDate(lastMonth.Item2));
            }
            else
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, lastMonth.Item1, lastMonth.Item2);
            }
        }

        public override string GetScriptFilter(ConditionVariableContext ctx)
        {
            // The script variant differs only in using DateTimeScriptFunctions, which writes
            // quoted date strings.
            var fnc = new DateTimeScriptFunctions(ctx.Context, ctx.NowTime);
            var lastMonth = fnc.GetMonth(-1);
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.ToSystemDate(lastMonth.Item1), fnc.ToSystemDate(lastMonth.Item2));
            }
            else
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, lastMonth.Item1, lastMonth.Item2);
            }
        }
    }
}
