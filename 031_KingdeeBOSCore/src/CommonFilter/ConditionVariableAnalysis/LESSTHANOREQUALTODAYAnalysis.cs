/*
 * Builds an "up to the end of today" filter from the filter's own operator and a single bound of
 * today 23:59:59. The bound comes from tomorrow's midnight minus one second. For long-date fields
 * the midnight is converted to system time before the second is removed. The result is field,
 * operator and timestamp joined with no spaces.
 */
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Enums;

namespace Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis
{
    public class LESSTHANOREQUALTODAYAnalysis : AbstractVariableAnalysisPlugin
    {
        public override string GetVariableFilter(ConditionVariableContext ctx)
        {
            DateTimeFunctions fnc = new DateTimeFunctions(ctx.Context, ctx.NowTime);
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {
                // Example: now 2024-05-15 with operator <= gives F1<={ts'2024-05-15 23:59:59'}
                // before any time-zone shift.
                return fnc.GetUnaryString(ctx.FieldName, ctx.Operater, fnc.GetSystemDate(1).AddSeconds(-1));
            }
            else
            {
                // Date-only fields keep the bound in user time.
                return fnc.GetUnaryString(ctx.FieldName, ctx.Operater, fnc.GetDate(1).AddSeconds(-1));
            }
        }

        public override string GetScriptFilter(ConditionVariableContext ctx)
        {
            // Script variant; GetUnaryString is not overridden, so it still writes the {ts'...'}
            // form.
            DateTimeScriptFunctions fnc = new DateTimeScriptFunctions(ctx.Context, ctx.NowTime);
            if (TimeZoneUtils.IsLongDateField(ctx.filterRow))
            {
                return fnc.GetUnaryString(ctx.FieldName, ctx.Operater, fnc.GetSystemDate(1).AddSeconds(-1));
            }
            else
            {
                return fnc.GetUnaryString(ctx.FieldName, ctx.Operater, fnc.GetDate(1).AddSeconds(-1));
            }
        }
    }
}
