/*
 * Applies lot-for-lot sizing. IsNeedMOQAdjust sums BaseFirmQty over all net demand rows in the
 * demand dimension that have the same supply material and demand date. When that total is at or
 * below the minimum lot, the order becomes the minimum lot rounded up to a multiple of the
 * increment; otherwise the order's own firm quantity is rounded up to the increment. The result is
 * rounded to the base unit precision and written to the firm, suggested and order quantities, and
 * then the first sub-head's yield and the supply quantity are recomputed from it.
 */
using System;
using Kingdee.BOS;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using System.Linq;
using IxbeNo.MFG.Contracts.PLN;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.BatchAdjustStrategy
{
    /// <summary>
    /// LFL批量调整
    /// </summary>
    public class LFLBatchAdjust : AbstractBatchAdjust
    {
        /// <summary>
        /// CalcPlanOrderQty
        /// </summary>
        /// <param name="demandContextRow"></param>
        /// <param name="planOrderDataView"></param>
        protected override void CalcPlanOrderQty(MrpNetDemandContext demandContextRow, MrpPlanOrderBillView planOrderDataView)
        {
            decimal planOrderQty = Decimal.Zero;
            //当计划行的物料需求合计量小于最小批量时，此计划行调整到最小批量
            //调整批量策略： 到达最小批量的产量， 将会被增量凑整
            bool needMoqAdjust = this.IsNeedMOQAdjust(planOrderDataView);
            decimal mix;
            if (needMoqAdjust)
            {
                planOrderQty = MinPoQty;
                
                if (IncreaseQty > decimal.Zero)
                {
                    // Example: with MinPoQty 10 and IncreaseQty 4, 10 % 4 = 2, so the quantity
                    // becomes 4 - 2 + 10 = 12; a zero remainder keeps it at 10.
                    mix = planOrderQty % IncreaseQty;

                    if (mix > decimal.Zero)
                    {
                        planOrderQty = IncreaseQty - mix + planOrderQty;
                    }
                }
            }
            else
            {
                //增量凑整
                planOrderQty = planOrderDataView.BaseFirmQty;
                // A firm quantity exactly equal to the minimum lot is kept as is. Otherwise, 13
                // with increment 5 gives Ceiling(2.6) * 5 = 15, and a zero increment leaves the
                // quantity unchanged.
                if (planOrderQty != MinPoQty)
                {
                    planOrderQty = IncreaseQty == Decimal.Zero ? planOrderDataView.BaseFirmQty : Math.Ceiling(planOrderDataView.BaseFirmQty / IncreaseQty) * IncreaseQty;
                }
            }

            // Rounds away from zero to the base unit precision before the value is copied into the
            // three quantity fields.
            planOrderQty = MathUtil.Round(planOrderQty, (int)this.MaterialDataView.BaseUnitID.Precision, RoundMode.AwayFromZero);

            planOrderDataView.BaseFirmQty = planOrderDataView.BaseSugQty = planOrderDataView.BaseOrderQty = planOrderQty;
            // 更新计划订单产出数量
            var doHead = planOrderDataView.PLSubHeadList.FirstOrDefault();
            // Yield is the firm quantity times YieldRate as a percentage, e.g. 15 at 80 gives 12,
            // and the next line rounds it up to the unit precision.
            doHead.BaseYieldQty = planOrderDataView.BaseFirmQty * doHead.YieldRate / 100; //计算产出数量
            doHead.BaseYieldQty = MathUtil.Round(doHead.BaseYieldQty, (int)this.MaterialDataView.BaseUnitID.Precision, RoundMode.Ceiling);
            // Supply is the yield left after this order's own demand quantity, e.g. yield 12 and
            // demand 9 give 3.
            planOrderDataView.BaseSupplyQty = doHead.BaseYieldQty - planOrderDataView.BaseDemandQty;
        }

        /// <summary>
        /// 判断计划订单是否需要MoqAdjust调整
        /// </summary>
        /// <param name="planOrderDataView"></param>
        /// <returns></returns>
        protected virtual bool IsNeedMOQAdjust(MrpPlanOrderBillView planOrderDataView)
        {
            bool needMoqAdjust = false;
            long supplyMaterialId = planOrderDataView.SupplyMaterialId_Id;
            decimal baseFirmQty = Decimal.Zero;
            decimal baseSupplyQty = Decimal.Zero;

            foreach (var i in this.MrpDemandDimContext.MrpDemandContextRows)
            {
                foreach (var p in i.MrpNetDemandContextList)
                {
                    // Rows match on supply material and exact demand date, both read from the raw
                    // plan order object by property name.
                    if (Convert.ToInt64(p.MrpPlanOrder["SupplyMaterialId_Id"]) == supplyMaterialId &&
                        planOrderDataView.DemandDate == Convert.ToDateTime(p.MrpPlanOrder["DemandDate"]))
                    {
                        baseFirmQty = Decimal.Zero;
                        baseFirmQty = Convert.ToDecimal(p.MrpPlanOrder["BaseFirmQty"]);
                        baseSupplyQty += baseFirmQty;
                    }
                }
            }

            //#依LFL批量方式调整计划订单时，若需求行BaseFirmQty合计小于最小批量，则该计划订单转为满足最小批量的数量， 依增量进行凑整
            if (baseSupplyQty <= this.MinPoQty)
            {
                // A total equal to the minimum lot also counts, so equality takes the minimum-lot
                // branch.
                needMoqAdjust = true;
            }
            
            return needMoqAdjust;
        }
    }
}
