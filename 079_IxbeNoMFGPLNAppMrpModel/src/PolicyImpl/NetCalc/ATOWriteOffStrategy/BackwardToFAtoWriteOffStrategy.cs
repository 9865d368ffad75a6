/*
 * Sets each non-forecast demand's window from ForwardDays before its demand date to BackwardDays
 * after it. For a given forecast, it then collects the demands whose window halves contain the
 * forecast. Matching reads the ForwardDate and BackwardDate fields written by
 * InitWriteOffDateInfo, so those must be set first, and rows missing them read as
 * DateTime.MinValue. Demands matched on the later half are returned ahead of those matched on the
 * earlier half.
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
    /// 向后再向前扩展天数
    /// </summary>
    public class BackwardToFAtoWriteOffStrategy : AbstractAtoWriteOffStrategy
    {
        public BackwardToFAtoWriteOffStrategy(WriteOffArg writeoffArg, IExtendServiceProvider serviceProvider) : base(writeoffArg, serviceProvider)
        {
        }
        protected override void InitWriteOffDateInfo(List<DemandData> lstWtriteOffDemand)
        {
            foreach (DemandData needwriteOffRowInfos in lstWtriteOffDemand)
            {
                if (!needwriteOffRowInfos.RelationFormId_Id.EqualsIgnoreCase("PLN_FORECAST"))
                { 
                    // Demand date 10th, ForwardDays 2, BackwardDays 3 gives a window from the 8th
                    // to the 13th.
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
            // Sorting by DemandDate keeps each result group in ascending date order.
            List<DemandData> demandList = lstWtriteOffDemand.OrderBy(p => p.DemandDate).ToList();
            foreach (DemandData demandData in demandList)
            {
                // Only demands whose org pair is in RelationKeys are considered; the pair is
                // written as the forecast org id, then the demand org id, for example 100_200.
                string key = string.Format("{0}_{1}", forecastDemand.DemandOrgId_Id, demandData.DemandOrgId_Id);
                if (WriteOffArg.RelationKeys.Contains(key))
                {
                    /*
                    所有满足区间包含预测日期的需求
                    */
                    DateTime fDate = demandData.DataEntity.GetDynamicValue("ForwardDate", new DateTime());
                    DateTime bDate = demandData.DataEntity.GetDynamicValue("BackwardDate", new DateTime());

                    bool iscontains = IsDateScopMatch(forecastDemand, fDate, demandData.DemandDate.Value);
                    if (iscontains)
                    {
                        fUnitList.Add(demandData);
                    }
                    // A demand can pass both checks and then appears in both groups.
                    bool iscontains2 = IsDateScopMatch(forecastDemand, demandData.DemandDate.Value, bDate);
                    if (iscontains2) {
                        bUnitList.Add(demandData);
                    }


                }
            }
            // The later-half group is added first, so those demands lead the returned list.
            if (!ListUtils.IsEmpty(bUnitList)) {
                madedList.AddRange(bUnitList);
            }
            if (!ListUtils.IsEmpty(fUnitList)) { 
                madedList.AddRange(fUnitList);
            }
            return madedList;
        }
    }
}
