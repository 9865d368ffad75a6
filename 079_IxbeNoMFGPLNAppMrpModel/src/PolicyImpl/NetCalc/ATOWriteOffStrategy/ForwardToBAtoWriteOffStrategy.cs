/*
 * Sets each non-forecast demand's window from ForwardDays before to BackwardDays after its demand
 * date. For a forecast, it returns every related demand whose window half contains the forecast,
 * not just the nearest one. Unlike the backward-first strategy, demands matched on the earlier
 * half, from ForwardDate to the demand date, come first in the result, followed by those matched
 * on the later half. Dates are read back from the data entity, so InitWriteOffDateInfo must have
 * run for the rows being matched.
 */
using Kingdee.BOS;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.WriteOff.WriteOffArgs;
using System;
using System.Collections.Generic;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.ATOWriteOffStrategy
{
    /// <summary>
    /// 向前再向后扩展天数
    /// </summary>
    public class ForwardToBAtoWriteOffStrategy : AbstractAtoWriteOffStrategy
    {
        public ForwardToBAtoWriteOffStrategy(WriteOffArg writeoffArg, IExtendServiceProvider serviceProvider) : base(writeoffArg, serviceProvider)
        {
        }
        protected override void InitWriteOffDateInfo(List<DemandData> lstWtriteOffDemand)
        {
           
            foreach (DemandData needwriteOffRowInfos in lstWtriteOffDemand)
            {
                if (!needwriteOffRowInfos.RelationFormId_Id.EqualsIgnoreCase("PLN_FORECAST"))
                {
                    // Demand date 10th, ForwardDays 4, BackwardDays 1 gives a window from the 6th
                    // to the 11th.
                    needwriteOffRowInfos.DataEntity["ForwardDate"] = needwriteOffRowInfos.DemandDate.Value.AddDays(-WriteOffArg.ForwardDays);
                    needwriteOffRowInfos.DataEntity["BackwardDate"] = needwriteOffRowInfos.DemandDate.Value.AddDays(WriteOffArg.BackwardDays);
                }

            }
           
        }
        protected override List<DemandData> GetMatchDemandByForecast(DemandData forecastDemand, List<DemandData> lstWtriteOffDemand)
        {
            List<DemandData> madedList = new List<DemandData>();
            List<DemandData> fUnitList = new List<DemandData>();
            List<DemandData> bUnitList = new List<DemandData>();
            // Each group keeps ascending demand-date order from this sort.
            List<DemandData> demandList = lstWtriteOffDemand.OrderBy(p => p.DemandDate).ToList();
            foreach (DemandData demandData in demandList)
            {
                // The key pairs the forecast's demand org with this demand's, for example 100_200,
                // and must be in RelationKeys.
                string key = string.Format("{0}_{1}", forecastDemand.DemandOrgId_Id, demandData.DemandOrgId_Id);
                if (WriteOffArg.RelationKeys.Contains(key))
                {
                    /*
                    所有满足区间包含预测日期的需求,而不是最近一个
                    */
                    DateTime fDate = demandData.DataEntity.GetDynamicValue("ForwardDate", new DateTime());
                    DateTime bDate = demandData.DataEntity.GetDynamicValue("BackwardDate", new DateTime());

                    bool iscontains = IsDateScopMatch(forecastDemand, fDate, demandData.DemandDate.Value);
                    if (iscontains)
                    {
                        // Despite the list names, the earlier-half match goes to bUnitList, which
                        // is added first below.
                        bUnitList.Add(demandData);
                    }

                    bool iscontains2 = IsDateScopMatch(forecastDemand, demandData.DemandDate.Value,bDate);
                    // A demand matching both halves is added to both lists and occurs twice in the
                    // result.
                    if (iscontains2) { 
                        fUnitList.Add(demandData);
                    }


                }


            }
            if (!ListUtils.IsEmpty(bUnitList))
            {
                madedList.AddRange(bUnitList);
            }
            if (!ListUtils.IsEmpty(fUnitList))
            {
                madedList.AddRange(fUnitList);
            }
            return madedList;
        }
    }
}
