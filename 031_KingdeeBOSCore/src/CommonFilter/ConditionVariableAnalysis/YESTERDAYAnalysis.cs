/*
 * Builds a filter for yesterday. The range runs from the midnight one day back up to today's
 * midnight, which is excluded, e.g. now 2024-05-15 gives [05-14, 05-15). Long-date fields convert
 * both bounds to system time. The operator must be BETWEEN.
 */
using Kingdee.BOS.Core.Enums;

namespace Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis
{
    public class YESTERDAYAnalysis : AbstractVariableAnalysisPlugin
    {
        public override string GetVariableFilter(ConditionVariableContext ctx)
        {
            var fnc = new DateTimeFunctions(ctx.Context, ctx.NowTime);
            // Long-date fields compare in system time; other fields keep user-time midnights.
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.GetSystemDate(-1), fnc.GetSystemDate(0));
            }
            else
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.GetDate(-1), fnc.GetDate(0));
            }
        }

        public override string GetScriptFilter(ConditionVariableContext ctx)
        {
            // Script variant through DateTimeScriptFunctions.
            var fnc = new DateTimeScriptFunctions(ctx.Context, ctx.NowTime);
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.GetSystemDate(-1), fnc.GetSystemDate(0));
            }
            else
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.GetDate(-1), fnc.GetDate(0));
            }
        }
    }
}
