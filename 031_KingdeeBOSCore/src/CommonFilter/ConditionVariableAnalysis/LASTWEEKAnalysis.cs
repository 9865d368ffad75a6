/*
 * Builds a filter for the previous week. GetWeek(-1) steps back seven days and takes that week's
 * start, which follows the Monday or Sunday setting, up to its exclusive end. Long-date fields
 * have both bounds converted to system time. The pair becomes a half-open BETWEEN expression, so
 * any other operator throws NotSupportedException.
 */
using Kingdee.BOS.Core.Enums;

namespace Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis
{
    public class LASTWEEKAnalysis : AbstractVariableAnalysisPlugin
    {
        public override string GetVariableFilter(ConditionVariableContext ctx)
        {
            var fnc = new DateTimeFunctions(ctx.Context, ctx.NowTime);
            var lastWeek = fnc.GetWeek(-1);
            // Only long-date fields are converted; other date fields use the user-time bounds
            // unchanged.
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.ToSystemDate(lastWeek.Item1), fnc.ToSystemDate(lastWeek.Item2));
            }
            else
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, lastWeek.Item1, lastWeek.Item2);
            }
        }

        public override string GetScriptFilter(ConditionVariableContext ctx)
        {
            // Same range as above, written as quoted strings through DateTimeScriptFunctions.
            var fnc = new DateTimeScriptFunctions(ctx.Context, ctx.NowTime);
            var lastWeek = fnc.GetWeek(-1);
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.ToSystemDate(lastWeek.Item1), fnc.ToSystemDate(lastWeek.Item2));
            }
            else
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, lastWeek.Item1, lastWeek.Item2);
            }
        }
    }
}
