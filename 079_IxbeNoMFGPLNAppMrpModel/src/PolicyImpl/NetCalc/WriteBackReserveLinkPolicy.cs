/*
 * Links one demand dimension's net demand rows to a supply bill by creating reserve links. The
 * supply bill is the group's plan order, or the requirement order when there is no plan order; its
 * quantity is the first PLSubHead entry's BaseYieldQty for a plan order and BaseFirmQty otherwise.
 * Main demand rows share that quantity in row order. Each non-main row instead uses its own plan
 * order found in MrpResultHash. FillReserveLinkSupply spreads a quantity over one demand's
 * relation link data, capped by what each link still lacks and by a per-bill remainder in
 * MrpGlobalDataContext.MrpResultSupplyQty, which carries that remainder to later calls for the
 * same bill.
 */
using static Kingdee.BOS.Context;
using Kingdee.BOS.Orm.DataEntity;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using System;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc
{
    /// <summary>
    /// 回写预留关系
    /// </summary>
    public class WriteBackReserveLinkPolicy : AbstractNetCalcPolicy
    {
        public override Enu_NetCalcPolicyCallStyle CallStyle
        {
            get { return Enu_NetCalcPolicyCallStyle.KdLastSingleExecutionMode; }
        }

        protected override void OnExecuteDataPolicy()
        {
            var mrpCalcContext = this.MrpDemandDimContext.MrpNetDemandContextGroup;
            RequirementOrderBillView reqOrderBill = (RequirementOrderBillView)mrpCalcContext.RequirementOrderItem;
            DynamicObject planOrder = mrpCalcContext.PlanOrderItem;
            // Holds the supply still free for main demands in this group; it is seeded from
            // whichever supply bill is found below and shrinks row by row.
            decimal existsSupplyQty = 0; // 已有供给量
            if (mrpCalcContext.PlanOrderItem != null)
            {
                DynamicObject materialEntry = (mrpCalcContext.PlanOrderItem["PLSubHead"] as DynamicObjectCollection).FirstOrDefault();
                existsSupplyQty = Convert.ToDecimal(materialEntry["BaseYieldQty"]);
            }
            else if (mrpCalcContext.RequirementOrderItem != null)
            {
                // With no plan order, the requirement order itself becomes the supply bill passed
                // to FillReserveLinkSupply.
                planOrder = mrpCalcContext.RequirementOrderItem;
                existsSupplyQty = Convert.ToDecimal(planOrder["BaseFirmQty"]);
            }
            else
            {
                // With neither a plan order nor a requirement order, there is nothing to link and
                // no row is visited.
                return;
            }

            foreach (MrpNetDemandContext subContextRow in mrpCalcContext.MrpNetDemandContextRows)
            {
                if (subContextRow.IsMainDemand == false)
                {
                    // A non-main row draws on its own plan order, not on the group supply, so
                    // existsSupplyQty is not reduced for it.
                    FillAdjustNetDemand(subContextRow);
                    continue;
                }

                // Once the supply is used up, later main demands get no link and are skipped.
                if (existsSupplyQty <= 0)
                    continue;
                // The row takes the smaller of the remaining supply and its net demand. For
                // example, with supply 100 and main demands of 60 and 70, the first takes 60 and
                // leaves 40, and the second takes 40.
                decimal demandSupplyQty = (existsSupplyQty <= subContextRow.NetDemandQty) ? existsSupplyQty : subContextRow.NetDemandQty;  // 供应方净需求的预留量
                existsSupplyQty -= demandSupplyQty;
                // The quantity is passed by reference, so FillReserveLinkSupply lowers
                // demandSupplyQty by what it actually reserves.
                FillReserveLinkSupply(subContextRow.OwnerDemandContext, planOrder, ref demandSupplyQty);  // 传入供需关系发货方数量引用
            }
        }

        /// <summary>
        /// 按指定供给数量为需求生成预留关系
        /// </summary>
        /// <param name="demandContextRow">当前需求</param>
        /// <param name="resultBill">供给单据</param>
        /// <param name="dSupplyQty">传入的供给量，传出剩余的供给量</param>
        private void FillReserveLinkSupply(MrpDemandContext demandContextRow, DynamicObject resultBill, ref decimal dSupplyQty)
        {
            decimal existsSupplyQty = 0;  // 供给单据剩余供给量
            // The first use of a bill seeds the cache with its full base quantity. Later calls for
            // the same bill, from this or other demands, continue from the cached remainder.
            if (!this.MrpGlobalDataContext.MrpResultSupplyQty.TryGetValue(resultBill, out existsSupplyQty))
            {
                decimal baseQty = 0;
                if (!resultBill["FFormId"].ToString().Equals("PLN_PLANORDER"))
                    baseQty = Convert.ToDecimal(resultBill["BaseFirmQty"]);
                else
                {
                    var materialEntry = (resultBill["PLSubHead"] as DynamicObjectCollection).FirstOrDefault();
                    baseQty = Convert.ToDecimal(materialEntry["BaseYieldQty"]);
                }
                this.MrpGlobalDataContext.MrpResultSupplyQty.Add(resultBill, baseQty);
                existsSupplyQty = baseQty;
            }
            bool isPlanOrderResult = resultBill["FFormId"].ToString().Equals("PLN_PLANORDER", StringComparison.InvariantCultureIgnoreCase);
            var reserveLinkService = ExtendServiceProvider.GetService<IReserveLinkService>();
            foreach (MrpRelationLinkData reserveLinkData in demandContextRow.MrpRelationLinkDataList)
            {
                if (dSupplyQty <= 0)
                    break;

                var reserveLinkView = (ReserveLinkView)reserveLinkData.ReserveLinkDataEntity;
                // This is the link's base demand minus the supply already recorded on its entries.
                // For example, 80 demanded with entries of 30 and 20 leaves 30.
                decimal canSupplyQty = reserveLinkView.BaseDemandQty - reserveLinkView.EntityList.Sum(o => { return o.BaseSupplyQty; }); // 需求尚未被供给的数量
                if (canSupplyQty <= 0)
                    continue;

                // The pick is the minimum of the requested quantity, the link's open quantity and
                // the bill's remainder. For example, 50 requested, 30 open and 20 left on the bill
                // gives 20, after which the bill is at 0 and the next link stops the loop.
                var pickupQty = (dSupplyQty >= canSupplyQty) ? canSupplyQty : dSupplyQty;
                if (pickupQty > existsSupplyQty)
                    pickupQty = existsSupplyQty;
                if (pickupQty <= 0)
                    break;
                dSupplyQty -= pickupQty;
                existsSupplyQty -= pickupQty;
                // Plan-order bills go through the PL creation call and every other bill through
                // the RO call; the form id test here ignores case.
                if (isPlanOrderResult)
                {
                    reserveLinkService.CreateMrpReserveLinkByPL(Context, reserveLinkData, resultBill, pickupQty, ExtendServiceProvider);  // 新生成预留关系
                }
                else
                {
                    reserveLinkService.CreateMrpReserveLinkByRO(Context, reserveLinkData, resultBill, pickupQty, ExtendServiceProvider);  // 新生成预留关系
                }
            }
            // The cached remainder is written back even when nothing was picked; picks are
            // capped by it, so it does not go negative.
            this.MrpGlobalDataContext.MrpResultSupplyQty[resultBill] = existsSupplyQty;
        }

        /// <summary>
        /// Finds the row's plan order in MrpResultHash and returns without linking if it is not
        /// there. The quantity offered is the smaller of that bill's BaseFirmQty and the row's net
        /// demand.
        /// </summary>
        private void FillAdjustNetDemand(MrpNetDemandContext mrpNetDemandContextRow)
        {
            if (!this.MrpDemandDimContext.MrpResultHash.ContainsKey(mrpNetDemandContextRow.MrpPlanOrder))
                return;
            DynamicObject mrpNetDemandContextPlanRow = this.MrpDemandDimContext.MrpResultHash[mrpNetDemandContextRow.MrpPlanOrder] as DynamicObject;
            var supplyYieldQty = Convert.ToDecimal(mrpNetDemandContextPlanRow["BaseFirmQty"]);
            var pickupQty = (supplyYieldQty <= mrpNetDemandContextRow.NetDemandQty) ? supplyYieldQty : mrpNetDemandContextRow.NetDemandQty;
            FillReserveLinkSupply(mrpNetDemandContextRow.OwnerDemandContext, mrpNetDemandContextPlanRow, ref pickupQty);
        }
    }
}
