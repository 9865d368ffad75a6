/*
 * Builds a date-bounded condition for a filter row from two adjacent dates: the one for
 * ctx.ConstantValue as the lower bound and the one for ctx.ConstantValue + 1 as the upper.
 * GetVariableFilter builds it with DateTimeFunctions and GetScriptFilter with
 * DateTimeScriptFunctions.
 */
namespace Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis
{
    public class TODAYINAnalysis: AbstractVariableAnalysisPlugin
    {
        public override string GetVariableFilter(ConditionVariableContext ctx)
        {
            #region 带时间字段，比较符，Dec/2021/31

            DateTimeFunctions dtScriptFunc = new DateTimeFunctions(ctx.Context, ctx.NowTime);
            // Long-date fields, as TimeZoneUtils judges them, take both bounds from GetSystemDate
            // and other fields from GetDate. For example, a ConstantValue of 2 passes the dates
            // for 2 and 3.
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {
                return dtScriptFunc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, dtScriptFunc.GetSystemDate(ctx.ConstantValue), dtScriptFunc.GetSystemDate(ctx.ConstantValue + 1));
            }
            else
            {
                return dtScriptFunc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, dtScriptFunc.GetDate(ctx.ConstantValue), dtScriptFunc.GetDate(ctx.ConstantValue + 1));
            }
            #endregion
        }

        public override string GetScriptFilter(ConditionVariableContext ctx)
        {
            #region 带时间字段，比较符，Dec/2021/31

            // The branching is the same as in GetVariableFilter, but DateTimeScriptFunctions
            // produces the string, so the result is in its script form.
            DateTimeScriptFunctions dtScriptFunc = new DateTimeScriptFunctions(ctx.Context, ctx.NowTime);
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {
                return dtScriptFunc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, dtScriptFunc.GetSystemDate(ctx.ConstantValue), dtScriptFunc.GetSystemDate(ctx.ConstantValue + 1));
            }
            else
            {
                return dtScriptFunc.GetCompareDateTimeString(ctx.FieldName, ctx.Operater, dtScriptFunc.GetDate(ctx.ConstantValue), dtScriptFunc.GetDate(ctx.ConstantValue + 1));
            }
            #endregion
        }

    }
}
