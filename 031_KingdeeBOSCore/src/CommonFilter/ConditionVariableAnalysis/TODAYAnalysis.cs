/*
 * Builds a filter for today alone. The range runs from today's midnight to tomorrow's midnight,
 * half-open, e.g. now 2024-05-15 14:30 gives [05-15, 05-16). Long-date fields have both midnights
 * converted to system time. The operator must be BETWEEN.
 */
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis
{
    public class TODAYAnalysis : AbstractVariableAnalysisPlugin
    {
        public override string GetVariableFilter(ConditionVariableContext ctx)
        {
            var fnc = new DateTimeFunctions(ctx.Context, ctx.NowTime);
            // Long-date fields need both bounds shifted, or the day would be cut at the wrong
            // hours.
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.GetSystemDate(0), fnc.GetSystemDate(1));
            }
            else
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.GetDate(0), fnc.GetDate(1));
            }
        }

        public override string GetScriptFilter(ConditionVariableContext ctx)
        {
            // Script variant through DateTimeScriptFunctions.
            var fnc = new DateTimeScriptFunctions(ctx.Context, ctx.NowTime);
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.GetSystemDate(0), fnc.GetSystemDate(1));
            }
            else
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.GetDate(0), fnc.GetDate(1));
            }
        }
    }
}
