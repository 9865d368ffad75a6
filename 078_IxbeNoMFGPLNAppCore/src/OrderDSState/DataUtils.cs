/*
 * Static helpers for the order data policies: two field-value callbacks that copy a source
 * property value onto a target, and a check of the consign system parameter that SODataPolicy uses
 * to decide its business-type filter.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core.OrderDSState
{
    /// <summary>
    /// 通用工具类
    /// </summary>
    public static class DataUtils
    {
        public static object GetEFieldValueCallback(GetFieldValueCallbackParam param)
        {
            object fvalue = null;

            // Targets ending in _Qty take their value from the SupplyFormQtys option variable.
            // With an entry of Supply_Qty mapped to 12.5, a target named Supply_Qty gets 12.5,
            // while a name missing from the variable falls through to the plain copy.
            if (param.TargetProperty.Name.EndsWith("_Qty"))
            {
                Dictionary<string, decimal> supplyQtys;
                if (!param.Options.TryGetVariableValue<Dictionary<string, decimal>>("SupplyFormQtys", out supplyQtys))
                {
                    // Without that variable, the field is cancelled even if a source value exists.
                    param.IsCancel = true;
                    return fvalue;
                }

                decimal dc = 0;
                if (supplyQtys.TryGetValue(param.TargetProperty.Name, out dc))
                {
                    return dc;
                }
            }

            // A missing source property or entity cancels the field and returns null.
            if (param.SourceProperty != null && param.SourceDataEntity != null)
            {
                fvalue = param.SourceProperty.GetValue(param.SourceDataEntity);
            }
            else
            {
                param.IsCancel = true;
            }

            return fvalue;
        }

        public static object GetDFieldValueCallback(GetFieldValueCallbackParam param)
        {
            object fvalue = null;

            // Same copy rule as above, with no _Qty override.
            if (param.SourceProperty != null && param.SourceDataEntity != null)
            {
                fvalue = param.SourceProperty.GetValue(param.SourceDataEntity);
            }
            else
            {
                param.IsCancel = true;
            }

            return fvalue;
        }

        /// <summary>
        /// 是否需要启用委外订单，销售委外订单
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns>True：启用 False：不启用</returns>
        public static bool IsConsign(Context ctx)
        {
            return AppServiceContext.CommonService.GetSystemProfile<bool>(ctx, 0, "MFG_PLNParam", "IsConsign", false);
        }
    }
}
