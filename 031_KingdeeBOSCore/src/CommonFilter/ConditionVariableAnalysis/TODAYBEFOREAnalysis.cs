/*
 * Builds a filter for past days. The number of days is read from ConstantValue. Zero selects today
 * alone. Any other N selects the N days before today, with today excluded. Bounds are day offsets
 * from the truncated base date. Long-date fields convert each midnight to system time.
 */
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis
{
    public class TODAYBEFOREAnalysis : AbstractVariableAnalysisPlugin
    {
        public override string GetVariableFilter(ConditionVariableContext ctx)
        {
            var fnc = new DateTimeFunctions(ctx.Context, ctx.NowTime);
            // With N = 0 the range is [today, tomorrow), the same as TODAY.
            if (ctx.ConstantValue == 0)
            {
                if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
                {
                    return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.GetSystemDate(0), fnc.GetSystemDate(1));
                }
                else
                {
                    return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.GetDate(0), fnc.GetDate(1));
                }
            }
            else
            {
                // Example: N = 3 on 2024-05-15 gives [05-12, 05-15), covering the 12th, 13th and
                // 14th.
                if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
                {
                    return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.GetSystemDate(-ctx.ConstantValue), fnc.GetSystemDate(0));
                }
                else
                {
                    // Negating ConstantValue turns the count into a backward day offset for
                    // GetDate.
                    return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.GetDate(-ctx.ConstantValue), fnc.GetDate(0));
                }
            }
        }

        public override string GetScriptFilter(ConditionVariableContext ctx)
        {
            // Script variant, the same ranges written as quoted strings.
            var fnc = new DateTimeScriptFunctions(ctx.Context, ctx.NowTime);
            if (ctx.ConstantValue == 0)
            {
                if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
                {
                    return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.GetSystemDate(0), fnc.GetSystemDate(1));
                }
                else
                {
                    return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.GetDate(0), fnc.GetDate(1));
                }
            }
            else
            {
                if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
                {
                    return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.GetSystemDate(-ctx.ConstantValue), fnc.GetSystemDate(0));
                }
                else
                {
                    return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.GetDate(-ctx.ConstantValue), fnc.GetDate(0));
                }
            }
        }
    }
}
