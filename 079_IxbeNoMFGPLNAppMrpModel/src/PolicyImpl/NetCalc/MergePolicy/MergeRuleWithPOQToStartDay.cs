/*
 * Groups a material's net demand rows into merge groups, each starting at the earliest unprocessed
 * demand date and covering a date window. OnExecuteDataPolicy runs MergeNetDemandRow and stores
 * the result in MrpNetDemandContextGroupRows. MergeNetDemandRow repeatedly takes the earliest
 * unprocessed demand and gets the window end from GetDateTimeScopeByMaterial. It then adds every
 * unprocessed demand in that window that passes IsPOQDimensionMatch against the starting demand.
 * The IsProcessedByMergePolicy flag on each demand context drives the loop, and it stays set on
 * the DemandDataEntities objects after the run.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using DemandData = IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.DemandData;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.MergePolicy
{
    public class MergeRuleWithPOQToStartDay:MergeRuleWithPOQBase
    {
        protected override bool BeforeExecuteDataPolicy()
        {
            return base.BeforeExecuteDataPolicy();
        }

        /// <summary>
        /// Always assigns a new list, so MrpNetDemandContextGroupRows ends up empty rather than
        /// null when no group is built.
        /// </summary>
        protected override void OnExecuteDataPolicy()
        {
            List<MrpNetDemandContextGroup> responseGroups = new List<MrpNetDemandContextGroup>();
            IEnumerable<MrpNetDemandContextGroup> groups = MergeNetDemandRow();
            if (!ListUtils.IsEmpty(groups)) { responseGroups.AddRange(groups); }
            MrpNetDemandContextGroupRows = responseGroups;
        }

        #region 特殊规则处理
        protected IEnumerable<MrpNetDemandContextGroup> MergeNetDemandRow()
        {
            List<MrpNetDemandContextGroup> netDemandGroups = new List<MrpNetDemandContextGroup>();
            // With no demand rows, an empty list is returned and no flag is changed.
            if (ListUtils.IsEmpty(DemandDataEntities)) { return netDemandGroups; }
            // The list holds the same context objects, so flags set during the loop are seen by
            // later passes and by the caller.
            List<MrpNetDemandContext> lstDemands = DemandDataEntities.ToList();
            // Each pass marks at least the starting demand as processed, so there are at most as
            // many passes as rows.
            while (!ListUtils.IsEmpty(lstDemands) && lstDemands.Any(p => !p.IsProcessedByMergePolicy))
            {
                //将数据分成两个批次：第一批次或未处理的数据，第二批次是已处理的数据
                var demandDict = lstDemands.GroupBy(o => o.IsProcessedByMergePolicy).ToDictionary(o => o.Key);
                // If every row is already processed there is no false key, and the loop stops.
                if (!demandDict.TryGetValue(false, out IGrouping<bool, MrpNetDemandContext> unProcessedGrps)) { break; }
                //1.确定需求最小时间,(参数决定日期范围)
                DateTime? MinDate = unProcessedGrps.Min(o => ((DemandData)o.OwnerDemandContext.DemandDataEntity).DemandDate);
                // Min skips null dates, so MinDate is null only when no unprocessed row has a
                // date; those rows are then left out of every group.
                if (!MinDate.HasValue) { break; }
                // The window is checked inclusively at both ends below, from MinDate up to this
                // value.
                DateTime? MaxDate = GetDateTimeScopeByMaterial(MinDate);
                //2.以最小需求时间查找第一条需求数据
                MrpNetDemandContext minDemand = unProcessedGrps.FirstOrDefault(o => ((DemandData)o.OwnerDemandContext.DemandDataEntity).DemandDate == MinDate);
                if (minDemand == null) { break; }
                // The starting row is marked before the search below, so the
                // !IsProcessedByMergePolicy filter cannot add it a second time.
                minDemand.IsProcessedByMergePolicy = true;
                //3.找到最小时间需求范围内的其它记录，汇总成一组
                List<MrpNetDemandContext> lstNewGrpdemands = new List<MrpNetDemandContext>();
                lstNewGrpdemands.Add(minDemand);
                // For example, with unprocessed dates on day 1, day 3 and day 10 and a window end
                // of day 7, the rows for day 1 and day 3 are candidates here, and day 10 starts
                // the next pass.
                List<MrpNetDemandContext> otherDemands = unProcessedGrps.Where(o => !o.IsProcessedByMergePolicy
                                            && ((DemandData)o.OwnerDemandContext.DemandDataEntity).DemandDate >= MinDate
                                            && ((DemandData)o.OwnerDemandContext.DemandDataEntity).DemandDate <= MaxDate
                                         ).ToList();
                // A row in the window whose dimensions differ from the starting demand stays
                // unprocessed, so a later pass can pick it up.
                foreach (MrpNetDemandContext demand in otherDemands)
                {
                    //维度匹配才合并
                    if (this.IsPOQDimensionMatch(minDemand.MrpPlanOrder, demand.MrpPlanOrder))
                    {
                        demand.IsProcessedByMergePolicy = true;
                        lstNewGrpdemands.Add(demand);
                    }
                }
                //4.构建新的需求合并组
                MrpNetDemandContextGroup demandGrp = new MrpNetDemandContextGroup(this.ExtendServiceProvider);
                demandGrp.FillDemandData(lstNewGrpdemands);
                netDemandGroups.Add(demandGrp);
            }
            //End While
            return netDemandGroups;
        }
        #endregion
    }
}
