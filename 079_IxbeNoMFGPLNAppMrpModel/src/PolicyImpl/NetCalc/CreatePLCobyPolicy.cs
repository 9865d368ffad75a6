/*
 * Rebuilds the co/by-product entries of each planned order that net calculation produced, using
 * the order's BOM. It first gathers the BOM ids of every group that has a planned order and loads
 * those BOMs in one batch, keyed by Id. It then takes each order whose BOM id is above zero and
 * whose release type text differs from the numeric text of New, and clears its entries. If the
 * order's BOM was loaded, it adds one entry per BOM co/by row whose effective window covers the
 * order's firm start date. Each entry's quantities are scaled from the BOM ratio, and its dates
 * come from the demand row that owns the group.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.PLN.App.MrpModel.MrpDynamicPolicy;
using IxbeNo.MFG.PLN.App.MrpModel.Util;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc
{
    /// <summary>
    /// Coby需求带过来
    /// </summary>
    [MrpProgressItem("P0037", "20")]
    public class CreatePLCobyPolicy : AbstractNetCalcPolicy
    {
        public override Enu_NetCalcPolicyCallStyle CallStyle => Enu_NetCalcPolicyCallStyle.KdMiddleBatchExecutionMode;

        /// <summary>
        /// 生成计划订单Coby分录的默认实现
        /// </summary>
        protected override void OnExecuteDataPolicy()
        {
            // 找出进行净算后,带有计划订单的对象集合
            IEnumerable<MrpNetDemandContextGroup> netCalcGroupRows = this.MrpDemandDimContext.MrpNetDemandContextGroupRows.Where(o => o.PlanOrderItem != null);
            // When no group carries a planned order, the BOM load and the loop are skipped.
            if (ListUtils.IsEmpty(netCalcGroupRows))
                return;

            // 获取BOM Id列表
            var bomIds = netCalcGroupRows.Select(o => o.PlanOrderItem).Select(o => o["BomId_Id"]);

            // 批量获取BOM对象
            Dictionary<long, DynamicObject> dyBOMs = MFGDataManagerUtil.LoadDataWithCache(
                            Context, bomIds.Distinct().ToArray(),
                            this.MrpMetadataContext.BomMetadata.BusinessInfo.GetDynamicObjectType()
                            ).ToDictionary(o => Convert.ToInt64(o["Id"]));

            foreach (var item in netCalcGroupRows)
            {
                MrpPlanOrderBillView planOrderDataView = (MrpPlanOrderBillView)item.PlanOrderItem;
                // Release type is compared as a string with the enum's "D" (numeric) text, so New
                // orders and orders without a BOM keep their existing entries.
                if (planOrderDataView.BomId_Id > 0 && !planOrderDataView.ReleaseType.Equals(((Enum)Enums.Enu_ReleaseType.New).ToString("D")))
                {
                    // 先清空已经存在的数据
                    planOrderDataView.PLCOBYENTRYList.Clear();
                    // If the BOM id is missing from the loaded set, the order keeps an empty list,
                    // because the clear has already run.
                    DynamicObject dyBomItem;
                    // 在Bom主数据联副产品有数据就创建
                    if (dyBOMs.TryGetValue(planOrderDataView.BomId_Id, out dyBomItem))
                    {
                        BomView bomView = (BomView)dyBomItem;
                        //循环Bom联副产品单据体
                        this.CreatePLCobyEntityData(item, planOrderDataView, bomView);
                    }

                }
            }
        }

        /// <summary>
        /// 创建计划订单Coby分录的数据
        /// </summary>
        /// <param name="demandGroupRow"></param>
        /// <param name="planOrderDataView"></param>
        /// <param name="bomView"></param>
        private void CreatePLCobyEntityData(MrpNetDemandContextGroup demandGroupRow, MrpPlanOrderBillView planOrderDataView, BomView bomView)
        {
            // The head row's owning demand supplies both the mapped dynamic field values and the
            // demand and finish dates for every entry.
            MrpCalcBillView.DemandData demandRowView = (MrpCalcBillView.DemandData)demandGroupRow.HeadRow.OwnerDemandContext.DemandDataEntity;

            //循环Bom联副产品单据体
            foreach (BomView.EntryBOMCOBY entryBomCoby in bomView.EntryBOMCOBYList)
            {
                // 计划开始日期 不小于Coby开始日期 并 计划开始日期小于Coby结束日期，则需要在计划订单的Coby分录创建对应的Coby数据
                if (!(planOrderDataView.FirmStartDate < entryBomCoby.EFFECTDATECOBY) && !(planOrderDataView.FirmStartDate >= entryBomCoby.EXPIREDATECOBY))
                {
                    //创建计划订单Coby分录数据包
                    MrpPlanOrderBillView.PLCOBYENTRY planCobyEntryView = planOrderDataView.PLCOBYENTRYList.AddNew();
                    // Seq is the count after AddNew, so entries are numbered 1, 2, 3 in the order
                    // of the BOM rows that pass the window. The window's start date is inclusive
                    // and its end date exclusive.
                    planCobyEntryView.Seq = planOrderDataView.PLCOBYENTRYList.Count;
                    // Fields listed in FieldMapHandles are copied from the BOM row, and values
                    // looked up by key are read from the demand row.
                    MrpDataPolicyUtil.DoFieldMapping(this.FieldMapHandles,
                        planCobyEntryView.DataEntity, entryBomCoby.DataEntity,
                            key => this.GetDynamicFieldValue(key, demandRowView.DataEntity)
                        );
                    //Coby分录数量字段赋值
                    planCobyEntryView.BaseDemandQty = entryBomCoby.BaseQtyCoby * planOrderDataView.BaseDemandQty / bomView.BaseQty;
                    // The quantity is the BOM co/by quantity per BOM base quantity times the
                    // order's demand. For example, 2 per 10 with a demand of 55 gives 11, which is
                    // then rounded to the co/by unit's precision.
                    planCobyEntryView.BaseDemandQty = MathUtil.Round(planCobyEntryView.BaseDemandQty, (int)entryBomCoby.BaseUnitIdCoby.Precision, RoundMode.MidpointToOdd);

                    // Firm quantity uses the same ratio against the order's firm quantity.
                    planCobyEntryView.BaseFirmQty = entryBomCoby.BaseQtyCoby * planOrderDataView.BaseFirmQty / bomView.BaseQty;
                    planCobyEntryView.BaseFirmQty = MathUtil.Round(planCobyEntryView.BaseFirmQty, (int)entryBomCoby.BaseUnitIdCoby.Precision, RoundMode.MidpointToOdd);

                    // Order quantity uses the same ratio against the order's order quantity.
                    planCobyEntryView.BaseOrderQty = entryBomCoby.BaseQtyCoby * planOrderDataView.BaseOrderQty / bomView.BaseQty;
                    planCobyEntryView.BaseOrderQty = MathUtil.Round(planCobyEntryView.BaseOrderQty, (int)entryBomCoby.BaseUnitIdCoby.Precision, RoundMode.MidpointToOdd);

                    // Coby用量
                    planCobyEntryView.CobyBaseQty = entryBomCoby.BaseQtyCoby;
                    // Coby基本产出量
                    planCobyEntryView.CopyBaseYieldQty = planCobyEntryView.BaseFirmQty * planOrderDataView.PLSubHeadList.FirstOrDefault().YieldRate / 100;
                    // Uses the yield rate of the order's first sub-head, so a firm quantity of 11
                    // at a rate of 90 gives 9.9.
                    planCobyEntryView.CopyBaseYieldQty = MathUtil.Round(planCobyEntryView.CopyBaseYieldQty, (int)entryBomCoby.BaseUnitIdCoby.Precision, RoundMode.MidpointToOdd);

                    //Coby分录日期字段赋值
                    planCobyEntryView.DemandDate = demandRowView.DemandDate;
                    planCobyEntryView.FirmFinishDate = demandRowView.PlanFinishDate;
                    MrpDynamicPolicyFactory.ProcessPlanOrderCopyDateField(planOrderDataView.DataEntity, planCobyEntryView.DataEntity);
                    // KeyBaseQty keeps the BOM base quantity that served as the divisor above.
                    planCobyEntryView.KeyBaseQty = bomView.BaseQty;
                    // BOM type "1" maps to entry type "2", and "2" maps to "3"; any other value
                    // leaves CopyType unassigned.
                    if (entryBomCoby.COBYTYPE == "1")
                    {
                        planCobyEntryView.CopyType = "2";
                    }
                    else if (entryBomCoby.COBYTYPE == "2")
                    {
                        planCobyEntryView.CopyType = "3";
                    }
                }
            }

        }

    }
}
