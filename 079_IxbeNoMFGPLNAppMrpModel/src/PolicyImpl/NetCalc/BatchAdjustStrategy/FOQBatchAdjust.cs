/*
 * Rounds a planned order's firm quantity up to a whole multiple of the material's EOQ. It then
 * copies that figure to the suggested and order quantities and recomputes, from it, the first
 * sub-head's yield and the order's supply quantity.
 */
using System;
using System.Linq;

using Kingdee.BOS;

using IxbeNo.MFG.PLN.App.MrpModel.Util;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.Core.MFG.EnumConst;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.BatchAdjustStrategy
{
    /// <summary>
    /// 批量批调规则
    /// </summary>
    public class FOQBatchAdjust : AbstractBatchAdjust
    {
        /// <summary>
        /// 计算计划订单数量
        /// </summary>
        /// <param name="netDemandContextRow"></param>
        /// <param name="planOrderDataView"></param>
        protected override void CalcPlanOrderQty(MrpNetDemandContext netDemandContextRow, MrpPlanOrderBillView planOrderDataView)
        {
            // 批量数字取整后乘以批量就是批量批调的在产品生产量
            decimal batchqty = Math.Ceiling(planOrderDataView.BaseFirmQty / this.MaterialDataView.EOQ) * this.MaterialDataView.EOQ;
            // The multiple is rounded to the base unit's precision before it is stored; for
            // example, a firm quantity of 250 with EOQ 100 gives Ceiling(2.5) = 3, so 300.
            batchqty = MathUtil.Round(batchqty, (int)this.MaterialDataView.BaseUnitID.Precision);
            planOrderDataView.BaseFirmQty = planOrderDataView.BaseSugQty = planOrderDataView.BaseOrderQty = batchqty;

            // 重算分录子单据体的各数量值
            planOrderDataView.PLSubHeadList.FirstOrDefault().BaseYieldQty = planOrderDataView.BaseFirmQty * planOrderDataView.PLSubHeadList.FirstOrDefault().YieldRate / 100;
            // Yield is the new firm quantity times the first sub-head's yield rate as a
            // percentage, so 300 at 95 gives 285.
            planOrderDataView.PLSubHeadList.FirstOrDefault().BaseYieldQty = MathUtil.Round(planOrderDataView.PLSubHeadList.FirstOrDefault().BaseYieldQty, (int)this.MaterialDataView.BaseUnitID.Precision, RoundMode.MidpointToOdd);
            // Supply is yield minus demand, so a yield of 285 against a demand of 250 leaves 35.
            planOrderDataView.BaseSupplyQty = planOrderDataView.PLSubHeadList.FirstOrDefault().BaseYieldQty - planOrderDataView.BaseDemandQty;
        }
    }
}
