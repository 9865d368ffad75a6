
/*
 * Builds date conditions relative to the context's current time. A constant of 0 gives offset 0,
 * and any other constant N gives offset -N. GetVariableFilter uses DateTimeFunctions and
 * GetScriptFilter uses DateTimeScriptFunctions, and both follow the same branches.
 */
namespace Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis
{
    /// <summary>
    /// 获取当前日期day天之前的数据。N天前年月查询（可将参数日期指定为当前日期、N天前）
    /// </summary>
    public class TODAYBEFOREDAYSAFTERAnalysis : AbstractVariableAnalysisPlugin
    {

        /// <summary>
        /// 动态过滤器
        /// </summary>
        /// <param name="ctx">条件变量解析上下文</param>
        /// <returns>动态过滤器</returns>
        public override string GetVariableFilter(ConditionVariableContext ctx)
        {
            // The helper is built from ctx.NowTime, so the reference date comes from the context
            // and is not read from the clock here.
            DateTimeFunctions dateTime = new DateTimeFunctions(ctx.Context, ctx.NowTime);
            if (ctx.ConstantValue == 0)  // 当前日期
            {
                // Fields for which IsLongDateField is true take their date from GetSystemDate, and
                // all others take it from GetDate. The field name and operator pass through
                // unchanged.
                if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
                {
                    return dateTime.GetUnaryString(ctx.FieldName, ctx.Operater, dateTime.GetSystemDate(0));
                }
                return dateTime.GetUnaryString(ctx.FieldName, ctx.Operater, dateTime.GetDate(0));
            }
            else  //N天前
            {
                if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
                {
                    return dateTime.GetUnaryString(ctx.FieldName, ctx.Operater, dateTime.GetSystemDate(-ctx.ConstantValue));
                }
                // For ConstantValue 7 the offset is -7, while a negative constant such as -3 gives
                // +3, a date after the reference date.
                return dateTime.GetUnaryString(ctx.FieldName, ctx.Operater, dateTime.GetDate(-ctx.ConstantValue));
            }
        }

        /// <summary>
        /// 构建决策分析方案过滤条件
        /// </summary>
        /// <param name="ctx">条件变量解析上下文</param>
        /// <returns></returns>
        public override string GetScriptFilter(ConditionVariableContext ctx)
        {
            DateTimeScriptFunctions dateTime = new DateTimeScriptFunctions(ctx.Context, ctx.NowTime);
            // Mirrors GetVariableFilter branch for branch, so a change to the date logic in one
            // method needs the same change here to keep both filters in step.
            if (ctx.ConstantValue == 0)  // 当前日期
            {
                if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
                {
                    return dateTime.GetUnaryString(ctx.FieldName, ctx.Operater, dateTime.GetSystemDate(0));
                }
                return dateTime.GetUnaryString(ctx.FieldName, ctx.Operater, dateTime.GetDate(0));
            }
            else  // N天前
            {
                if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
                {
                    return dateTime.GetUnaryString(ctx.FieldName, ctx.Operater, dateTime.GetSystemDate(-ctx.ConstantValue));
                }
                return dateTime.GetUnaryString(ctx.FieldName, ctx.Operater, dateTime.GetDate(-ctx.ConstantValue));
            }

        }
    }
}
