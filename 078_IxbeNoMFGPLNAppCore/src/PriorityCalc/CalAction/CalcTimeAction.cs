/*
 * Sets the time factor and weight on the shared option from the days remaining until the demand
 * date. Those days are scored against a time priority table chosen per material, or the option's
 * default time table. Flags and weights are cached per organization, as in the other factor steps.
 */
using System.Linq;
using Kingdee.BOS;
using static Kingdee.BOS.Context;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts;

namespace IxbeNo.MFG.PLN.App.Core.PriorityCalc.CalAction
{
    public class CalcTimeAction : AbstractCalAction
    {
        public CalcTimeAction(Context ctx, PriorityCalcOption option) : base(ctx, option)
        {
        }

        public override void Do()
        {
            base.Do();
            #region 时间优先级
            //方案-是否计算时间压力 参数MFG_PLNParam . IsCalcTimePress --如果为假则该计算因子优先级为0
            Option.TimeFactor = 0;
            // Reset so that a disabled flag, a missing table or an unmatched bracket leaves time
            // contributing zero.
            Option.TimeWeight = 0;
            bool isCalcTimePress = true;
            if (!Option.DctIsCalcTimePress.TryGetValue(Option.OrgId, out isCalcTimePress))
            {
                isCalcTimePress = AppServiceContext.GetMFGService<MFG.Contracts.ICommonService>().GetSystemProfile<bool>(Context, Option.OrgId, "MFG_PLNParam", "IsCalcTimePress");
                Option.DctIsCalcTimePress[Option.OrgId] = isCalcTimePress;

            }
            if (!isCalcTimePress)
                return;
            long tpriorityId = 0;
            DynamicObject materialFactorData;
            if (Option.DctMtrlFactorDatas.TryGetValue(Option.MaterialId, out materialFactorData))
            {
                tpriorityId = materialFactorData.GetDynamicValue<long>("FTIMEFACTORID");
            }
            DynamicObject timePriorityData;
            // Materials without their own time table id fall back to PriorityParamTimePt.
            if (tpriorityId == 0)
                timePriorityData = Option.PriorityParamTimePt;
            else
            {
                Option.DctProprityDatas.TryGetValue(tpriorityId, out timePriorityData);
            }
            if (timePriorityData.IsNullOrEmpty())
                return;

            // Whole days from CurrDate to DemandDate; an overdue demand gives a negative count,
            // which is clamped so it scores as 0 days.
            int days = (Option.DemandDate - Option.CurrDate).Days;//需求时间区间内，按时间积分
            days = days < 0 ? 0 : days;
            // E.g. with starts 0, 7 and 30 and 10 days left, starts 0 and 7 qualify, and the
            // bracket starting at 7 supplies the priority.
            var timeFactor = timePriorityData.GetDynamicValue<DynamicObjectCollection>("Entity").Where(w => w.GetDynamicValue<decimal>("TimeStart") <= days)
                .OrderBy(o => o.GetDynamicValue<decimal>("TimeStart")).LastOrDefault();

            if (timeFactor.IsNullOrEmpty())
                return;

            // The weight is fetched only after a bracket has matched, and it is cached per
            // organization in DctTimeWeight.
            Option.TimeFactor = timeFactor.GetDynamicValue<int>("Priority");
            decimal timeWeightTmp = 0;
            if (Option.DctTimeWeight.TryGetValue(Option.OrgId, out timeWeightTmp))
            {
                Option.TimeWeight = timeWeightTmp;
            }
            else
            {
                Option.TimeWeight = AppServiceContext.GetMFGService<MFG.Contracts.ICommonService>().GetSystemProfile<decimal>(Context, Option.OrgId, "MFG_PLNParam", "TimeWeight");
                Option.DctTimeWeight[Option.OrgId] = Option.TimeWeight;
            }
            #endregion
        }
    }
}
