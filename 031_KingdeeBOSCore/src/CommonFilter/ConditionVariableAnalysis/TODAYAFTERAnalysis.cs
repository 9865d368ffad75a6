/*
 * Builds a filter for the coming days. The number of days is read from ConstantValue. Zero selects
 * today alone. Any other N selects the N days after today, with today excluded. Each range is
 * half-open and built from day offsets. Long-date fields use the System variants so that each
 * midnight is converted to system time.
 */
using Kingdee.BOS.Core.Enums;

namespace Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis
{
    public class TODAYAFTERAnalysis : AbstractVariableAnalysisPlugin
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
                // Example: N = 3 on 2024-05-15 gives [05-16, 05-19), covering the 16th, 17th and
                // 18th.
                if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
                {
                    return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.GetSystemDate(1), fnc.GetSystemDate(ctx.ConstantValue+1));
                }
                else
                {
                    // Offsets are relative to the truncated base date, so the time of day does not
                    // affect the range.
                    return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.GetDate(1), fnc.GetDate(ctx.ConstantValue+1));
                }
            }
        }

        /// <summary>
        /// Script variant, the same ranges written as quoted strings.
        /// </summary>
        public override string GetScriptFilter(ConditionVariableContext ctx)
        {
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
                    return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.GetSystemDate(1), fnc.GetSystemDate(ctx.ConstantValue+1));
                }
                else
                {
                    return fnc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, fnc.GetDate(1), fnc.GetDate(ctx.ConstantValue+1));
                }
            }
        }
    }
}
