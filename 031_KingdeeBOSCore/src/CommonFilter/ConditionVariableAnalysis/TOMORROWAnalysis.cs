/*
 * Builds a filter for tomorrow. The range runs from the midnight one day ahead to the midnight two
 * days ahead, e.g. now 2024-05-15 gives [05-16, 05-17). Long-date fields convert both midnights to
 * system time. The operator must be BETWEEN.
 */
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis
{
    public class TOMORROWAnalysis : AbstractVariableAnalysisPlugin
    {
        public override string GetVariableFilter(ConditionVariableContext ctx)
        {
            var fnc = new DateTimeFunctions(ctx.Context, ctx.NowTime);
            // Only long-date fields are shifted into system time.
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.GetSystemDate(1), fnc.GetSystemDate(2));
            }
            else
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.GetDate(1), fnc.GetDate(2));
            }
        }

        public override string GetScriptFilter(ConditionVariableContext ctx)
        {
            // Script variant through DateTimeScriptFunctions.
            var fnc = new DateTimeScriptFunctions(ctx.Context, ctx.NowTime);
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.GetSystemDate(1), fnc.GetSystemDate(2));
            }
            else
            {
                return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.GetDate(1), fnc.GetDate(2));
            }
        }
    }
}
