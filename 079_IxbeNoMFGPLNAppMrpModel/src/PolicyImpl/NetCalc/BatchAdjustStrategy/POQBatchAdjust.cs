/*
 * Applies period-order-quantity sizing. It reuses the LFL quantity calculation and changes only
 * how the minimum-lot test groups demand. Instead of matching one demand date, it sums BaseFirmQty
 * over main demand rows of the same supply material whose owning demand dates fall in one
 * order-interval window. GetMrpNetDemandContextByScope builds windows from the earliest remaining
 * demand date, takes each window end from GetDateTimeScopeByMaterial, and drops earlier windows
 * one at a time. It returns the window that contains the planned order's demand date.
 * GetDateTimeScopeByMaterial derives that end from the material's order interval in working days,
 * weeks or months.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using static IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.BatchAdjustStrategy.LFLBatchAdjust;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.BatchAdjustStrategy
{
    /// <summary>
    /// POQ批量调整
    /// </summary>
    public class POQBatchAdjust : LFLBatchAdjust
    {
        /// <summary>
        /// 判断计划订单是否需要MoqAdjust调整
        /// </summary>
        /// <param name="planOrderDataView"></param>
        /// <returns></returns>
        protected override bool IsNeedMOQAdjust(MrpPlanOrderBillView planOrderDataView)
        {
            bool needMoqAdjust = false;

            long supplyMaterialId = planOrderDataView.SupplyMaterialId_Id;
            decimal baseFirmQty = decimal.Zero;
            decimal baseSupplyQty = decimal.Zero;

            // An empty result gives a total of 0, which takes the minimum-lot branch whenever
            // MinPoQty is not negative.
            var mrpNetDemandContextList = this.GetMrpNetDemandContextByScope(planOrderDataView);
            foreach (var m in mrpNetDemandContextList)
            {
                baseFirmQty = decimal.Zero;
                baseFirmQty = Convert.ToDecimal(m.MrpPlanOrder["BaseFirmQty"]);
                baseSupplyQty += baseFirmQty;
            }

            //#依POQ批量方式调整计划订单时，若需求行BaseFirmQty合计小于最小批量，则该计划订单转为满足最小批量的数量， 依增量进行凑整
            if (baseSupplyQty <= this.MinPoQty)
            {
                needMoqAdjust = true;
            }

            return needMoqAdjust;
        }

        /// <summary>
        /// 获取时间范围内的需求当前行物料合并的时间
        /// </summary>
        /// <param name="planOrderDataView"></param>
        /// <returns></returns>
        protected virtual List<MrpNetDemandContext> GetMrpNetDemandContextByScope(MrpPlanOrderBillView planOrderDataView)
        {
            long supplyMaterialId = planOrderDataView.SupplyMaterialId_Id;
            List<MrpNetDemandContext> result = new List<MrpNetDemandContext>();

            // Only main demand rows of the same supply material take part; the loop below consumes
            // this list window by window.
            List<MrpNetDemandContext> mrpDemandContextListToHandle = this.MrpDemandDimContext.MrpDemandContextRows.SelectMany(p => p.MrpNetDemandContextList)
                .Where(p => p.IsMainDemand && Convert.ToInt64(p.MrpPlanOrder["SupplyMaterialId_Id"]) == supplyMaterialId).ToList();
            //没找到子需求  直接返回
            if (ListUtils.IsEmpty(mrpDemandContextListToHandle))
            {
                // Returns an empty list rather than null, so the caller's loop simply runs zero
                // times.
                return result;
            }

            DateTime? supplyDateTime = planOrderDataView.DemandDate;

            var mrpSameMaterialDemandContextList = new List<MrpNetDemandContext>();

            //独立需求日期取最前面的需求行的独立需求日期为FileDate
            var materialView = (MrpCalcBillView.MaterialData)MrpGlobalDataContext.MaterialDataObject(planOrderDataView.MaterialId_Id);
            // Each pass starts the window at the earliest remaining demand date. Example: demands
            // fall on the 1st, 3rd and 12th and the order is dated the 12th. If the window from
            // the 1st ends before the 12th, the 1st and 3rd are removed, and the next pass starts
            // at the 12th and returns that window.
            while (mrpDemandContextListToHandle.Count > 0)
            {
                var minDemandDate = mrpDemandContextListToHandle.Min(o => ((MrpCalcBillView.DemandData)o.OwnerDemandContext.DemandDataEntity).DemandDate);
                //获取时间范围
                DateTime? maxDate = GetDateTimeScopeByMaterial(materialView, minDemandDate);

                //找出符合范围的所有需求
                mrpSameMaterialDemandContextList = new List<MrpNetDemandContext>();
                foreach (var i in mrpDemandContextListToHandle)
                {
                    DateTime? demandDate = ((MrpCalcBillView.DemandData)i.OwnerDemandContext.DemandDataEntity).DemandDate;
                    if (minDemandDate <= demandDate && demandDate <= maxDate)
                    {
                        mrpSameMaterialDemandContextList.Add(i);
                    }
                }

                // If the order's date falls in no window, the loop ends once the list is empty and
                // result stays empty.
                if (minDemandDate <= supplyDateTime && supplyDateTime <= maxDate)
                {
                    result = mrpSameMaterialDemandContextList;
                    break;
                }
                else
                {
                    // Rows of the processed window are removed by matching GetHashCode values,
                    // iterating from the end so that RemoveAt does not shift indices still to be
                    // visited.
                    HashSet<int> hsKeys = new HashSet<int>();
                    mrpSameMaterialDemandContextList.ForEach(i => hsKeys.Add(i.GetHashCode()));
                    //从列表里移除掉.
                    for (int ni = mrpDemandContextListToHandle.Count - 1; ni >= 0; ni--)
                    {
                        var bomNetDemandContext = mrpDemandContextListToHandle[ni];
                        int bomNetDemandContexthashCode = bomNetDemandContext.GetHashCode();
                        if (hsKeys.Contains(bomNetDemandContexthashCode))
                        {
                            mrpDemandContextListToHandle.RemoveAt(ni);
                        }
                    }
                }
            }
            return result;
        }

        protected DateTime? GetDateTimeScopeByMaterial(MrpCalcBillView.MaterialData materialRowView, DateTime? MinDate)
        {
            DateTime dtDate = default(DateTime);
            // MinDate.Value throws when MinDate is null.
            dtDate = MinDate.Value;
            DateTime? dtEndDate = default(DateTime?);
            // The material's work calendar is used only by the day-based branch.
            var  calendarCacheObject = MFGCalendarHelperUtil.LoadCalendarCacheObject(this.Context, materialRowView.WorkCalId, false);

            //需求计算末端固定天数
            var intervalTime = (long)materialRowView.OrderIntervalTime;
            // A zero interval makes the window a single point: start and end are both MinDate.
            if (intervalTime == 0)
            {
                return MinDate;
            }
            if (materialRowView.OrderIntervalTimeType == Enu_OrderIntervalTimeUnit.KdDay.ToString("D"))
            {
                // Day intervals count working days on the calendar, so an interval of 1 passes
                // offset 0.
                dtEndDate = calendarCacheObject.GetWorkDate(MinDate, intervalTime - 1, false);
            }
            else if (materialRowView.OrderIntervalTimeType == Enu_OrderIntervalTimeUnit.KdWeek.ToString("D"))
            {
                //将dt转换成上周六 本来可以是下周六的
                int dayOfWeek = dtDate.DayOfWeekMFG();
                // Week intervals step back by DayOfWeekMFG days and then add intervalTime weeks;
                // for example, interval 2 ends 14 days after that anchor.
                var dateTimeLastSaturday = dtDate.AddDays(-dayOfWeek);
                dtEndDate = dateTimeLastSaturday.AddDays((intervalTime) * 7);
            }
            else
            {
                //先转换为当月的最后一天
                DateTime firstDayOfMonth = dtDate.AddDays(1 - dtDate.Day);
                // Any other interval type is treated as months. The end is the last day of the
                // month intervalTime - 1 months after MinDate's month, so the 15th of a month with
                // interval 2 gives the last day of the following month.
                DateTime firstDayOfNextMonth = firstDayOfMonth.AddMonths(1);
                //MinDate 所在月 再加间隔时间  
                dtEndDate = firstDayOfNextMonth.AddMonths((int)intervalTime-1).AddDays(-1);
            }
            return dtEndDate;
        }
    }
}
